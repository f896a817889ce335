/*
 * Shows one shared connection-error dialog, created from a prefab on demand and kept in a static
 * field until destroyed. Each static Show variant sets the text, the two optional actions and the
 * OK button sprite, then calls init to reset the animation and lay out the buttons. Update drives
 * a fade-in, then a fade-out started by a button click or, when there is no OK action,
 * automatically after the fade-in has held for a second. Partway through the fade-out the object
 * is destroyed, the static field cleared and the chosen action invoked.
 */
using UnityEngine;
using System;


public class ConnectErrorPopup : MonoBehaviour
{
    /// <summary>
    /// Inspector values here are overwritten with 0.3 by init on every show.
    /// </summary>
    public float m_showAnimTime = 0.3f;
    public float m_hideAnimTime = 0.3f;
    bool m_showAnim = false;
    float m_showAnimTimer = 0f;

    bool m_hideAnim = false;
    float m_hideAnimTimer = 0f;

    static ConnectErrorPopup m_instance = null;
    public UITexture backGround;
    protected System.Action m_okAction = null;
    protected System.Action m_noAction = null;
    public UILabel descLabel;
    public UIButton okBtn;
    public UISprite okBtnLabelImg;
    public UIButton noBtn;
    public GameObject buttonArea;
    public Transform iconArea;

    /// <summary>
    /// Chooses which action runs after hiding; it starts true, so an automatic hide takes the OK
    /// path.
    /// </summary>
    bool isClickOk = true;

