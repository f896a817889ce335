using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling list of inbox messages; each Message is used directly as a list entry.
/// </summary>
public class MessageGrid : ListGridBase
{
	private List<ListDataBase> messages;

	public void UpdateList(List<Message> messageDatas, int index, bool refresh) {
		if (messages == null) {
			messages = new List<ListDataBase> ();
		}

		if (!refresh) {
			messages.Clear ();
			if (messageDatas != null) {
				for (int i = 0; i < messageDatas.Count; i++) {
					messages.Add (messageDatas [i]);
				}
			}

			setData (messages, index);
		} else {
			Refresh (index);
		}
	}

	/// <summary>
	/// -1 keeps the current scroll position and only reloads the rows.
	/// </summary>
	public void Refresh(int index= -1) {
		if (index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}

		setAllItemImgLoad ();
	}
}
