/*
 * Drives the sign-in panel. It combines a repeatable sign-in on a six-hour cooldown with a list of
 * dekaron entries, each having a level up to LvMax and a lock state. Sign level, sign count, last
 * sign time, and each dekaron's level and lock flag are stored in PlayerPrefs. ShowPanel rebuilds
 * the grid and starts a countdown coroutine that switches between the sign button and a timer
 * label. OnGrowItemSelect sets currentId, which the enter, unlock, task-ID and level code all
 * read.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class SignScript : MonoBehaviour {

    /// <summary>
    /// The dekaron type ID is appended to these prefixes to form the key, for example
    /// "dekaron_lv_pre3".
    /// </summary>
    public const string DEKARON_LV_PRE = "dekaron_lv_pre";
    public const string DEKARON_LOCK_PRE = "dekaron_lock_pre";


    /// <summary>
    /// These type IDs are used only to build the keys cleared in DellAll.
    /// </summary>
    public const int DEKARON_WJ = 1;
    public const int DEKARON_CDZ = 2;
    public const int DEKARON_FK = 3;
    public const int DEKARON_MG = 4;
    public const int DEKARON_FX = 5;
    public const int DEKARON_MX = 6;
    /// <summary>
    /// Level cap for every dekaron, used by the progress bars, the enter check, GetDekaronTaskId
    /// and FinishDekaronLevel.
    /// </summary>
    int LvMax = 60;

	public static SignScript Instance;

	public GameObject UIsign;
	SignValueScript m_value;
    [HideInInspector]
    public UISprite m_Selected;//选中的项  
	private Texture2D EnterImg;
	private int currentId = 1;
    /// <summary>
    /// Elapsed seconds since the last sign, written by CheckIsCanSign and read by UpdateSignTimer
    /// straight after that call.
    /// </summary>
    double diff;
    
    
    public const string SIGN_LV = "sign_lv";
    public const string SIGN_TIMES = "sign_times";
    public const string LAST_TIMER_SECOND = "last_timer_second";

    /// <summary>
    /// 21600 seconds.
    /// </summary>
    public const double TimerSpanSecond = 6 * 3600;

    void Awake()
    {
        Instance = this;
        UIsign.SetActive(false);
        m_value = UIsign.GetComponent<SignValueScript>();
        m_Selected = null;
        currentId = 1;
        
    }

    public string GetTimerSecond()
    {
        // With nothing stored, the default DateTime is returned, so the first check sees far more
        // than TimerSpanSecond elapsed and allows signing at once.
        return PlayerPrefs.GetString(LAST_TIMER_SECOND, new DateTime().ToString());
    }
    public void SetTimerSecond(string v)
    {
        PlayerPrefs.SetString(LAST_TIMER_SECOND, v);
    }

    public int GetSignLv()
    {
        return PlayerPrefs.GetInt(SIGN_LV, 1);
    }
    public void SetSignLv(int v)
    {
        PlayerPrefs.SetInt(SIGN_LV, v);
    }
    public int GetSignTimes()
    {
        return PlayerPrefs.GetInt(SIGN_TIMES, 0);
    }
    public void SetSignTimes(int v)
    {
        PlayerPrefs.SetInt(SIGN_TIMES, v);
    }

    public int GetDekaronLv(int dekaronTypeId)
    {
        return     PlayerPrefs.GetInt(DEKARON_LV_PRE+ dekaronTypeId.ToString(), 0);
    }

    public void SetDekaronLv(int dekaronTypeId,int v)
    {
        PlayerPrefs.SetInt(DEKARON_LV_PRE + dekaronTypeId.ToString(), v);

    }

    public int GetDekaronUnLockState(int dekaronTypeId)
    {
        return PlayerPrefs.GetInt(DEKARON_LOCK_PRE + dekaronTypeId.ToString(), 0);
    }
    public void SetDekaronUnLockState(int dekaronTypeId, int v)
    {
        PlayerPrefs.SetInt(DEKARON_LOCK_PRE + dekaronTypeId.ToString(), v);
    }

    /// <summary>
    /// Clears dekaron levels, lock flags, and the sign level and count; the last sign time is kept,
    /// so any cooldown in progress continues.
    /// </summary>
    public void DellAll()
    {
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_WJ.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_CDZ.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_MG.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_MX.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_FK.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LV_PRE + DEKARON_FX.ToString());

        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_WJ.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_CDZ.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_MG.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_MX.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_FK.ToString());
        PlayerPrefs.DeleteKey(DEKARON_LOCK_PRE + DEKARON_FX.ToString());

        PlayerPrefs.DeleteKey(SIGN_LV);
        PlayerPrefs.DeleteKey(SIGN_TIMES);
    }

    void OnEnable()
    {
        UIEventListener.Get(m_value.Close.gameObject).onClick += OnClickClose;
		UIEventListener.Get(m_value.Resource.gameObject).onClick += OnClickRecharge;
		UIEventListener.Get(m_value.BtnSign.gameObject).onClick += OnClickSign;
		UIEventListener.Get(m_value.BtnEnter.gameObject).onClick += OnClickEnter;
		UIEventListener.Get(m_value.BtnUnLock.gameObject).onClick += OnClickUnLock;
    }

    void OnDisable()
    {
        UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
		UIEventListener.Get(m_value.Resource.gameObject).onClick -= OnClickRecharge;
		UIEventListener.Get(m_value.BtnSign.gameObject).onClick -= OnClickSign;
		UIEventListener.Get(m_value.BtnEnter.gameObject).onClick -= OnClickEnter;
		UIEventListener.Get(m_value.BtnUnLock.gameObject).onClick -= OnClickUnLock;
    }
    void OnDestroy()
    {
        UIEventListener.Get(m_value.Close.gameObject).onClick -= OnClickClose;
		UIEventListener.Get(m_value.Resource.gameObject).onClick -= OnClickRecharge;
		UIEventListener.Get(m_value.BtnSign.gameObject).onClick -= OnClickSign;
		UIEventListener.Get(m_value.BtnEnter.gameObject).onClick -= OnClickEnter;
		UIEventListener.Get(m_value.BtnUnLock.gameObject).onClick -= OnClickUnLock;
    }

    void OnClickClose(GameObject go)
    {
        HidePanel();
    }
	
	void OnClickRecharge(GameObject go)
	{
		RechargeScript.Instance.ShowPanel();
	}

	/// <summary>
	/// Each sign grants the level's Num diamonds when Reward is 201, then counts toward Time. With
	/// Time 3, the first two signs raise the count to 1 and 2, and the third moves to the next
	/// level and resets the count to 0. At the highest configured level the count keeps growing. If
	/// no signLv entry exists for the stored level, the lookup throws.
	/// </summary>
	void OnClickSign(GameObject go)
	{
		int lv = GetSignLv();


		int signtimes = GetSignTimes();

		SignLv m_lv = ConfigData.signLv[lv];
		

		if (m_lv.Reward ==201)
		{
			GameDataScript.SetDaimond(GameDataScript.Daimond + m_lv.Num);
			AnalyseScript.Instance.Gain (6, m_lv.Num);
			BattleMap.ShowTips("钻石 * " + m_lv.Num);
		}

		if (m_lv.Time > signtimes + 1)
		{

			SetSignTimes(signtimes + 1);

		}
		else
		{
			if (ConfigData.signLv.ContainsKey (lv + 1))
			{
				

				SetSignTimes(0);
				SetSignLv(lv + 1);
				// The level-up path returns early because UpdateView already refreshes the money
				// and level labels that the other path refreshes below.
				UpdateView();

                ResetSignTimer();
				return;
			}
			else 
			{
				SetSignTimes(signtimes + 1);
			}
		}
		
		FlushMoneyData();
		
		FlushPlayerLvData();

        ResetSignTimer();

	}

    /// <summary>
    /// Hides the button, records now as the last sign time and restarts the countdown, which then
    /// shows the timer.
    /// </summary>
    void ResetSignTimer()
    {
        m_value.BtnSign.gameObject.SetActive(false);
        SetTimerSecond(System.DateTime.Now.ToString());
        OpenSignTimer();
    }
	void OnClickEnter (GameObject go)
	{
        // Both checks must pass before the panel closes and the task is entered.
        if (!BattleMap.instance.IsPlayerCanFight())
            return;

        if (CheckDevlopNotOpen())
            return;

		 

		HidePanel();
		TaskScript.Instance.LevelToDekaron();//挑战点击进入到挑战界面

	}

    /// <summary>
    /// Returns true to block entry, showing a tip, when checked in this order: the level is at or
    /// above the dekaron's LevelOpen, the level equals LvMax, or no Task exists for the next task
    /// ID. It returns false only when that task exists.
    /// </summary>
    bool CheckDevlopNotOpen()
    {
        bool b1 = GetDekaronLv(currentId) >= ConfigData.dekaron[currentId].LevelOpen;
        
        bool b2 =GetDekaronLv(currentId) == LvMax;

        if (b1)
        {
            BattleMap.ShowTips("后续挑战,敬请期待！");
            return b1;
        }
        if (b2)
        {
            BattleMap.ShowTips("已达最大挑战等级！");
            return b2;
        }

        if (ConfigData.Task.ContainsKey(GetDekaronTaskId()))
        {
         
            return false;
        }
       
        BattleMap.ShowTips("后续关卡开发中...！");
        return true;
    }
	/// <summary>
	/// Spends Cost diamonds, marks currentId as unlocked and refreshes only that grid item.
	/// </summary>
	void OnClickUnLock(GameObject go)
	{
		Dekaron dekaron = ConfigData.dekaron[currentId];
		if(GameDataScript.Daimond >= dekaron.Cost)
		{
			GameDataScript.SetDaimond(GameDataScript.Daimond - dekaron.Cost);
			AnalyseScript.Instance.Cost ("10003", dekaron.Cost);
			BattleMap.ShowTips("恭喜你,解锁成功！");
			SetDekaronUnLockState(currentId , 1);
			UpdateView(currentId);
		}
		else 
		{
			BattleMap.ShowTips("钻石不足！");
		}
	}
    public void ShowPanel()
    {
		

        GameControy.instance.HideMainPanel();
        UIsign.SetActive(true);
        UpdateView();
        OpenSignTimer();


    }

    void OpenSignTimer()
    {
        // Each call starts a separate coroutine chain.
        StartCoroutine(UpdateSignTimer(0));
    }
    /// <summary>
    /// While the panel is active, once signing is available the chain shows the sign button and
    /// ends. Otherwise it shows the remaining time and checks again one second later.
    /// </summary>
    IEnumerator UpdateSignTimer(float Gap)
    {
        yield return new WaitForSeconds(Gap);
        Gap = 1;
        if (UIsign.gameObject.activeInHierarchy)
        {

            bool IsCanSign = CheckIsCanSign();
            if (IsCanSign == true)
            {
                m_value.BtnSign.gameObject.SetActive(true);
                m_value.SignTimer.gameObject.SetActive(false);
            }

            else
            {
                // Uses the diff just stored by CheckIsCanSign; for example, 3600 seconds elapsed
                // shows 5:0:0.
                FormatTimerShow((int)(TimerSpanSecond - diff));
                m_value.BtnSign.gameObject.SetActive(false);
                m_value.SignTimer.gameObject.SetActive(true);
                StartCoroutine(UpdateSignTimer(Gap));
            }
        }
    }

    bool CheckIsCanSign()
    {

        var currentTime = System.DateTime.Now;
        string lastTimeStr = GetTimerSecond();

        diff = (currentTime - System.DateTime.Parse(lastTimeStr)).TotalSeconds;

        return diff >= TimerSpanSecond?true:false;
        
    }

    /// <summary>
    /// Sets GameDataScript.MxjHint to whether signing is available, then has TaskScript refresh its
    /// hints; HidePanel calls this on every close.
    /// </summary>
    public void FlushCsmHint()
    {
        if (CheckIsCanSign() == true)
        {
            GameDataScript.MxjHint = true;
        }
        else
        {
            GameDataScript.MxjHint = false;
        }

        TaskScript.Instance.CheckHintShow();
    }

    /// <summary>
    /// Unpadded hours:minutes:seconds; for example, 21599 gives 5:59:59.
    /// </summary>
    void FormatTimerShow(int diff)
    {
        int hours = diff / 3600;
        int munits = (diff % 3600) / 60;
        int seconds = diff % 60;
        m_value.SignTimer.text = hours.ToString() + ":" + munits.ToString() + ":" + seconds.ToString();
    }
/// <summary>
/// Refreshes only the grid item whose ID is cid: title, level bar and lock cover. It then selects
/// that item and updates the money labels. It stops after the first match and does nothing if no
/// item has that ID.
/// </summary>
void UpdateView(int cid)
{
	if (m_value.Grid.transform.childCount>0)
	{
		for (int i = m_value.Grid.transform.childCount,j=0; j < i;j++)
		{
			if (cid==m_value.Grid.transform.GetChild(j).gameObject.GetComponent<SignItemValueScript>().ID)
			{
				
				Dekaron dekaron = ConfigData.dekaron[cid];
				 

				
				SignItemValueScript m_ivalue = m_value.Grid.transform.GetChild(j).gameObject.GetComponent<SignItemValueScript>() ;
				m_ivalue.Title.text = dekaron.Name;
				int lv = GetDekaronLv(dekaron.ID);
				m_ivalue.slider.value =lv* 1.0f/LvMax;
				m_ivalue.sliderNum.text = lv.ToString() + "/" + LvMax;
				
				m_ivalue.LockBg.gameObject.SetActive(IsCurrentIdUnLock(m_ivalue.ID) == false);
				
				OnGrowItemSelect(m_value.Grid.transform.GetChild(j).gameObject);
				
				FlushMoneyData(); m_value.Grid.repositionNow = true;

                return;
			}
		}
	}
}
/// <summary>
/// Rebuilds the grid with one item per dekaron in ConfigData order and selects the one matching
/// currentId. It then refreshes the level and money labels. Old items are destroyed at the end of
/// the frame, so the loop's indexes stay valid.
/// </summary>
void UpdateView()
{
		
		if (m_value.Grid.transform.childCount>0)
		{
			for (int i = 0,j = m_value.Grid.transform.childCount ; i <j;i++)
			{
				Destroy(m_value.Grid.transform.GetChild(i).gameObject);
			}
		}
		
		foreach (Dekaron dekaron in ConfigData.dekaron.Values)
		{
            var go = UnityEngine.Object.Instantiate(m_value.PrefabItem) as GameObject;
			var go_ivalue = go.GetComponent<SignItemValueScript>() ;
			go_ivalue.ID = dekaron.ID;
			if(go_ivalue.ID == currentId)
			{
				OnGrowItemSelect(go);
			}
			else 
			{
				go_ivalue.SelectSp.gameObject.SetActive(false);
			}
			go_ivalue.Title.text = dekaron.Name;
			int lv = GetDekaronLv(dekaron.ID);
			// Level divided by LvMax; for example, 15 gives 0.25 and "15/60".
			go_ivalue.slider.value = lv * 1.0f / this.LvMax;
			go_ivalue.sliderNum.text = lv + "/" + this.LvMax;

			// IsCurrentIdUnLock may also write an unlock flag as a side effect.
			go_ivalue.LockBg.gameObject.SetActive(IsCurrentIdUnLock(go_ivalue.ID) == false);
			
			
			m_value.Grid.AddChild(go.transform);
			go.transform.localPosition = Vector3.one;
			go.transform.localScale = Vector3.one;
		}
		FlushPlayerLvData();FlushMoneyData();m_value.Grid.repositionNow = true;
}
	
public void FlushMoneyData()
{
	m_value.Gold.text = GameDataScript.Money.ToString();
	m_value.Daimond.text = GameDataScript.Daimond.ToString();
}

	
void FlushPlayerLvData ()
{
	int lv = GetSignLv();
	SignLv m_lv = ConfigData.signLv[lv];
	m_value.PlayerLv.text = lv.ToString();
	// Sign count over the level's Time; for example, 1 of 3 gives 0.333 and "33%".
	float percent = GetSignTimes()*1.0f/ m_lv.Time; 
	m_value.LvSlider.value = percent;
	m_value.LvSliderNum.text = ((int)(percent*100)).ToString() + "%";
	m_value.SignRewords.text = m_lv.Num.ToString();
}	
/// <summary>
/// Makes the item's dekaron current. It sets currentId and both titles, switches the content area
/// between the enter and unlock views, and moves the selection sprite from the previous item to
/// this one.
/// </summary>
public void OnGrowItemSelect(GameObject go)
{ 
	SignItemValueScript m_item = go.GetComponent<SignItemValueScript>();

		Dekaron dekaron = ConfigData.dekaron[m_item.ID];

        currentId = m_item.ID;
		m_value.PlayerTitle.text = dekaron.Title1;
		m_value.ConterTitle.text= dekaron.Name;
		
		if (IsCurrentIdUnLock() == true)
		{
			 ShowEnterConterData();

		}
		else 
		{
			ShowNeedUnlockConterData();
		}
		// After a rebuild, the previous item's destroyed sprite compares equal to null under
		// Unity's overloaded operator, so it is skipped.
		if (m_Selected != null && m_Selected.gameObject.activeInHierarchy)
		{
			m_Selected.gameObject.SetActive(false);
		}
        m_Selected = m_item.SelectSp;
        m_item.SelectSp.gameObject.SetActive(true);
}

	bool IsCurrentIdUnLock()
	{

		return IsCurrentIdUnLock(currentId);	
	}

    /// <summary>
    /// A stored flag of 1 means unlocked. Otherwise, reaching the dekaron's UnlockLv with the sign
    /// level unlocks it and writes the flag, so later calls return true without checking the level.
    /// </summary>
    bool IsCurrentIdUnLock(int cid)
    {
        bool isUnlock = (GetDekaronUnLockState(cid) == 1 ? true : false);
        if (isUnlock == true)
            return isUnlock;
        Dekaron dekaron = ConfigData.dekaron[cid];
        int m_titleLv = GetSignLv();
        if (m_titleLv >= dekaron.UnlockLv )
        {
            SetDekaronUnLockState(cid, 1);
            return true;


        }
        else
            return false;
    }

	void ShowEnterConterData()
	{
        m_value.CanEnter.gameObject.SetActive(true);
   
		m_value.NeedUnLock.gameObject.SetActive(false);

		// Loads the texture from the Resources "Sign/" folder, named by the dekaron's Introduce
		// field.
		EnterImg = (Texture2D)Resources.Load("Sign/" + ConfigData.dekaron[currentId].Introduce);
      
        m_value.EnterImg.GetComponent<UITexture>().mainTexture = EnterImg;

        m_value.EnterImg.gameObject.SetActive(true);
	}
	void ShowNeedUnlockConterData ()
	{


        m_value.EnterImg.gameObject.SetActive(false);
        m_value.CanEnter.gameObject.SetActive(false);
        m_value.NeedUnLock.gameObject.SetActive(true);

        m_value.UnLockLvNum.text = ConfigData.dekaron[currentId].UnlockLv.ToString();
        m_value.UnLockCost.text = ConfigData.dekaron[currentId].Cost.ToString();


	}

	
	public void HidePanel()
    {
        HidePanel(true);

     
    }
	/// <summary>
	/// b decides whether the main panel returns; the hint flag is refreshed either way.
	/// </summary>
	public void HidePanel (bool b)
	{
			UIsign.SetActive(false);
			if(b)
			{
				GameControy.instance.ShowMainPanel();
			}

            FlushCsmHint();
	}

    /// <summary>
    /// TaskBegin plus the next level, capped at LvMax; for example, TaskBegin 1000 gives 1005 at
    /// level 4 and 1060 at level 60.
    /// </summary>
    public int GetDekaronTaskId()
    {
        int lv = Mathf.Min(LvMax, GetDekaronLv(currentId) + 1);
        return ConfigData.dekaron[currentId].TaskBegin + lv;
    }
    /// <summary>
    /// Raises currentId's level by one, held at LvMax.
    /// </summary>
    public void FinishDekaronLevel()
    {
        SetDekaronLv(currentId, Mathf.Min(LvMax, GetDekaronLv(currentId) + 1));
    }
}