    /// <summary>
    /// Parents a new instance under the current UI camera, else the lobby UI, else the in-game UI.
    /// An existing instance is returned as it is, without reparenting; with no instance and none of
    /// the three parents it returns null.
    /// </summary>
    static ConnectErrorPopup CheckInstance ()
    {
        // 팝업호출시 갱신된 카메라로 초기화
        if (UICamera.currentCamera != null) { 
            if (m_instance == null)
            {
                m_instance = ((GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/ConnectErrorPopup/ConnectErrorPopup"))).GetComponent<ConnectErrorPopup>();
                m_instance.transform.parent = UICamera.currentCamera.transform;      
                m_instance.transform.localScale = Vector3.one;
                m_instance.transform.localPosition = Vector3.zero;
            }
        }
        else if (LobbyUIManager.Instance)
        {
            if (m_instance == null)
            {
                m_instance = ((GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/ConnectErrorPopup/ConnectErrorPopup"))).GetComponent<ConnectErrorPopup>();
                m_instance.transform.parent = LobbyUIManager.Instance.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.transform.localPosition = Vector3.zero;
            }
        }
        else if (IngameUIManager.Instance)
        {
            // 인게임 UI
            if (m_instance == null)
            {
                m_instance = ((GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/ConnectErrorPopup/ConnectErrorPopup"))).GetComponent<ConnectErrorPopup>();
                m_instance.transform.parent = IngameUIManager.Instance.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.transform.localPosition = Vector3.zero;
            }
        }

        return m_instance;
    }

    public void Hide ()
    {
        // Only sets the flag; while the show animation runs, Update stays in that branch, so the
        // fade-out begins after the show phase ends.
        m_hideAnim = true;
    }

    public static void Show (string desc = "", Action okAction = null, Action noAction = null)
    {
        ConnectErrorPopup ins = CheckInstance();
        // Calling any Show while a popup is up reuses it and replaces its text and actions,
        // dropping the earlier callbacks.
        ins.descLabel.text = desc;
        ins.m_okAction = okAction;
        ins.m_noAction = noAction;
        ins.okBtnLabelImg.spriteName = "btn_error_ok";
        ins.init();
    }

    public static void ShowRetryPopup (Action okAction, Action noAction = null)
    {
        ConnectErrorPopup ins = CheckInstance();
        ins.descLabel.text = LangPack.Get("ConnectError");
        ins.m_okAction = okAction;
        ins.m_noAction = noAction;
        ins.okBtnLabelImg.spriteName = "btn_retry";
        ins.init();
    }

    public static void ShowRetryPopup (string desc, string subDesc, Action okAction, Action noAction = null)
    {
        ConnectErrorPopup ins = CheckInstance();
        // The sub-description goes on a second line, in parentheses.
        ins.descLabel.text = string.Format("{0}\n({1})", desc, subDesc);

        ins.m_okAction = okAction;
        ins.m_noAction = noAction;
        ins.okBtnLabelImg.spriteName = "btn_retry";
        ins.init();
    }

    public static void ShowRetryPopup (string subDesc, Action okAction, Action noAction = null)
    {
        ConnectErrorPopup ins = CheckInstance();
        ins.descLabel.text = string.Format("{0}", subDesc);
        ins.m_okAction = okAction;
        ins.m_noAction = noAction;
        ins.okBtnLabelImg.spriteName = "btn_retry";
        ins.init();
    }

    void init()
    {
        m_showAnim = true;
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0f;

        m_hideAnim = false;
        m_hideAnimTimer = 0f;
        m_hideAnimTime = 0.3f;

        iconArea.localScale = Vector3.zero;
        // Lifts the icon 42 units when a button row will show.
        iconArea.localPosition = new Vector3 (0, m_okAction != null ? 42 : 0, 0);
        backGround.alpha = 0f;

        if (m_okAction != null)
        {
            buttonArea.SetActive(m_okAction != null);

            if (m_noAction != null)
            {
                // With both actions the buttons sit side by side; with OK alone, OK is centred and
                // the cancel button is moved off-screen to y 9999.
                okBtn.transform.localPosition = new Vector3(-91f, -172f, 0);
                noBtn.transform.localPosition = new Vector3(93f, -172f, 0);
            }
            else
            {
                okBtn.transform.localPosition = new Vector3(1f, -172f, 0);
                noBtn.transform.localPosition = new Vector3(0f, 9999f, 0);
            }
        }
        else
        {
            buttonArea.SetActive(m_okAction != null);
        }
    }

    void Update()
    {
        if (m_showAnim)
        {
            m_showAnimTimer += Time.deltaTime;

            float progress = m_showAnimTimer / m_showAnimTime;

            progress = progress <= 1f ? progress : 1f;

            iconArea.localScale = Vector3.one * Easing.EaseInOut(progress, EasingType.Cubic);
            backGround.alpha = 0.7f * progress;

            // The show phase lasts the animation time plus one held second, 1.3 s with the 0.3 s
            // set by init; only then can a popup without an OK action hide itself.
            if (m_showAnimTimer >= m_showAnimTime + 1f)
            {
                m_showAnim = false;

                if (m_okAction == null)
                {
                    m_hideAnim = true;
                }
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += Time.deltaTime;

            // With a 0.3 s hide time, progress reaches 0.6 after about 0.18 s.
            float progress = m_hideAnimTimer / m_hideAnimTime;

            progress = progress <= 1f ? progress : 1f;

            iconArea.localScale = Vector3.one * Easing.EaseInOut(1f - progress, EasingType.Cubic);
            backGround.alpha = 0.7f * (1f - progress);

            // The popup is destroyed and the callback runs at 60% of the fade-out, not at its end.
            // The remaining fade is never drawn.
            if (progress >= 0.6)
            {
                GameObject.Destroy(m_instance.gameObject);
                // Cleared first, so a Show from the callback creates a fresh instance.
                m_instance = null;

                // The actions run after the static field is cleared, so Instance is null inside
                // them.
                if (isClickOk == true)
                {
                    if (m_okAction != null)
                    {
                        m_okAction();
                    }
                }
                else
                {
                    if (m_noAction != null)
                    {
                        m_noAction();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null when no popup is up, and again once the fade-out has reached its destroy point.
    /// </summary>
    public static ConnectErrorPopup Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// 확인 버튼 클릭
    /// </summary>
    public void OnClickOkButton()
    {
        // Records the choice before Hide so the destroy step picks the OK action.
        isClickOk = true;
        Hide();
    }
    /// <summary>
    /// 취소 버튼 클릭
    /// </summary>
    public void OnClickCancelButton()
    {
        isClickOk = false;
        Hide();
    }
}
