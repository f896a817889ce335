/*
 * Drives a unit-spawn button from a RespawnInfo. SetRespawnInfo fills in the price, captain icon
 * and grade-based sprites and registers cooldown callbacks. Update then polls the base camp's
 * resource each frame, enabling the button with colored art or disabling it with gray art.
 * Cooldown start grays the button and blocks the polling, cooldown end clears the fill and polls
 * at once, and SetPause freezes the enabled state and restores it afterwards. A click during play
 * forwards the button's index as a UI message.
 */
using UnityEngine;

public class UnitCreateButton : MonoBehaviour {

    #region Variable

    // ui camera
    public Camera uiCamera = null;
    
    private int m_buttonIndex;
    private BaseCampObject m_playerBaseCamp;
    private RespawnInfo m_respawnInfo;
    private UIButton m_button;

    public UISprite foreGround;
    public UISprite backGround;
    public SpriteTable priceSpriteTable;
    public UITexture unitTexture;
    public UISprite delaySlider;

    public SpineAnimationManager clickEffect;
    public SpineAnimationManager completeEffect;

    public GameObject captainIcon;

    /// <summary>
    /// Set by StartCheckCoolTime and cleared by EndCheckCoolTIme; while true, resource polling is
    /// skipped so it cannot re-enable the button mid-cooldown.
    /// </summary>
    private bool m_isCoolTIme = false;

    private bool m_isPause = false;
    /// <summary>
    /// The enabled state saved when pausing and written back on resume.
    /// </summary>
    private bool m_buttonEnabled = false;

    #endregion

    private void Awake()
    {
        m_button = GetComponent<UIButton>();
    }

    public void SetRespawnInfo(int index, BaseCampObject playerBaseCamp, RespawnInfo respawnInfo)
    {
        m_buttonIndex = index;
        m_respawnInfo = respawnInfo;
        m_playerBaseCamp = playerBaseCamp;
        _UpdateButtonInfo();
    }

    private void Update()
    {
        if (m_respawnInfo != null)
        {
            _CheckCurrentResource();
        }
    }

    private void _CheckCurrentResource()
    {
        // Art and sound change only when the enabled state flips, so textures are loaded on
        // transitions and not on every frame.
        if (m_isCoolTIme == false && m_isPause == false)
        {
            if (m_playerBaseCamp.baseCampObjectData.currentResource >= m_respawnInfo.price)
            {
                if (m_button.isEnabled == false)
                {
                    if (completeEffect != null && !completeEffect.IsPlaying())
                    {
                        completeEffect.CrossFadeAuto("animation", false);
                        // The handler removes itself and stops the effect, so each play stops once
                        // at its end.
                        completeEffect.EndEventTrigger = () =>
                        {
                            completeEffect.EndEventTrigger = null;
                            completeEffect.SetStop();
                        };
                    }

                    // Maps unit grade to a sprite tier: above 5 gives 6, 4 or 5 gives 4, anything
                    // lower gives 1; for example grade 3 uses btn_cha_1.
                    int grade = m_respawnInfo.unitData.grade > 5 ? 6 : m_respawnInfo.unitData.grade > 3 ? 4 : 1;

                    m_button.isEnabled = true;

                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.cha_ready.ToString(), false);
                    foreGround.spriteName = string.Format("btn_cha_{0}", grade);
                    backGround.spriteName = string.Format("btn_cha_{0}_back", grade);
                    unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, 
                                                                                  string.Format("Character/thumbnail/{0}_{1}", m_respawnInfo.unitData.model, m_respawnInfo.unitData.skin));
                }
            }
            else
            {
                if (m_button.isEnabled == true)
                {
                    m_button.isEnabled = false;

                    foreGround.spriteName = "btn_cha_gray";
                    backGround.spriteName = "btn_cha_gray_back";

                    unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character,
                                                                                  string.Format("Character/thumbnail_gray/{0}_{1}", m_respawnInfo.unitData.model, m_respawnInfo.unitData.skin));

                }
            }
        }
    }

    private void _UpdateButtonInfo()
    {
        // Without respawn info or unit data the whole button object is hidden and no cooldown
        // listeners are registered.
        if (m_respawnInfo == null || m_respawnInfo.unitData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);

            priceSpriteTable.SetNumber(m_respawnInfo.price);

            // The captain icon shows only when this unit item is the one in the first equipped
            // unit slot.
            captainIcon.SetActive(m_respawnInfo.unitItem == User.myInfo.equipSlot.unitSlots[0]);

            int grade = m_respawnInfo.unitData.grade > 5 ? 6 : m_respawnInfo.unitData.grade > 3 ? 4 : 1;

            m_button.normalSprite = string.Format("btn_cha_{0}", grade);
            foreGround.spriteName = string.Format("btn_cha_{0}", grade);
            backGround.spriteName = string.Format("btn_cha_{0}_back", grade);
            unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character,
                                                                          string.Format("Character/thumbnail/{0}_{1}", m_respawnInfo.unitData.model, m_respawnInfo.unitData.skin));
            m_button.isEnabled = true;
            // Starts with an empty cooldown fill; the button is enabled here, but the next poll
            // disables it if resources fall short.
            UpdateButtonCoolTIme(0f);
            
            // Cooldown start, progress ratio and end are reported back through these three
            // callbacks.
            m_respawnInfo.SetEventListener(StartCheckCoolTime, UpdateButtonCoolTIme, EndCheckCoolTIme);
        }
    }
    
    public void OnClickButton()
    {
        if (StageManager.Instance.currentState == StageManager.StageState.Play)
        {
            if (clickEffect != null && !clickEffect.IsPlaying())
            {
                clickEffect.CrossFadeAuto("animation", false);
                clickEffect.EndEventTrigger = () =>
                {
                    clickEffect.EndEventTrigger = null;
                    clickEffect.SetStop();
                };
            }
            // The index sent is the one passed to SetRespawnInfo.
            UIMessageManager.SendUIMessage(UIMessageID.OnClickCreateButton, m_buttonIndex);
        }
    }

    private void UpdateButtonCoolTIme(float remainingRatio)
    {
        // Ratios outside [0,1] are clamped, so 1.4 shows a full fill and -0.2 an empty one.
        remainingRatio = Mathf.Clamp(remainingRatio, 0f, 1f);

        delaySlider.fillAmount = remainingRatio;
    }

    private void StartCheckCoolTime()
    {
        m_button.isEnabled = false;
        m_isCoolTIme = true;
        foreGround.spriteName = "btn_cha_gray";
        backGround.spriteName = "btn_cha_gray_back";
        unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character,
                                                                      string.Format("Character/thumbnail_gray/{0}_{1}", m_respawnInfo.unitData.model, m_respawnInfo.unitData.skin));

    }
    
    private void EndCheckCoolTIme()
    {
        delaySlider.fillAmount = 0f;
        m_isCoolTIme = false;
        // Polling runs at once: with enough resource it finds the still-disabled button, enables
        // it and plays the completion effect; otherwise the gray art stays.
        _CheckCurrentResource();
    }

    public void SetPause(bool pause)
    {
        // Repeated calls with the same state, and calls before SetRespawnInfo, are ignored, so a
        // second pause cannot overwrite the saved state with false.
        if (m_respawnInfo != null && m_isPause != pause)
        {
            if (pause)
            {
                m_buttonEnabled = m_button.isEnabled;
                m_button.isEnabled = false;
            }
            else
            {
                m_button.isEnabled = m_buttonEnabled;
            }
            m_isPause = pause;
        }
    }
}
