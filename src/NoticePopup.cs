/*
 * Shows queued notice popups: plain notices with a checkbox that hides them for the rest of the
 * day, and CRM offers with a price and a buy button. ShowPopup filters each request through
 * CheckShowPopup. It then either creates the single shared instance under the first available UI
 * root and starts it, or adds the request to that instance's queue. init takes the next queued
 * entry and resets the animation state. Update runs the show, hold and hide phases, and then
 * either starts the next entry or destroys the popup and fires callBack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NoticePopup : MonoBehaviour {
    /// <summary>
    /// Value type, so m_popupInfo and the queue hold their own copies. A non-null crmData marks a
    /// CRM offer, which changes filtering, layout, saved prefs and the buy path.
    /// </summary>
    public struct PopupInfo
    {
        public int id;
        public string url;
        public CRM.CRMData crmData;
    }
    public GameObject closeBtn;

    private bool            m_showAnim = false;
    private float           m_showAnimTimer = 0f;
    private bool            m_hideAnim = false;
    private float           m_hideAnimTimer = 0f;
    private PopupInfo       m_popupInfo;
    /// <summary>
    /// Entries waiting behind the one on screen; its length also speeds up both animation phases in
    /// Update.
    /// </summary>
    private Queue<PopupInfo> popupQueue = new Queue<PopupInfo>();

    /// <summary>
    /// The single live popup used by every static call; it is null when no popup exists and is set
    /// back to null just before callBack runs.
    /// </summary>
    private static NoticePopup      m_instance = null;

    public UITexture    backGround = null;
    public UILabel      priceLabel = null;
    public GameObject   buyButton = null;
    public Transform    boxArea = null;
    public UITexture    img = null;
    public UIToggle     checkBox = null;
    public UISprite     priceTypeIcon = null;

    private bool                m_isChecked = false;
    public AlignTools           priceAlign = null;
    /// <summary>
    /// Both animation times are overwritten with 0.3 by init, so values set in the inspector do not
    /// survive the first entry.
    /// </summary>
    public float                m_showAnimTime = 0.3f;
    public float                m_hideAnimTime = 0.3f;

    public static List<JSONObject> popupData = new List<JSONObject>();
    /// <summary>
    /// Invoked at most once per popup lifetime, when the last queued entry finishes hiding, and
    /// then cleared.
    /// </summary>
    public static System.Action callBack = null;

    /// <summary>
    /// Parents are tried in order: the current UI camera, then the lobby UI root, then the in-game
    /// UI root. If none exists, the request is dropped without being queued. The first accepted
    /// request instantiates the prefab and is dequeued at once by init, so the queue only holds
    /// entries waiting behind the visible one.
    /// </summary>
    static void CheckInstance(int id, string url, CRM.CRMData crmdata = null)
    {
        PopupInfo info = new PopupInfo();
        info.id = id;
        info.url = url;
        info.crmData = crmdata;
        // Filtering happens at request time, so a notice hidden for today is never queued.
        if (!CheckShowPopup(info))
        {
            return;
        }
        
        if (UICamera.currentCamera != null)
        {
            if (m_instance == null)
            {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Notice/NoticePopup")) as GameObject).GetComponent<NoticePopup>();
                m_instance.transform.parent = UICamera.currentCamera.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.popupQueue.Enqueue(info);
                m_instance.init();
            }
            else
            {
                m_instance.popupQueue.Enqueue(info);
            }
        }
        else if (LobbyUIManager.Instance)
        {
            if (m_instance == null)
            {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Notice/NoticePopup")) as GameObject).GetComponent<NoticePopup>();
                m_instance.transform.parent = LobbyUIManager.Instance.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.popupQueue.Enqueue(info);
                m_instance.init();
            }
            else
            {
                m_instance.popupQueue.Enqueue(info);
            }
        }
        else if (IngameUIManager.Instance)
        {
            if (m_instance == null)
            {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Notice/NoticePopup")) as GameObject).GetComponent<NoticePopup>();
                m_instance.transform.parent = IngameUIManager.Instance.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.popupQueue.Enqueue(info);
                m_instance.init();
            }
            else
            {
                m_instance.popupQueue.Enqueue(info);
            }
        }
    }

    /// <summary>
    /// CRM entries are always shown. A plain notice is hidden only when its saved day equals
    /// today's day of year and its saved url equals the request's url. The saved day defaults to
    /// yesterday, so a notice with no saved keys always shows. Example: notice 3 hidden on day 45
    /// with url A stays hidden for url A on day 45, but shows for url B or on day 46.
    /// </summary>
    public static bool CheckShowPopup(PopupInfo popupInfo)
    {
        if(popupInfo.crmData != null)
        {
            return true;
        }
        else
        {
            int showDay = PlayerPrefs.GetInt(string.Format("NoticePopup{0}_day", popupInfo.id), Timef.time.DayOfYear - 1);
            string url = PlayerPrefs.GetString(string.Format("NoticePopup{0}_url", popupInfo.id), string.Empty);
            if ((showDay != Timef.time.DayOfYear || url != popupInfo.url))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For plain notices, a ticked checkbox saves today's day and the url that CheckShowPopup
    /// compares against. An unticked one deletes both keys, so the notice shows again on the next
    /// request. CRM entries instead record the current time through PlayerPrefsManager.
    /// </summary>
    public void UpdateNoticePrefs(PopupInfo popupInfo)
    {
        if(popupInfo.crmData == null)
        {
            if (m_isChecked == true)
            {
                PlayerPrefs.SetInt(string.Format("NoticePopup{0}_day", popupInfo.id), Timef.time.DayOfYear);
                PlayerPrefs.SetString(string.Format("NoticePopup{0}_url", popupInfo.id), popupInfo.url);
            }
            else
            {
                PlayerPrefs.DeleteKey(string.Format("NoticePopup{0}_day", popupInfo.id));
                PlayerPrefs.DeleteKey(string.Format("NoticePopup{0}_url", popupInfo.id));
            }
        }
        else
        {
            PlayerPrefsManager.SetShowTimeForCRM(Timef.time);
        }
    }

    public static void ShowPopup(int id, string url, CRM.CRMData crmdata = null)
    {
        CheckInstance(id, url, crmdata);
    }

    /// <summary>
    /// Needs at least one queued entry, since Dequeue throws on an empty queue. Restarts the show
    /// phase from scale zero and a transparent background, which also happens when it replaces an
    /// entry partway through the hide.
    /// </summary>
    void init()
    {
        m_popupInfo = popupQueue.Dequeue();
        bool isCrmPopup = m_popupInfo.crmData == null ? false : true;
        m_showAnim = true;
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0f;
        m_hideAnimTime = 0.3f;
        m_isChecked = false;
        checkBox.value = m_isChecked;
        // The checkbox appears only for plain notices. m_isChecked is reset so one entry's choice
        // does not carry into the next.
        checkBox.gameObject.SetActive(isCrmPopup == false);
        priceAlign.gameObject.SetActive(false);
        // Price and buy button stay hidden until the image callback below, which enables them only
        // for CRM entries.
        buyButton.SetActive(false);
        
        if(isCrmPopup)
        {
            priceTypeIcon.spriteName = "shop_dollar";
            priceLabel.text = string.Format("{0}", m_popupInfo.crmData.productData.price);
        }
        // The load result is ignored, so CRM controls appear even if the image fails. Unity treats
        // a destroyed component as equal to null, so a callback arriving after the popup is
        // destroyed skips the layout.
        ImageLoader.DisplayImage(img, m_popupInfo.url, 0f, false, false, (bool result) => {
            if(priceAlign != null)
            {
                priceAlign.gameObject.SetActive(isCrmPopup);
                buyButton.SetActive(isCrmPopup);
                priceAlign.SetAllign();
            }
        });
        backGround.alpha = 0f;
        boxArea.localScale = Vector3.zero;
    }

    /// <summary>
    /// Each phase advances by deltaTime times (1 + queued entries), so a backlog plays faster. With
    /// two entries waiting, the 0.3 s show takes 0.1 s.
    /// </summary>
    void Update()
    {
        if (m_showAnim)
        {
            m_showAnimTimer += Time.deltaTime * (1 + popupQueue.Count);
            float animPercent = m_showAnimTimer / m_showAnimTime;
            animPercent = animPercent <= 1f ? animPercent : 1f;
            boxArea.localScale = Vector3.one * Easing.EaseInOut(animPercent, EasingType.Cubic);
            backGround.alpha = 0.7f * animPercent;

            // After reaching full size, the show phase holds for one more (scaled) second. If the
            // close button is inactive the popup then hides by itself; otherwise it waits for
            // OnClickClose.
            if (m_showAnimTimer >= m_showAnimTime + 1.0f)
            {
                m_showAnim = false;
                if (closeBtn.activeSelf == false)
                {
                    m_hideAnim = true;
                }
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += Time.deltaTime * (1 + popupQueue.Count);
            float animPercent = m_hideAnimTimer / m_hideAnimTime;
            animPercent = animPercent <= 1f ? animPercent : 1f;
            boxArea.localScale = Vector3.one * Easing.EaseInOut(1f - animPercent, EasingType.Cubic);
            backGround.alpha = 0.7f * (1f - animPercent);

            // With entries waiting, the next one starts at 80% of the hide, when init snaps the
            // box back to scale zero. Otherwise the popup is destroyed at 60%, while the
            // background alpha is still 0.28.
            if (popupQueue.Count > 0)
            {
                if (animPercent >= 0.8)
                {
                    m_instance.init();
                }
            }
            else if (animPercent >= 0.6)
            {
                // The callback fires once and is cleared. m_instance is cleared before it, so a
                // ShowPopup from the callback creates a fresh popup.
                Destroy(m_instance.gameObject);
                m_instance = null;
                if (callBack != null)
                {
                    callBack();
                    callBack = null;
                }
            }
        }
    }

    public static NoticePopup Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Setting m_hideAnim takes effect only after the show phase ends, because Update checks
    /// m_showAnim first. A successful purchase also calls this, so the prefs update runs there too.
    /// </summary>
    public void OnClickClose()
    {
        m_hideAnim = true;
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        UpdateNoticePrefs(m_popupInfo);
    }

    public void OnChangeCheckBox(bool check)
    {
        m_isChecked = check;
    }

    /// <summary>
    /// Reachable only for CRM entries, since the buy button is enabled only when crmData is set.
    /// Market-priced products go through store billing, and the receipt is then sent to the server.
    /// Other currencies are checked against the player's balance and confirmed in a price popup
    /// before the server purchase.
    /// </summary>
    public void OnBuyButton()
    {
        if(m_popupInfo.crmData.productData.priceType == Wealth.WealthType.market)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
            BillingManager.BuyItem(m_popupInfo.crmData.productData.data, delegate (bool buySuccess, string recipt, string payloadId, string token) {
                if (buySuccess == true)
                {
                    Wealth.BuyProduct(m_popupInfo.crmData.productData.id, recipt, payloadId, token, true, delegate (HttpManager.HttpStatus httpStatus, JSONObject result) {
                        if (httpStatus == HttpManager.HttpStatus.Ok)
                        {
                            bool success = result.GetBoolean("success");
                            int status = result.GetInt("status");

                            // On success, pending achievement and mission clears are announced and
                            // the popup closes, which also moves the queue on. The lobby then
                            // refreshes.
                            if (success)
                            {
                                List<Achievement> cleared = User.myInfo.GetClearAchievements();
                                List<Mission> clearMission = User.myInfo.GetClearMissions();
                                if (cleared.Count > 0)
                                {
                                    EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                                }
                                if (clearMission.Count > 0)
                                {
                                    EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                                }
                                OnClickClose();
                                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
                                LobbyUIManager.Instance.Refresh();
                            }
                            else
                            {
                                string errorMessage = string.Empty;
                                // The server error may be a single object or a list, and only the
                                // first list entry's message is used. An empty message is shown
                                // when neither form is present.
                                if (result.GetJSONObject("error") != null)
                                {
                                    errorMessage = result.GetJSONObject("error").GetString("message");
                                }
                                else if (result.GetJSONList("error") != null)
                                {
                                    List<JSONObject> errors = result.GetJSONList("error");
                                    if(errors.Count > 0)
                                    {
                                        errorMessage = errors[0].GetString("message");
                                    }
                                }

                                InfoPopup.ShowWarningPopup(errorMessage, true);
                            }
                        }
                    });
                }
                else if(recipt == "error")
                {
                    InfoPopup.ShowWarningPopup(string.Empty, true);
                }
            });
        }
        else
        {
            // The balance defaults to stone, so a price type not listed below is checked against
            // stones.
            int inMy = User.myInfo.wealth.stone;
            switch (m_popupInfo.crmData.productData.priceType)
            {
                case Wealth.WealthType.gold:
                    inMy = User.myInfo.wealth.gold;
                    break;
                case Wealth.WealthType.stone:
                    inMy = User.myInfo.wealth.stone;
                    break;
                case Wealth.WealthType.friendPoint:
                    inMy = User.myInfo.wealth.friendPoint;
                    break;
            }

            if (inMy < m_popupInfo.crmData.productData.price)
            {
                // The warning text key is "Shortage" followed by the enum name, e.g. Shortagegold.
                InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", m_popupInfo.crmData.productData.priceType.ToString())), true);
            }
            else
            {
                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
                // The text key is "BuyPopup" followed by the product id. The purchase runs only
                // from the confirm delegate, and the popup is parented to the lobby UI root.
                EarthKeeperPopupUI.ShowPricePopup(LangPack.Get(string.Format("BuyPopup{0}", m_popupInfo.crmData.productData.id)), m_popupInfo.crmData.productData.priceType, m_popupInfo.crmData.productData.price
                    , delegate ()
                    {
                        Wealth.BuyProduct(m_popupInfo.crmData.productData.id, delegate (HttpManager.HttpStatus httpStatus, JSONObject result) {
                            if (httpStatus == HttpManager.HttpStatus.Ok)
                            {
                                bool success = result.GetBoolean("success");
                                int status = result.GetInt("status");

                                if (success)
                                {
                                    List<Achievement> cleared = User.myInfo.GetClearAchievements();
                                    List<Mission> clearMission = User.myInfo.GetClearMissions();
                                    if (cleared.Count > 0)
                                    {
                                        EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                                    }
                                    if (clearMission.Count > 0)
                                    {
                                        EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                                    }
                                    OnClickClose();
                                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
                                    LobbyUIManager.Instance.Refresh();
                                }
                                else
                                {
                                    string errorMessage = string.Empty;
                                    if (result.GetJSONObject("error") != null)
                                    {
                                        errorMessage = result.GetJSONObject("error").GetString("message");
                                    }
                                    else if (result.GetJSONList("error") != null)
                                    {
                                        List<JSONObject> errors = result.GetJSONList("error");
                                        if (errors.Count > 0)
                                        {
                                            errorMessage = errors[0].GetString("message");
                                        }
                                    }

                                    InfoPopup.ShowWarningPopup(errorMessage, true);
                                }
                            }
                        });
                    }, null, LobbyUIManager.Instance.transform);
            }
        }
    }
}
