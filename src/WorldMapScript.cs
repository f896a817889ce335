using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The world map, loaded over the lobby: a marker on the stage the map shows, the map icons, and a
/// friends table on each stage where friends have got to. Stage N sits at stagePoints[N - 1].
/// After a stage clear the marker starts on the cleared stage; CheckMoveClearStage then plays the
/// bomb effect there and moves the marker on to the stage the map shows, and records the clear as
/// seen (Stage.prevClearStageId).
/// </summary>
public class WorldMapScript : MonoBehaviour
{
	private static WorldMapScript s_instance;
	public static WorldMapScript Instance { get { return s_instance; } }

	public Transform[] stagePoints;
	public Transform stageMarker;
	public WorldMapMapIcon[] mapIcons;
	public float markerMoveTime = 1f;

	private Dictionary<int, WorldMapFriendsTable> m_friendsTables = new Dictionary<int, WorldMapFriendsTable>();

	void Awake()
	{
		s_instance = this;
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	public IEnumerator init()
	{
		for (int i = 0; i < mapIcons.Length; ++i)
		{
			mapIcons[i].Refresh();
		}

		// One table per stage, holding every friend whose current stage it is.
		foreach (User.FriendInfo friend in User.myInfo.friends.Values)
		{
			int stageId = friend.stage.currentStageId;
			Transform stagePoint = _GetStagePoint(stageId);
			if (stagePoint == null) { continue; }

			WorldMapFriendsTable friendsTable;
			if (!m_friendsTables.TryGetValue(stageId, out friendsTable))
			{
				friendsTable = WorldMapFriendsTable.CreateFriendTable(stageId);
				if (friendsTable == null) { continue; }

				friendsTable.transform.parent = stagePoint;
				friendsTable.transform.localPosition = Vector3.zero;
				friendsTable.transform.localScale = Vector3.one;
				m_friendsTables.Add(stageId, friendsTable);
			}
			friendsTable.AddFriend(friend);
		}
		yield return null;

		foreach (WorldMapFriendsTable friendsTable in m_friendsTables.Values)
		{
			friendsTable.SetAlign();
		}

		Stage stage = User.myInfo.stage;
		_PlaceMarker(_IsNewClear(stage) ? stage.clearStageId : stage.currentWorldStageId);
	}

	public void CheckMoveClearStage()
	{
		Stage stage = User.myInfo.stage;
		if (!_IsNewClear(stage)) { return; }

		int clearStageId = stage.clearStageId;
		stage.prevClearStageId = clearStageId;

		Transform clearPoint = _GetStagePoint(clearStageId);
		EffectObject bombEffect = clearPoint != null ? EffectObject.CreateEffectObject(EffectType.WorldMapBombEffect) : null;
		if (bombEffect != null)
		{
			bombEffect.transform.parent = clearPoint;
			bombEffect.transform.localPosition = Vector3.zero;
			bombEffect.transform.localScale = Vector3.one;
			bombEffect.ShowObject(delegate() {
				_MoveMarker(stage.currentWorldStageId);
			});
		}
		else
		{
			_MoveMarker(stage.currentWorldStageId);
		}
	}

	private bool _IsNewClear(Stage stage)
	{
		return stage.prevClearStageId < stage.clearStageId;
	}

	private Transform _GetStagePoint(int stageId)
	{
		if (stageId < 1 || stageId > stagePoints.Length) { return null; }
		return stagePoints[stageId - 1];
	}

	private void _PlaceMarker(int stageId)
	{
		Transform stagePoint = _GetStagePoint(stageId);
		if (stagePoint != null)
		{
			stageMarker.position = stagePoint.position;
		}
	}

	private void _MoveMarker(int stageId)
	{
		Transform stagePoint = _GetStagePoint(stageId);
		if (stagePoint == null) { return; }

		TweenPosition tween = UITweener.Begin<TweenPosition>(stageMarker.gameObject, markerMoveTime);
		tween.from = stageMarker.localPosition;
		tween.to = stageMarker.parent != null ? stageMarker.parent.InverseTransformPoint(stagePoint.position) : stagePoint.position;
	}
}
