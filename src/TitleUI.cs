using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The title and login screen (LobbyState.Login). Showing it runs the start of the game, one step
/// after the other: the version check (the server lists the assets to have), AssetManager.LoadAsset
/// for each listed asset, the language pack, the sign-in (the saved one at once, otherwise the guest
/// or Facebook button), the server login, and for a new user the registration and the nickname
/// first; then the lobby's main screen, or for a new user the story before the first battle. A
/// request that gets no answer offers a retry; a refused sign-in or login shows the warning and the
/// buttons again.
/// </summary>
public class TitleUI : LobbyUI
{
	/// <summary>
	/// Loading keeps its overlay hidden on this screen until LoginComplete (13): the steps before it
	/// are this screen's own.
	/// </summary>
	public enum LoginState
	{
		None,
		VersionCheck,
		AssetDownload,
		LangPack,
		WaitSignIn,
		SignIn,
		Register,
		RetryAuth,
		InputNickName,
		Login,
		LoginComplete = 13,
	}

	/// <summary>
	/// The guest and Facebook sign-in buttons, shown while the screen waits for a sign-in.
	/// </summary>
	public UIButton guestButton;
	public UIButton facebookButton;

	public LoginState currentLoginState { get; private set; }

	private List<AssetManager.AssetBundleRef> m_assetRefs = new List<AssetManager.AssetBundleRef>();
	private int m_assetIndex;
	private UserType m_userType;

	void Awake()
	{
		EventDelegate.Add(guestButton.onClick, OnClickGuestLogin);
		EventDelegate.Add(facebookButton.onClick, OnClickFacebookLogin);
	}

	public override void ShowUI()
	{
		gameObject.SetActive(true);
		ShowLoginButtons(false);
		VersionCheck();
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
	}

	void VersionCheck()
	{
		currentLoginState = LoginState.VersionCheck;

		// The answer lists the assets: {"success":true,"versions":[{"name","type","url","version"}]},
		// type naming an AssetManager.AssetType and version being the file's MD5.
		JSON.post(Config.URL_VERSION_CHECK, new Dictionary<string, object>(), (HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			if (httpStatus == HttpManager.HttpStatus.Ok && result.GetBoolean("success"))
			{
				m_assetRefs.Clear();
				foreach (JSONObject asset in result.GetJSONList("versions"))
				{
					m_assetRefs.Add(new AssetManager.AssetBundleRef(Util.Parse<AssetManager.AssetType>(asset.GetString("type")), asset.GetString("name"), asset.GetString("url"), asset.GetString("version")));
				}
				m_assetIndex = 0;
				LoadAssets();
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(VersionCheck);
			}
		});
	}

	/// <summary>
	/// Loads the listed assets one at a time; a failed one is asked for again on retry.
	/// </summary>
	void LoadAssets()
	{
		currentLoginState = LoginState.AssetDownload;

		if (m_assetIndex < m_assetRefs.Count)
		{
			AssetManager.LoadAsset(m_assetRefs[m_assetIndex], null, (object result) =>
			{
				if ((int)result == 1)
				{
					m_assetIndex++;
					LoadAssets();
				}
				else
				{
					ConnectErrorPopup.ShowRetryPopup(LoadAssets);
				}
			});
		}
		else
		{
			LoadLangPack();
		}
	}

	void LoadLangPack()
	{
		currentLoginState = LoginState.LangPack;

		// Reads the language in use (a downloaded pack before the built-in one) and redraws the
		// labels already shown.
		LangPack.ReloadLang();

		if (PlayerPrefsManager.IsAlreadyLogin())
		{
			SignIn(PlayerPrefsManager.GetUserType());
		}
		else
		{
			WaitSignIn();
		}
	}

	void WaitSignIn()
	{
		currentLoginState = LoginState.WaitSignIn;
		ShowLoginButtons(true);
	}

	void ShowLoginButtons(bool isShow)
	{
		guestButton.gameObject.SetActive(isShow);
		facebookButton.gameObject.SetActive(isShow);
	}

	public void OnClickGuestLogin()
	{
		SignIn(UserType.guest);
	}

	public void OnClickFacebookLogin()
	{
		SignIn(UserType.facebook);
	}

	void SignIn(UserType userType)
	{
		currentLoginState = LoginState.SignIn;
		ShowLoginButtons(false);
		m_userType = userType;

		Manager4Game.Instance.SignIn(userType, (bool success, string error) =>
		{
			if (!success)
			{
				InfoPopup.ShowWarningPopup(error);
				WaitSignIn();
			}
			else if (PlayerPrefsManager.IsAlreadyLogin())
			{
				Login();
			}
			else
			{
				// Not logged in on this device yet: registered first.
				Register();
			}
		});
	}

	void Register()
	{
		currentLoginState = LoginState.Register;

		User.Register((HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			if (httpStatus != HttpManager.HttpStatus.Ok)
			{
				ConnectErrorPopup.ShowRetryPopup(Register);
			}
			else if (result.GetBoolean("success"))
			{
				RetryAuth();
			}
			else
			{
				// A refused registration is an account that exists already: it logs in.
				Login();
			}
		});
	}

	/// <summary>
	/// Opens the new user's session, which the nickname change needs.
	/// </summary>
	void RetryAuth()
	{
		currentLoginState = LoginState.RetryAuth;

		User.RetryAuth((HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			if (httpStatus != HttpManager.HttpStatus.Ok)
			{
				ConnectErrorPopup.ShowRetryPopup(RetryAuth);
			}
			else if (result.GetBoolean("success"))
			{
				InputNickName();
			}
			else
			{
				InfoPopup.ShowWarningPopup(LobbyUIManager.GetErrorMessage(result));
				WaitSignIn();
			}
		});
	}

	void InputNickName()
	{
		currentLoginState = LoginState.InputNickName;

		// The nickname popup has no close button: it calls back only once the server took the name.
		InputPopup.ShowInputPopup(InputPopup.InputType.NickName, (bool isOK) =>
		{
			Login();
		});
	}

	void Login()
	{
		currentLoginState = LoginState.Login;

		// User.Login sends the push device token: the push registration answers first (or gives up).
		PushManager.init((bool pushRegistered) => SendLogin());
	}

	void SendLogin()
	{
		User.Login((HttpManager.HttpStatus httpStatus, JSONObject result) =>
		{
			if (httpStatus != HttpManager.HttpStatus.Ok)
			{
				ConnectErrorPopup.ShowRetryPopup(Login);
			}
			else if (result.GetBoolean("success"))
			{
				PlayerPrefsManager.LoginSuccess(m_userType);
				currentLoginState = LoginState.LoginComplete;
				LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Main);
			}
			else
			{
				// A refused login is not kept as this device's login, so the next sign-in
				// registers first again.
				PlayerPrefsManager.ResetAlreadyLogin();
				InfoPopup.ShowWarningPopup(LobbyUIManager.GetErrorMessage(result));
				WaitSignIn();
			}
		});
	}
}
