/*
 * Switches a lobby overlay among several LobbyUI panels, keeping the array entry whose index
 * equals the chosen PopupType visible and hiding the others. Each ShowPopup overload activates
 * this object and records the current type, which Refresh, HidePopup and OnClickBackGround later
 * read. In the two- and three-argument overloads, level-up and recruit panels are shown through a
 * callback handed to SceneManager.ScreenChange. The one-argument overload instead stores the
 * level-up show in m_delayShow, which the white flash coroutine fires partway through. HidePopup
 * resets the type to OutOfIndex and deactivates the object, leaving that step to the screen-change
 * callback when a recruit panel was showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LobbyPopupUI : MonoBehaviour
{
    /// <summary>
    /// Parameterless callback type for m_delayShow, the panel show postponed until the flash effect
    /// passes 40% of its duration.
    /// </summary>
    delegate void delayShow();
    /// <summary>
    /// Each value's ordinal indexes popupUIArray: UnitStatus 0, LevelUpEffect 1, RecruitPopup 2,
    /// MessagePopup 3, SettingPopup 4. OutOfIndex marks that no popup is current.
    /// </summary>
    public enum PopupType { UnitStatus, LevelUpEffect, RecruitPopup, MessagePopup, SettingPopup, OutOfIndex }

    /// <summary>
    /// Must be ordered so that each entry's index equals its PopupType ordinal.
    /// </summary>
    public LobbyUI[] popupUIArray;
    /// <summary>
    /// Full-screen flash overlay, parked at zero scale by StopScreenEffect and restored to unit
    /// scale at the origin by PlayWhiltScreenEffect.
    /// </summary>
    public UITexture whiteBoard;

    /// <summary>
    /// Starts as OutOfIndex, so a HidePopup before any ShowPopup hides all panels.
    /// </summary>
    private PopupType m_currentPopupType = PopupType.OutOfIndex;

    private GameObject mGo;
    /// <summary>
    /// Seconds elapsed in the current flash; reset by PlayWhiltScreenEffect before the coroutine
    /// reads it.
    /// </summary>
    private float screenEffectTimer = 0f;

    /// <summary>
    /// Pending level-up show; run and cleared once by StartScreenEffect, and cleared by the
    /// immediate show paths.
    /// </summary>
    private delayShow m_delayShow;

    public PopupType CurrentPopupType { get { return m_currentPopupType; } }
    /// <summary>
    /// Lazily caches this component's GameObject on first access.
    /// </summary>
    public GameObject cachedGameObject { get { if (mGo == null) { mGo = this.gameObject; } return mGo; } }

    public bool IsActive
    {
        get
        {
            // Uses activeSelf, so this reports the object's own flag even when a parent is
            // inactive.
            if (cachedGameObject == null)
            {
                return false;
            }

            return cachedGameObject.activeSelf;
        }
    }

    //유닛 상세보기 팝업창 출력
    public void ShowPopup(PopupType popupType, object param, object param2, object param3)
    {
        // Recorded before the loop so the switch, and later HidePopup and Refresh, see the new
        // type.
        m_currentPopupType = popupType;

        gameObject.SetActive(true);
        // Walks every entry: the one whose index equals popupType is shown, all others get HideUI,
        // so one panel stays visible.
        for (int i = 0; i < popupUIArray.Length; i++)
        {
            if (i == (int)popupType)
            {
                switch (m_currentPopupType)
                {
                    case PopupType.UnitStatus:
                        // Immediate paths cancel any pending delayed show and the running flash
                        // before showing the panel at once.
                        m_delayShow = null;
                        StopScreenEffect();
                        popupUIArray[i].ShowUI(param, param2);

                        break;
                    case PopupType.LevelUpEffect:
                        // The show runs later as the ScreenChange callback, with no second
                        // callback; the other entries are already hidden by this loop.
                        SceneManager.ScreenChange(new LoadingScreen.LoadingProcess(() =>
                            {
                                popupUIArray[(int)popupType].ShowUI(param, param2, param3);
                            }), null);
                        break;
                    case PopupType.RecruitPopup:
                        SceneManager.ScreenChange(new LoadingScreen.LoadingProcess(() =>
                            {
                                popupUIArray[(int)popupType].ShowUI(param, param2);
                            }), null);
                        break;
                    case PopupType.MessagePopup:
                    case PopupType.SettingPopup:
                        m_delayShow = null;
                        StopScreenEffect();
                        popupUIArray[i].ShowUI(param, param2);

                        break;
                }
            }
            else
            {
                popupUIArray[i].HideUI();
            }
        }
    }

    /// <summary>
    /// Same flow as the three-argument overload, with every panel receiving only param and param2.
    /// </summary>
    public void ShowPopup(PopupType popupType, object param, object param2)
    {
        m_currentPopupType = popupType;

        gameObject.SetActive(true);
        for (int i = 0; i < popupUIArray.Length; i++)
        {
            if (i == (int)popupType)
            {
                switch (m_currentPopupType)
                {
                    case PopupType.UnitStatus:
                        m_delayShow = null;
                        StopScreenEffect();

                        popupUIArray[i].ShowUI(param, param2);

                        break;
                    case PopupType.LevelUpEffect:
                        SceneManager.ScreenChange(new LoadingScreen.LoadingProcess(() =>
                            {
                                popupUIArray[(int)popupType].ShowUI(param, param2);
                            }), null);
                        break;
                    case PopupType.RecruitPopup:
                        SceneManager.ScreenChange(new LoadingScreen.LoadingProcess(() =>
                            {
                                popupUIArray[(int)popupType].ShowUI(param, param2);
                            }), null);
                        break;
                    case PopupType.MessagePopup:
                    case PopupType.SettingPopup:
                        m_delayShow = null;
                        StopScreenEffect();
                        popupUIArray[i].ShowUI(param, param2);

                        break;
                }
            }
            else
            {
                popupUIArray[i].HideUI();
            }
        }
    }

    public void ShowPopup(PopupType popupType, object param = null)
    {
        m_currentPopupType = popupType;

        gameObject.SetActive(true);
        for (int i = 0; i < popupUIArray.Length; i++)
        {
            if (i == (int)popupType)
            {
                switch (m_currentPopupType)
                {
                    case PopupType.UnitStatus:
                        m_delayShow = null;
                        StopScreenEffect();
                        popupUIArray[i].ShowUI(param);

                        break;
                    case PopupType.LevelUpEffect:

                        // Captures popupType and param; StartScreenEffect invokes this once the
                        // one-second flash passes 40%, about 0.4 seconds in.
                        m_delayShow = delegate()
                        {
                            popupUIArray[(int)popupType].ShowUI(param);
                        };

                        PlayWhiltScreenEffect(1.0f);
                        break;
                    case PopupType.RecruitPopup:
                        break;
                    case PopupType.MessagePopup:
                    case PopupType.SettingPopup:
                        m_delayShow = null;
                        StopScreenEffect();
                        popupUIArray[i].ShowUI(param);

                        break;
                }
            }
            else
            {
                popupUIArray[i].HideUI();
            }
        }
    }

    //화면 플래시 이펙트
    public void PlayWhiltScreenEffect(float time)
    {
        // Stopping by name only affects coroutines started by name, which is why StartCoroutine
        // below also uses the string form; the overlay is then made transparent, unit-scaled and
        // centred.
        StopCoroutine("StartScreenEffect");
        screenEffectTimer = 0;
        whiteBoard.color = new Color(1, 1, 1, 0);
        whiteBoard.transform.localScale = Vector3.one;
        whiteBoard.transform.localPosition = new Vector3(0, 0, 0);

        StartCoroutine("StartScreenEffect", time);
    }

    public void StopScreenEffect()
    {
        StopCoroutine("StartScreenEffect");
        whiteBoard.transform.localScale = Vector3.zero;
        whiteBoard.transform.localPosition = new Vector3(0, 9999, 0);
    }

    /// <summary>
    /// Fades whiteBoard in over the first 40% of time and out over the remaining 60%, capping alpha
    /// at 0.8. With time 1.0: at 0.2 s the rise uses sineOut(0.5); at 0.7 s the fall uses 1 -
    /// sineOut(0.5). A time of zero or less skips the loop, so m_delayShow is not run.
    /// </summary>
    private IEnumerator StartScreenEffect(float time)
    {
        while (screenEffectTimer < time)
        {
            screenEffectTimer += Time.deltaTime;

            float t = Mathf.Min(screenEffectTimer / time, 1.0f);
            if (t <= 0.4f)
            {
                t = Ease.sineOut(t / 0.4f);
                whiteBoard.alpha = Mathf.Min(t, 0.8f);
            }
            else
            {
                // Runs the pending show on the first frame past 40%, then clears it so it fires
                // only once per flash.
                if (m_delayShow != null)
                {
                    m_delayShow();
                    m_delayShow = null;
                }
                t = 1.0f - Ease.sineOut((t - 0.4f) / 0.6f);
                whiteBoard.alpha = Mathf.Min(t, 0.8f);
            }

            yield return 0;
        }

        // Alpha is left at 0.3, but zero scale keeps the overlay hidden until the next flash.
        whiteBoard.alpha = 0.3f;
        whiteBoard.transform.localScale = Vector3.zero;
    }

    public void Refresh()
    {
        // The current type must be a real panel index, not OutOfIndex.
        popupUIArray[(int)m_currentPopupType].Refresh();
    }

    public void HidePopup()
    {
        // Set when hiding is handed to a screen change, so the final deactivation below is skipped
        // and done by the callback instead.
        bool isRecruitPopup = false;

        if (m_currentPopupType != PopupType.OutOfIndex)
        {
            if (m_currentPopupType == PopupType.RecruitPopup)
            {
                isRecruitPopup = true;

                // Hides the recruit panel and deactivates this object from inside the screen
                // change.
                LoadingScreen.LoadingProcess cb = delegate()
                {
                    popupUIArray[(int)PopupType.RecruitPopup].HideUI();
                    gameObject.SetActive(false);
                };

                // Second ScreenChange callback: shows one effect popup for cleared achievements
                // and one for cleared missions, each only if its list is non-empty.
                LoadingScreen.LoadingProcess cb2 = delegate()
                {
                    {
                        if (User.myInfo != null)
                        {
                            List<Achievement> achiList = User.myInfo.GetClearAchievements();
                            List<Mission> missionList = User.myInfo.GetClearMissions();

                            if (achiList.Count > 0)
                            {
                                EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                            }

                            if (missionList.Count > 0)
                            {
                                EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                            }
                        }
                    }
                };

                SceneManager.ScreenChange(cb, cb2);
            }
            else
            {
                // Other panels hide at once, followed by the same achievement and mission
                // announcements without a screen change.
                popupUIArray[(int)m_currentPopupType].HideUI();

                {
                    if (User.myInfo != null)
                    {
                        List<Achievement> achiList = User.myInfo.GetClearAchievements();
                        List<Mission> missionList = User.myInfo.GetClearMissions();

                        if (achiList.Count > 0)
                        {
                            EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                        }

                        if (missionList.Count > 0)
                        {
                            EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                        }
                    }
                }
            }

            // Reset so a repeated HidePopup falls into the hide-all branch.
            m_currentPopupType = PopupType.OutOfIndex;
        }
        else
        {
            // No current type is known, so every entry is hidden.
            for (int i = 0; i < popupUIArray.Length; i++)
            {
                popupUIArray[i].HideUI();
            }
        }

        // Runs on every path, parking the flash overlay even if a level-up flash was still in
        // progress.
        StopScreenEffect();

        if (!isRecruitPopup)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClickBackGround()
    {
        // Only the level-up panel reacts; the entry at index 1 must be a LevelUpEffectPopup or the
        // cast throws InvalidCastException.
        if (m_currentPopupType == PopupType.LevelUpEffect)
        {
            ((LevelUpEffectPopup)popupUIArray[(int)m_currentPopupType]).OnClickBackGround();
        }
    }
}
