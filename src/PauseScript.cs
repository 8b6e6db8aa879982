/*
 * Controls the pause panel. ShowPanel hides the main panel, shows the pause UI and sets
 * BattleMap.gameStop; HidePanel reverses all three. Click handlers are attached to the controls
 * held by PauseValueScript in OnEnable and removed in OnDisable and OnDestroy, so each enable adds
 * one subscription per button. Awake must run before OnEnable, since OnEnable reads m_value.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour
{
    public static PauseScript Instance;
    public GameObject UIPause;
    PauseValueScript m_value;

    void Awake()
    {
        Instance = this;
        // m_value is read from UIPause, so PauseValueScript must sit on that same object.
        UIPause.SetActive(false);
        m_value = UIPause.GetComponent<PauseValueScript>();
        // Both audio controls are made active here, whichever state the audio is in.
        m_value.OpenAudio.gameObject.SetActive(true);
        m_value.CloseAudio.gameObject.SetActive(true);
    }
    
    void OnEnable()
    {
        UIEventListener.Get(m_value.Close.gameObject).onClick += OnClickClose;
        UIEventListener.Get(m_value.QQ.gameObject).onClick += OnClickQQUs;
        UIEventListener.Get(m_value.LoadGame.gameObject).onClick += OnClickLoadGame;
        UIEventListener.Get(m_value.Activity.gameObject).onClick += OnClickActGame;
        UIEventListener.Get(m_value.OpenAudio.gameObject).onClick += AudioOpenClick;
        UIEventListener.Get(m_value.CloseAudio.gameObject).onClick += AudioCloseClick;
    }
    void OnDisable()
    {
        UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
        UIEventListener.Get(m_value.QQ.gameObject).onClick -= OnClickQQUs;
        UIEventListener.Get(m_value.LoadGame.gameObject).onClick -= OnClickLoadGame;
        UIEventListener.Get(m_value.Activity.gameObject).onClick -= OnClickActGame;
        UIEventListener.Get(m_value.OpenAudio.gameObject).onClick -= AudioOpenClick;
        UIEventListener.Get(m_value.CloseAudio.gameObject).onClick -= AudioCloseClick;
    }
    void OnDestroy()
    {
        // Removing a handler that is not subscribed has no effect, so repeating this after
        // OnDisable changes nothing.
        UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
        UIEventListener.Get(m_value.QQ.gameObject).onClick -= OnClickQQUs;
        UIEventListener.Get(m_value.LoadGame.gameObject).onClick -= OnClickLoadGame;
        UIEventListener.Get(m_value.Activity.gameObject).onClick -= OnClickActGame;
        UIEventListener.Get(m_value.OpenAudio.gameObject).onClick -= AudioOpenClick;
        UIEventListener.Get(m_value.CloseAudio.gameObject).onClick -= AudioCloseClick;
    }
    void OnClickClose(GameObject go)
    {
        HidePanel();
    }
    
    void OnClickQQUs(GameObject go)
    {
        // Only replaces the label text; the click does nothing else.
        m_value.QQ.text = "QQ:123456789";
    }
    void OnClickLoadGame(GameObject go)
    {
        // The panel closes and gameStop is cleared before the checks, so if IsPlayerCanFight fails
        // the game just resumes.
        HidePanel();
        if(BattleMap.instance.gameType == GameType.Normal)
        {
            if(!BattleMap.instance.IsPlayerCanFight())
                return;
            BattleMap.instance.FirstBeginLevelGame();
        }
        else if(BattleMap.instance.gameType == GameType.DedaronMode)
        {
        	// In challenge mode this hands the reload to TaskScript instead of starting a normal
        	// level.
        	TaskScript.Instance.DekaronToLevel();
        }
        
    }
    void OnClickActGame(GameObject go)
    {
        ActivityScript.Instance.ShowPanel();
    }
    void AudioCloseClick(GameObject go)
    {
        AudioManager.instance.AudioClose();
    }
    void AudioOpenClick(GameObject go)
    {
        AudioManager.instance.AudioOpen();
    }    
    void OnClickMainGuide(GameObject go)
    {
        UIPause.gameObject.SetActive(false);
        GuideScript.Instance.ShowPanel(1);
    }
    void OnClickEndLessGuide(GameObject go)
    {
        UIPause.gameObject.SetActive(false);
        GuideScript.Instance.ShowPanel(2);
    }
    
    
	public void ShowPanel()
    {
        GameControy.instance.HideMainPanel();
        UIPause.gameObject.SetActive(true);
        // Setting gameStop makes the monster Update loops return at once, which freezes them while
        // paused.
        BattleMap.instance.gameStop = true;
    }
    public void HidePanel()
    {
        UIPause.gameObject.SetActive(false);
        GameControy.instance.ShowMainPanel();
        BattleMap.instance.gameStop = false;
    }
}
