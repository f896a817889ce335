/*
 * Keeps a loading indicator alive while any named request wants it. Enable and Disable edit a
 * static set of request names, then CheckInstance either creates the prefab and turns off input on
 * every UICamera, or starts the shrink animation or destroys the indicator and turns input back
 * on. Update plays that shrink and destroys the shared instance partway through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Loading : MonoBehaviour
{
    private Transform m_transform;

    // 대기화면 종료 애니메이션 관련 파라미터
    private bool m_hideAnim;
    public float m_hideAnimTimer;
    public float m_hideAnimTime = 0.3f;

    public SkeletonAnimation body;

    /// <summary>
    /// This also runs on an indicator that is already shown or shrinking, so a new Enable during
    /// the hide animation cancels it and puts the scale back to full size.
    /// </summary>
    void init()
    {
        m_transform = transform;

        m_hideAnim = false;
        m_hideAnimTimer = 0;
        m_hideAnimTime = 0.3f;
        m_transform.localScale = Vector3.one;

        // Stays hidden on the login screen until the login state reaches LoginComplete, and while a scene
        // change is in progress.
        gameObject.SetActive((LobbyUIManager.Instance == null || LobbyUIManager.Instance.currentState != LobbyUIManager.LobbyState.Login || LobbyUIManager.Instance.titleUI.currentLoginState >= TitleUI.LoginState.LoginComplete) && !SceneManager.isProcess);
    }

    void Update()
    {
        if (m_hideAnim)
        {
            m_hideAnimTimer += Time.deltaTime;

            var timePercent = m_hideAnimTimer / m_hideAnimTime;
            timePercent = timePercent <= 1 ? timePercent : 1;

            // Progress is clamped to 1, and the scale follows the eased curve of 1 minus progress,
            // so the indicator shrinks from full size.
            m_transform.localScale = Vector3.one * Easing.EaseInOut(1 - timePercent, EasingType.Cubic);

            // The indicator is destroyed at 60 percent of the animation. With the default 0.3
            // seconds, that is after about 0.18 seconds, before the curve finishes.
            if (timePercent >= 0.6)
            {
                Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }
    }

    /// <summary>
    /// Maps each request name to a flag. Enable only ever stores true and Disable removes the key,
    /// so any entry means the indicator is wanted.
    /// </summary>
    private static Dictionary<string, bool> m_list = new Dictionary<string, bool>();

    private static Loading m_instance;
    public static Loading Instance
    {
        get { return m_instance; }
    }

    public static bool isEnable
    {
        get
        {
            // This is false once the hide animation has begun, even though the object exists until
            // Update destroys it.
            return m_instance != null && !m_instance.m_hideAnim;
        }
    }

    private static void CheckInstance()
    {
        var anyEnabled = false;

        if (m_list.Count > 0)
        {
            foreach (var item in m_list)
            {
                if (item.Value)
                {
                    anyEnabled = true;
                    break;
                }
            }
        }

        if (anyEnabled)
        {
            // The prefab goes under the current UI camera if there is one, otherwise under the
            // lobby or in-game UI manager. With neither, it stays at the scene root.
            if (m_instance == null)
            {
                if (UICamera.currentCamera != null)
                {
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Loading/Loading")) as GameObject).GetComponent<Loading>();
                    m_instance.transform.parent = UICamera.currentCamera.transform;
                    m_instance.transform.localPosition = Vector3.zero;
                }
                else
                {
                    var currentTransform = LobbyUIManager.Instance != null ? LobbyUIManager.Instance.transform : IngameUIManager.Instance != null ? IngameUIManager.Instance.transform : null;

                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/Loading/Loading")) as GameObject).GetComponent<Loading>();

                    if (currentTransform != null)
                    {
                        m_instance.transform.parent = currentTransform;
                        m_instance.transform.localPosition = Vector3.zero;
                    }
                }
            }

            foreach (UICamera c in UICamera.list)
            {
                if (c != null)
                {
                    c.useKeyboard = false;
                    c.useMouse = false;
                    c.useController = false;
                    c.useTouch = false;
                }
            }

            m_instance.init();
        }
        else if (m_instance != null)
        {
            // Update does not run on an inactive object, so an indicator that init kept hidden
            // cannot play the shrink and is destroyed at once.
            if (m_instance.gameObject.activeSelf)
            {
                m_instance.m_hideAnim = true;
            }
            else
            {
                Destroy(m_instance.gameObject);
                m_instance = null;
            }

            // Input stays off while a scene change is in progress. When input is turned back on,
            // keyboard, controller and touch return, but mouse input stays off.
            if (!SceneManager.isProcess)
            {
                foreach (UICamera c in UICamera.list)
                {
                    if (c != null)
                    {
                        c.useKeyboard = true;
                        c.useMouse = false;
                        c.useController = true;
                        c.useTouch = true;
                    }
                }
            }
        }
    }

    public static void Disable(string name)
    {
        if (m_list.ContainsKey(name))
        {
            m_list.Remove(name);
        }

        CheckInstance();
    }

    public static void Enable(string name)
    {
        // Names are not counted, so enabling the same name twice needs only one Disable to clear
        // it.
        if (m_list.ContainsKey(name))
        {
            m_list[name] = true;
        }
        else
        {
            m_list.Add(name, true);
        }

        CheckInstance();
    }
}
