/*
 * Runs the shop panel. ShowPanel hides the main panel, rebuilds the item grid from ConfigData and
 * starts a VIP countdown coroutine that runs once per second. A buy click opens a PopMsgScript
 * confirmation, after blood and bag-space checks. VIP time is stored in PlayerPrefs as a begin
 * timestamp string plus a duration in seconds counted from that timestamp. CheckVipLeftSeconds
 * works out the remaining time from both values and clears the duration once it has run out.
 * UpdateView uses IsVip to show the Value1 price instead of Value while VIP time remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopScript : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; other scripts reach the shop through it, and the last
    /// ShopScript to wake is the one kept.
    /// </summary>
    public static ShopScript Instance;

    public GameObject UIShop;
    /// <summary>
    /// Taken from UIShop in Awake and used by OnEnable, OnDisable and OnDestroy, so UIShop must
    /// carry a ShopValueScript.
    /// </summary>
    ShopValueScript m_value;
    /// <summary>
    /// The deadline is a duration in seconds measured from the begin date, not an absolute time.
    /// </summary>
    const string VIP_DEADLINE = "vip_deadline";
    const string VIP_BEGIN_DATE = "vip_begin_date";
    /// <summary>
    /// Durations granted by AddVipSeconds types 1, 2 and 3: one day, three days and seven days.
    /// </summary>
    const int VIP1_SECONDS = 86400;
    const int VIP2_SECONDS = 259200;
    const int VIP3_SECONDS = 604800;

    void Awake()
    {
        Instance = this;
        UIShop.SetActive(false);
        m_value = UIShop.GetComponent<ShopValueScript>();
    }
    public string GetVipBeginDate()
    {
        // When no begin date is stored the current time is returned, so the elapsed time comes out
        // near zero.
        return PlayerPrefs.GetString(VIP_BEGIN_DATE, DateTime.Now.ToString());
    }
    public void SetVipBeginDate()
    {
        PlayerPrefs.SetString(VIP_BEGIN_DATE, System.DateTime.Now.ToString());
    }
    public int GetVipDeadLine()
    {
        return PlayerPrefs.GetInt(VIP_DEADLINE, 0);
    }
    public void SetVipDeadLine(int seconds)
    {
        PlayerPrefs.SetInt(VIP_DEADLINE, seconds);
    }
    void OnEnable()
    {
        // Only the recharge button is wired here; each buy button gets its handler when UpdateView
        // creates its grid item.
        UIEventListener.Get(m_value.Recharge.gameObject).onClick += OnClickRecharge;
    }

    void OnDisable()
    {
        UIEventListener.Get(m_value.Recharge.gameObject).onClick -= OnClickRecharge;
    }
    void OnDestroy()
    {
        UIEventListener.Get(m_value.Recharge.gameObject).onClick -= OnClickRecharge;

        // Removes the buy handlers from the grid items that still exist.
        for (int i = 0; i < m_value.Grid.transform.childCount; i++)
        {
            UIEventListener.Get(m_value.Grid.transform.GetChild(i).gameObject).onClick -= OnClickBuy;
        }
    }
    void OnClickRecharge(GameObject go)
    {
        HidePanel();
        RechargeScript.Instance.ShowPanel();
    }
    /// <summary>
    /// Props with Type 2 and Para2 of 0 are refused with a message while the hero's blood percent
    /// is at least 1. Otherwise the buy popup opens with the prop ID in ParamInt, provided the bag
    /// has a free cell or the prop is Type 12, which skips the bag check.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        ShopItemValueScript m_activeItemValue = go.GetComponent<ShopItemValueScript>();
        if (ConfigData.props[m_activeItemValue.ID].Type == 2)
        {
            if (ConfigData.props[m_activeItemValue.ID].Para2 == 0f)
            {
                if (HeroScript.instance.GetBloodPercent() >= 1f)
                {

                    PopMsgScript.Instance.ParamStr = "你不需要治疗！";
                    PopMsgScript.Instance.ShowPanel("资源不足");
                    return;
                }
            }
        }
        if (GameDataScript.BagCellLeft() > 0 || ConfigData.props[m_activeItemValue.ID].Type == 12)
        {
            PopMsgScript.Instance.ParamInt = m_activeItemValue.ID;
            PopMsgScript.Instance.ShowPanel();
        }
        else
        {

            PopMsgScript.Instance.ParamStr = "背包空间不够！";
            PopMsgScript.Instance.ShowPanel("资源不足");
        }


    }
    public void ShowPanel()
    {
        ShowPanel(false);
    }
    /// <summary>
    /// When IsUp is true, IDs 225, 226 and 227 are placed at the top of the grid.
    /// </summary>
    public void ShowPanel(bool IsUp)
    {
        GameControy.instance.HideMainPanel();
        UIShop.SetActive(true);
        UpdateView(IsUp);

        // A new countdown coroutine is started each time the panel opens.
        StartVipDeadlineTimer();
    }


    void UpdateView(bool IsUp)
    {

        // Destroy takes effect at the end of the frame, so childCount and the GetChild indexes
        // stay stable during this loop.
        if (m_value.Grid.transform.childCount > 0)
        {
            for (int i = 0; i < m_value.Grid.transform.childCount; i++)
            {
                Destroy(m_value.Grid.transform.GetChild(i).gameObject);
            }
        }
        List<int> upList;

        // These three items always show the regular Value price, because the VIP price is applied
        // only in the store loop below.
        if (IsUp)
        {
            upList = new List<int>();

            upList.Add(225);
            upList.Add(226);
            upList.Add(227);
            foreach (int id in upList)
            {
                var go = UnityEngine.Object.Instantiate(m_value.PrefabShopItem) as GameObject;
                var go_itemValue = go.GetComponent<ShopItemValueScript>();
                go_itemValue.ID = id;
                Props props;
                ConfigData.props.TryGetValue(id, out props);
                go_itemValue.Icon.spriteName = props.Icon.ToString();
                go_itemValue.ItemName.text = props.Name;
                go_itemValue.Des.text = props.Description;
                go_itemValue.Cost.text = props.Value.ToString();
                // Currency 1 picks sprite "200"; any other currency picks "201".
                if (props.Currency == 1)
                {
                    go_itemValue.CostType.spriteName = "200";
                }
                else
                {
                    go_itemValue.CostType.spriteName = "201";
                }
                // The item is parented under the grid first, then its local position and scale are
                // set to one.
                m_value.Grid.AddChild(go.transform);
                go.transform.localPosition = Vector3.one;
                go.transform.localScale = Vector3.one;
                UIEventListener.Get(go).onClick += OnClickBuy;
            }
        }



        // VIP state is read once, so every store row uses the same price column even if VIP time
        // ends during the loop.
        bool hasVip = IsVip();
        foreach (var item in ConfigData.store.Values)
        {
            // A store entry is shown if its ID is in FristGetProps, or if it is 225 to 227 and
            // IsUp is false. In the non-IsUp view those three appear in store order rather than at
            // the top.
            if (GameDataScript.FristGetProps.Contains(item.ID) || (item.ID >= 225 && item.ID <= 227 && IsUp == false))
            {
                var go = UnityEngine.Object.Instantiate(m_value.PrefabShopItem) as GameObject;
                var go_itemValue = go.GetComponent<ShopItemValueScript>();
                go_itemValue.ID = item.ID;
                Props props;
                ConfigData.props.TryGetValue(item.ID, out props);
                go_itemValue.Icon.spriteName = props.Icon.ToString();
                go_itemValue.Des.text = props.Description;
                go_itemValue.ItemName.text = props.Name;
                go_itemValue.Cost.text = hasVip ? props.Value1.ToString() : props.Value.ToString();
                if (props.Currency == 1)
                {
                    go_itemValue.CostType.spriteName = "200";
                }
                else
                {
                    go_itemValue.CostType.spriteName = "201";
                }
                m_value.Grid.AddChild(go.transform);
                go.transform.localPosition = Vector3.one;
                go.transform.localScale = Vector3.one;
                UIEventListener.Get(go).onClick += OnClickBuy;
            }
        }

        // Asks UIGrid to lay out the new children on its next update.
        m_value.Grid.repositionNow = true;
    }
    public void StartVipDeadlineTimer()
    {
        // A gap of 0 means the first check only waits for WaitForSeconds(0).
        StartCoroutine(UpdateVipCheckTimer(0));
    }
    /// <summary>
    /// Each run checks once. While the shop is active and VIP time remains, it shows the countdown
    /// and starts another run one second later. When VIP time expires it hides the timer and ends
    /// the chain. If the shop is closed, the chain ends without changing the timer.
    /// </summary>
    IEnumerator UpdateVipCheckTimer(float Gap)
    {
        yield return new WaitForSeconds(Gap);
        Gap = 1;
        if (UIShop.gameObject.activeInHierarchy)
        {
            int seconds = CheckVipLeftSeconds();
            if (seconds > 0)
            {
                FormatTimerShow(seconds);
                StartCoroutine(UpdateVipCheckTimer(Gap));
            }
            else
            {
                m_value.VipTimerGO.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Splits seconds into unpadded hours:minutes:seconds with no limit on hours; for example,
    /// 90061 gives 25:1:1.
    /// </summary>
    void FormatTimerShow(int diff)
    {
        int hours = diff / 3600;
        int munits = (diff % 3600) / 60;
        int seconds = diff % 60;
        m_value.VipTimer.text = hours.ToString() + ":" + munits.ToString() + ":" + seconds.ToString();
        m_value.VipTimerGO.SetActive(true);
    }
    public void HidePanel()
    {
        HidePanel(true);
    }
    /// <summary>
    /// Always closes an open bag panel and refreshes task hints; b decides whether the main panel
    /// comes back.
    /// </summary>
    public void HidePanel(bool b)
    {
        UIShop.SetActive(false);
        if (BagScript.Instance.UIBag.gameObject.activeInHierarchy)
        {
            BagScript.Instance.HidePanel(false);
        }

        if (b)
        {
            GameControy.instance.ShowMainPanel();
        }
        TaskScript.Instance.CheckHintShow();
    }
    public bool IsVip()
    {
        return CheckVipLeftSeconds() > 0;
    }

    /// <summary>
    /// An unknown AddType adds 0 seconds. With no VIP time left, the clock restarts now with the
    /// new duration. Otherwise the duration is extended from the existing begin date: for example,
    /// 86400 stored with 1000 seconds elapsed and AddType 2 gives 345600, leaving 344600 seconds.
    /// </summary>
    public void AddVipSeconds(int AddType)
    {

        int seconds = 0;
        switch (AddType)
        {
            case 1:
                seconds = VIP1_SECONDS;
                break;
            case 2:
                seconds = VIP2_SECONDS;
                break;
            case 3:
                seconds = VIP3_SECONDS;
                break;
        }

        if (CheckVipLeftSeconds() == 0)
        {
            SetVipBeginDate();

            SetVipDeadLine(seconds);

        }
        else
        {
            int priorSeconds = GetVipDeadLine();
            SetVipDeadLine(seconds + priorSeconds);
        }
    }
    /// <summary>
    /// Returns the deadline minus the whole elapsed seconds; for example, a deadline of 86400 with
    /// 3600.7 seconds elapsed gives 82800. Once the elapsed time reaches the deadline it stores 0,
    /// so later calls return 0 without parsing the date.
    /// </summary>
    private int CheckVipLeftSeconds()
    {
        if (GetVipDeadLine() > 0)
        {

            var currentTime = System.DateTime.Now;
            string beginStr = GetVipBeginDate();

            // The begin date is parsed with DateTime.Parse from a string written by
            // DateTime.Now.ToString(), using the current culture both ways.
            diff = (currentTime - System.DateTime.Parse(beginStr)).TotalSeconds;

            int VipDeadLine = GetVipDeadLine();
            if (diff >= VipDeadLine)
            {
                SetVipDeadLine(0);
                return 0;
            }
            else
            {
                return VipDeadLine - (int)diff;
            }
        }
        else
            return 0;
    }
    /// <summary>
    /// Elapsed seconds from the most recent CheckVipLeftSeconds call; only that method uses it.
    /// </summary>
    double diff = 0;
}
