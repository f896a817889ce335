/*
 * Binds the viewport's source camera to the lobby UI camera on Start.
 */
using UnityEngine;

public class LobbyUIViewport : MonoBehaviour {
	/***** members *****/
	public UIViewport viewport;

	/***** functions *****/
	void Start() {
		viewport.sourceCamera = LobbyUIManager.Instance.uiCamera;
	}
}
