using UnityEngine;

/// <summary>
/// A stage point of the world map: its lock while the stage is locked (Stage.isLock) and a star for
/// each of its best score (Stage.GetScore). Its tap shows the stage on the map; an open stage
/// becomes the current one and is readied, a locked one readies nothing.
/// </summary>
public class WorldMapStagePoint : MonoBehaviour
{
	public int stageId;
	public GameObject lockObject;
	public UISprite[] stars;

	void Start()
	{
		lockObject.SetActive(Stage.isLock(stageId));
		int score = User.myInfo.stage.GetScore(stageId);
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].gameObject.SetActive(i < score);
		}
	}

	public void OnClickStage()
	{
		Stage stage = User.myInfo.stage;
		stage.SelectWorldMapStage(stageId);
		// SelectWorldMapStage makes only an open stage the current one.
		if (stage.currentStageId != stageId)
		{
			return;
		}
		Stage.SelectStage(stage.currentStageData);
		LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);
	}
}
