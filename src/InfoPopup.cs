/*
 * Shows queued pop-up messages one at a time through a single shared instance. Static calls build
 * a PopupInfo and either create the instance, which takes that message at once, or add it to the
 * instance's queue, which keeps at most three waiting. Update scales the box in, holds it, then
 * scales it out. A message without a close button leaves on its own, and the others wait for
 * OnClickClose. When a hide ends, the next queued message is loaded into the same object, or else
 * the object is destroyed and the static callback runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InfoPopup : MonoBehaviour
{
    public GameObject closeBtn;

    bool m_showAnim = false;
    public float m_showAnimTime = 0.3f;
    float m_showAnimTimer = 0f;
    bool m_hideAnim = false;
    float m_hideAnimTimer = 0f;
    public float m_hideAnimTime = 0.3f;

    static InfoPopup m_instance = null;
    
    public UITexture backGround;
    public UILabel descLabel;
    public Transform boxArea;
    public UILabel titleLabel;
    public UISprite titleSprite;

    public static System.Action callBack;

    public struct PopupInfo
    {
        public bool isSprite;
        public string title;
        public string desc;
        public bool isShowCloseBtn;
    }

    Queue<PopupInfo> popupQueue = new Queue<PopupInfo>();

    static void CheckInstance(bool isSprite, string title, string desc = "", bool isShowCloseBtn = false)
    {
        PopupInfo p = new PopupInfo();
        p.isSprite = isSprite;
        p.title = title;
        p.desc = desc;
        p.isShowCloseBtn = isShowCloseBtn;

        // The parent is picked in this order: the current UI camera, then the lobby UI, then the
        // in-game UI. If none of them exists, the message is dropped.
        if (UICamera.currentCamera != null)
        {
            if (m_instance == null)
            {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InfoPopup/InfoPopup")) as GameObject).GetComponent<InfoPopup>();
                m_instance.transform.parent = UICamera.currentCamera.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.popupQueue.Enqueue(p);
                m_instance.init();
            }
            else
            {
                m_instance.popupQueue.Enqueue(p);
                // Because of the limit of three, a fourth waiting message pushes out the oldest
                // waiting one, not the one on screen.
                if (m_instance.popupQueue.Count > 3)
                {
                    m_instance.popupQueue.Dequeue();
                }
            }
        }
        else
        {
            if (LobbyUIManager.Instance)
            {
                if (m_instance == null)
                {
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InfoPopup/InfoPopup")) as GameObject).GetComponent<InfoPopup>();
                    m_instance.transform.parent = LobbyUIManager.Instance.transform;
                    m_instance.transform.localScale = Vector3.one;
                    m_instance.popupQueue.Enqueue(p);
                    m_instance.init();
                }
                else
                {
                    m_instance.popupQueue.Enqueue(p);
                    if (m_instance.popupQueue.Count > 3)
                    {
                        m_instance.popupQueue.Dequeue();
                    }
                }
            }
            else if (IngameUIManager.Instance)
            {
                if (m_instance == null)
                {
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InfoPopup/InfoPopup")) as GameObject).GetComponent<InfoPopup>();
                    m_instance.transform.parent = IngameUIManager.Instance.transform;
                    m_instance.transform.localScale = Vector3.one;
                    m_instance.popupQueue.Enqueue(p);
                    m_instance.init();
                }
                else
                {
                    m_instance.popupQueue.Enqueue(p);
                    if (m_instance.popupQueue.Count > 3)
                    {
                        m_instance.popupQueue.Dequeue();
                    }
                }
            }
        }
    } 

    public static void ShowWarningPopup(string desc = "", bool isShowCloseBtn = true)
    {
        // The title is a sprite name, so warnings always show the sprite title. The failure sound
        // plays even when no parent was found and nothing is shown.
        CheckInstance(true, "warning_text", desc, isShowCloseBtn);
        
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
    }

    public static void ShowMessagePopup(string title, string desc = "", bool isSprite = false, bool isShowColseBtn = true)
    {
        CheckInstance(isSprite, title.ToUpper(), desc, isShowColseBtn);
    }

    public static InfoPopup Instance
    {
        get { return m_instance; }
    }
    
    void init()
    {
        m_showAnim = true;

        // Inspector values for both durations are overwritten with 0.3 seconds, so every message
        // starts with the same timing.
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0f;
        m_hideAnimTime = 0.3f;

        // This needs a queued message. CheckInstance enqueues before calling here, and Update
        // calls here only when the queue is not empty.
        PopupInfo p = popupQueue.Dequeue();

        titleSprite.gameObject.SetActive(p.isSprite);
        titleLabel.gameObject.SetActive(!p.isSprite);

        if (p.isSprite)
        {
            titleSprite.spriteName = p.title;
        }
        else
        {
            titleLabel.text = p.title;
        }

        backGround.alpha = 0f;
        descLabel.text = p.desc;

        closeBtn.SetActive(p.isShowCloseBtn);
        boxArea.localScale = Vector3.zero;
    }

    void Update()
    {
        if (m_showAnim)
        {
            // More waiting messages speed the animation up. With two queued, time runs three times
            // faster, so the 0.3s scale-in takes 0.1s.
            m_showAnimTimer += Time.deltaTime * (1 + popupQueue.Count);

            float t = m_showAnimTimer / m_showAnimTime;
            t = t <= 1f ? t : 1f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(t, EasingType.Cubic);
            backGround.alpha = 0.7f * t;

            // The box is held one extra time unit after reaching full size before the show ends;
            // with an empty queue that is 1.3 seconds. The hide can only run after this, even if
            // close was clicked earlier, because the show branch is checked first.
            if (m_showAnimTimer >= m_showAnimTime + 1f)
            {
                m_showAnim = false;

                if (!closeBtn.activeSelf)
                {
                    m_hideAnim = true;
                }
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += Time.deltaTime * (1 + popupQueue.Count);

            float t = m_hideAnimTimer / m_hideAnimTime;
            t = t <= 1f ? t : 1f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(1f - t, EasingType.Cubic);
            backGround.alpha = 0.7f * (1f - t);

            // With more messages waiting, the next one is loaded at 80% of the scale-out. Loading
            // it resets the box to zero and restarts the show on the same object.
            if (popupQueue.Count > 0)
            {
                if (t >= 0.8)
                {
                    m_instance.init();
                }
            }
            else
            {
                if (t >= 0.6)
                {
                    Destroy(m_instance.gameObject);
                    m_instance = null;

                    // The static callback fires only once the last queued message is gone, and is
                    // cleared so it runs once. m_instance is cleared before it, so a popup shown
                    // from the callback gets a fresh instance.
                    if (InfoPopup.callBack != null)
                    {
                        InfoPopup.callBack();
                        InfoPopup.callBack = null;
                    }
                }
            }
        }
    }

    public void OnClickClose()
    {
        // This only sets the flag; Update starts the hide once the show phase is over.
        m_hideAnim = true;
    }
}
