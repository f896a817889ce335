using UnityEngine;

/// <summary>
/// A lobby button that puts the lobby in the state it names (LobbyUIManager.SetLobbyState), such as the
/// main screen's menu buttons and the top menu's back button.
/// </summary>
public class LobbyStateButton : MonoBehaviour
{
	public LobbyUIManager.LobbyState state;

	void OnClick()
	{
		LobbyUIManager.SetLobbyState(state);
	}
}
