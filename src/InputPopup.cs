/*
 * Single-instance text entry pop-up for a new nickname or a coupon code, which reports the outcome
 * through a bool callback. ShowInputPopup creates and parents the instance only when none exists,
 * so a call made while one is open is dropped along with its callback. OnClickOK checks the text
 * locally, then sends it to the server. A successful reply or OnClickClose sets the hide flag and
 * the result. Update scales the box in and out and, partway through the hide, destroys the object
 * and calls the callback with that result.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputPopup : MonoBehaviour
{
    public enum InputType
    {
        NickName,
        Coupon
    }
    
    public GameObject closeBtn;

    bool m_showAnim = false;
    public float m_showAnimTime = 0.3f;
    float m_showAnimTimer = 0f;

    bool m_hideAnim = false;
    public float m_hideAnimTime = 0.3f;
    float m_hideAnimTimer = 0f;

    static InputPopup m_instance = null;

    public UITexture backGround;
    public Transform boxArea;
    public UIInput inputText;
    public UISprite titleSprite;

    /// <summary>
    /// Stored per instance and called at most once, with true only after a successful server reply.
    /// </summary>
    System.Action<bool> _callBack;

    InputType _inputType;

    /// <summary>
    /// This stays false unless the server accepted the input, so closing reports false.
    /// </summary>
    bool _isOK = false;

    static void CheckInstance(InputType inputType, System.Action<bool> callBack)
    {
        // The parent is chosen in this order: current UI camera, lobby UI, then in-game UI. If
        // none of them exists, nothing is created and the callback never runs.
        if (UICamera.currentCamera != null)
        {
            if (m_instance == null)
            {
                m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InputPopup/InputPopup")) as GameObject).GetComponent<InputPopup>();
                m_instance.transform.parent = UICamera.currentCamera.transform;
                m_instance.transform.localScale = Vector3.one;
                m_instance.init(inputType, callBack);
            }
        }
        else
        {
            if (LobbyUIManager.Instance)
            {
                if (m_instance == null)
                {
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InputPopup/InputPopup")) as GameObject).GetComponent<InputPopup>();
                    m_instance.transform.parent = LobbyUIManager.Instance.transform;
                    m_instance.transform.localScale = Vector3.one;
                    m_instance.init(inputType, callBack);
                }
            }
            else if (IngameUIManager.Instance)
            {
                if (m_instance == null)
                {
                    m_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/InputPopup/InputPopup")) as GameObject).GetComponent<InputPopup>();
                    m_instance.transform.parent = IngameUIManager.Instance.transform;
                    m_instance.transform.localScale = Vector3.one;
                    m_instance.init(inputType, callBack);
                }
            }
        }
    }
    
    public static void ShowInputPopup(InputType inputType, System.Action<bool> callBack)
    {
        CheckInstance(inputType, callBack);
    }

    public static InputPopup Instance
    {
        get { return m_instance; }
    }
    
    void init(InputType inputType, System.Action<bool> callBack)
    {
        m_showAnim = true;

        // Inspector durations are overwritten with 0.3 seconds on every init.
        m_showAnimTime = 0.3f;
        m_showAnimTimer = 0f;
        m_hideAnim = false;
        m_hideAnimTimer = 0f;
        m_hideAnimTime = 0.3f;

        backGround.alpha = 0f;
        boxArea.localScale = Vector3.zero;

        _callBack = callBack;
        _inputType = inputType;

        switch (inputType)
        {
            case InputType.NickName:
                titleSprite.spriteName = "text_nickname";
                // The hint text is also written into the label, which is why OnClickOK rejects a
                // label still equal to it.
                inputText.defaultText = LangPack.Get("InputNewNickName");
                inputText.label.text = LangPack.Get("InputNewNickName");
                // The limit of 12 matches the upper bound checked in OnClickOK; the lower bound of
                // 2 is checked only there.
                inputText.characterLimit = 12;
                inputText.validation = UIInput.Validation.Russian;
                // The nickname pop-up has no close button, so it can only close after the server
                // accepts a name.
                closeBtn.gameObject.SetActive(false);
                break;
            case InputType.Coupon:
                titleSprite.spriteName = "text_coupon";
                inputText.defaultText = LangPack.Get("InputCoupon");
                inputText.label.text = LangPack.Get("InputCoupon");
                // Coupons take exactly 16 characters: this limit stops longer input, and OnClickOK
                // rejects anything shorter.
                inputText.characterLimit = 16;
                inputText.validation = UIInput.Validation.Alphanumeric;
                closeBtn.gameObject.SetActive(true);
                break;
        }

        // Resizes the title sprite to the native size of the sprite just set.
        titleSprite.MakePixelPerfect();
    }

    void Update()
    {
        if (m_showAnim)
        {
            m_showAnimTimer += Time.deltaTime;

            float t = m_showAnimTimer / m_showAnimTime;
            t = t <= 1f ? t : 1f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(t, EasingType.Cubic);
            backGround.alpha = 0.7f * t;

            // The show holds for one second after reaching full size. A hide flagged earlier waits
            // until then, because the show branch is checked first.
            if (m_showAnimTimer >= m_showAnimTime + 1f)
            {
                m_showAnim = false;
            }
        }
        else if (m_hideAnim)
        {
            // The hide uses plain frame time, so it always takes 0.3 seconds, and the destroy
            // threshold of 0.6 is reached at 0.18 seconds.
            m_hideAnimTimer += Time.deltaTime;

            float t = m_hideAnimTimer / m_hideAnimTime;
            t = t <= 1f ? t : 1f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(1f - t, EasingType.Cubic);
            backGround.alpha = 0.7f * (1f - t);

            // The object is destroyed at 60% of the hide and m_instance cleared, so a popup shown
            // from the callback gets a fresh instance; the callback then runs with the stored result.
            if (t >= 0.6)
            {
                Destroy(m_instance.gameObject);
                m_instance = null;

                if (_callBack != null)
                {
                    _callBack(_isOK);
                    _callBack = null;
                }
            }
        }
    }

    public void OnClickClose()
    {
        // Once a hide has started, further clicks are ignored so the stored result cannot change.
        if (m_hideAnim == true)
            return;
        
        m_hideAnim = true;
        _isOK = false;
    }

    public void OnClickOK()
    {
        // This is the same guard as in OnClickClose; after a successful reply it stops a second
        // submission.
        if (m_hideAnim == true)
            return;
        else
        {
            switch (_inputType)
            {
                case InputType.NickName:
                    {
                        // Valid names are 2 to 12 characters and not the hint text. For example,
                        // "A" or an untouched field shows the invalid-name warning and keeps the
                        // pop-up open.
                        if (inputText.label.text.Length < 2 || inputText.label.text.Length > 12 || inputText.label.text == LangPack.Get("InputNewNickName"))
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("InvalidNickName"), true);
                        }
                        else
                        {
                            // The reply arrives later through this callback; until then the pop-up
                            // stays open and nothing is flagged.
                            User.UpdateName(inputText.label.text, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
                            {
                                if (httpStatus == HttpManager.HttpStatus.Ok)
                                {
                                    // success decides the outcome; status is used only to pick an
                                    // error message.
                                    bool isSuccess = result.GetBoolean("success");
                                    int status = result.GetInt("status");

                                    if (isSuccess)
                                    {
                                        m_hideAnim = true;
                                        _isOK = true;
                                    }
                                    else
                                    {
                                        string errorMsg = string.Empty;
                                        // Messages are looked up in this order: a localized text
                                        // keyed by status (for example, status 3 uses
                                        // "ErrorMessage3"), then the message of an error object,
                                        // then the first entry of an error list. If none is found,
                                        // the warning is empty.
                                        if (LangPack.ContainsKey(string.Format("ErrorMessage{0}", status)))
                                            errorMsg = LangPack.Get(string.Format("ErrorMessage{0}", status));
                                        else if (result.GetJSONObject("error") != null)
                                            errorMsg = result.GetJSONObject("error").GetString("message");
                                        else if (result.GetJSONList("error") != null)
                                        {
                                            List<JSONObject> errorList = result.GetJSONList("error");

                                            if (errorList.Count > 0)
                                            {
                                                errorMsg = errorList[0].GetString("message");
                                            }
                                        }
                                        InfoPopup.ShowWarningPopup(errorMsg, true);
                                    }
                                }
                                else
                                {
                                    // A transport failure offers a retry, which reruns OnClickOK
                                    // and so rechecks the text currently in the field. The cancel
                                    // action does nothing, leaving the pop-up open.
                                    ConnectErrorPopup.ShowRetryPopup(() =>
                                    {
                                        OnClickOK();
                                    },
                                    () =>
                                    {

                                    });
                                }
                            });
                        }
                        break;
                    }
                case InputType.Coupon:
                    {
                        // Anything other than exactly 16 characters, or the untouched hint, shows
                        // the invalid-coupon warning.
                        if (inputText.label.text.Length != 16 || inputText.label.text == LangPack.Get("InputCoupon"))
                        {
                            InfoPopup.ShowWarningPopup(LangPack.Get("InvalidCoupon"), true);
                        }
                        else
                        {
                            Wealth.InputCoupon(inputText.label.text, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
                            {
                                if (httpStatus == HttpManager.HttpStatus.Ok)
                                {
                                    bool isSuccess = result.GetBoolean("success");
                                    int status = result.GetInt("status");

                                    if (isSuccess)
                                    {
                                        // Success only flags the hide; the pop-up closes over the
                                        // next frames, and the callback then receives true.
                                        m_hideAnim = true;
                                        _isOK = true;
                                    }
                                    else
                                    {
                                        string errorMsg = string.Empty;
                                        // Coupon errors use keys of the form "ErrorCouponMessage"
                                        // plus the status, then fall back the same way as nickname
                                        // errors.
                                        if (LangPack.ContainsKey(string.Format("ErrorCouponMessage{0}", status)))
                                            errorMsg = LangPack.Get(string.Format("ErrorCouponMessage{0}", status));
                                        else if (result.GetJSONObject("error") != null)
                                            errorMsg = result.GetJSONObject("error").GetString("message");
                                        else if (result.GetJSONList("error") != null)
                                        {
                                            List<JSONObject> errorList = result.GetJSONList("error");

                                            if (errorList.Count > 0)
                                            {
                                                errorMsg = errorList[0].GetString("message");
                                            }
                                        }
                                        InfoPopup.ShowWarningPopup(errorMsg, true);
                                    }
                                }
                                else
                                {
                                    // As with nicknames, retry resubmits the current field text
                                    // and cancel leaves the pop-up open.
                                    ConnectErrorPopup.ShowRetryPopup(() =>
                                    {
                                        OnClickOK();
                                    },
                                    () =>
                                    {

                                    });
                                }
                            }); 
                        }
                        break;
                    }
            }
        }
    }
}
