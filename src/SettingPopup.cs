using UnityEngine;

/// <summary>
/// The option popup (LobbyPopupUI's SettingPopup, shown in the Option state): push, music and sound
/// switches, the language, the nickname, the credits and terms, and logout.
/// </summary>
public class SettingPopup : LobbyUI
{
    public UIToggle pushToggle;
    public UIToggle musicToggle;
    public UIToggle sfxToggle;
    public UILabel nameLabel;

    // Set while Refresh puts the switches to the saved values, so that is not taken for a change.
    bool m_isRefresh = false;

    public override void ShowUI(object param)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    public override void HideUI()
    {
        gameObject.SetActive(false);
    }

    public override void Refresh()
    {
        m_isRefresh = true;
        pushToggle.value = User.myInfo.push;
        musicToggle.value = PlayerPrefsManager.IsOnMusic();
        sfxToggle.value = PlayerPrefsManager.IsOnSFX();
        nameLabel.text = User.myInfo.fullname;
        m_isRefresh = false;
    }

    /// <summary>
    /// The server keeps the push setting; the switch shows what it answered.
    /// </summary>
    public void OnChangePush()
    {
        if (m_isRefresh)
            return;

        User.PushSetting(pushToggle.value, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
        {
            Refresh();
        });
    }

    public void OnChangeMusic()
    {
        if (!m_isRefresh)
            PlayerPrefsManager.SetMusicOn(musicToggle.value);
    }

    public void OnChangeSFX()
    {
        if (!m_isRefresh)
            PlayerPrefsManager.SetSFXOn(sfxToggle.value);
    }

    /// <summary>
    /// Switches to the next language: the labels are relabelled at once and the server is told.
    /// </summary>
    public void OnClickLanguage()
    {
        LangPack.ChangeLangType((LangPack.LangType)(((int)LangPack.langType + 1) % (int)LangPack.LangType.OutOfIndex));
        User.LangSetting(LangPack.langCode.ToString(), null);
    }

    public void OnClickNickName()
    {
        InputPopup.ShowInputPopup(InputPopup.InputType.NickName, (bool isOK) =>
        {
            if (isOK)
                LobbyUIManager.Instance.Refresh();
        });
    }

    public void OnClickCredit()
    {
        EarthKeeperPopupUI.ShowCreditPopup(transform);
    }

    public void OnClickService()
    {
        EarthKeeperPopupUI.ShowServicePopup(transform, null);
    }

    public void OnClickLogout()
    {
        User.Logout();
    }

    public void OnClickClose()
    {
        LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Main);
    }
}
