using UnityEngine;

/// <summary>
/// Calls the helper chosen before the stage (a friend's units or a hired NPC team) onto the field
/// once per stage. Shown only when a helper is equipped.
/// </summary>
public class FriendButton : MonoBehaviour
{
	public void ShowButton()
	{
		gameObject.SetActive(User.myInfo.equipSlot.helperSlot != null);
	}

	/// <summary>
	/// The button's click: the helpers appear beside the player's front unit and the button goes
	/// away. Clicks outside the Play state do nothing.
	/// </summary>
	public void OnClickButton()
	{
		if (StageManager.Instance.currentState == StageManager.StageState.Play)
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
			ObjectManager.Instance.AppearFriend(ObjectManager.Instance.playerBaseCamp);
			gameObject.SetActive(false);
		}
	}
}
