/*
 * Fills one row of a friend list from the FriendData bound to it and turns the row's buttons into
 * server requests. setLoad writes the name, level, a last-seen text, the button states, the face
 * photo and an alternating background. Update then runs each frame to count down the send-button
 * cooldown and re-enable the button when it reaches zero. The button handlers either post UI
 * messages or call User friend requests, and on a successful reply they refresh the whole lobby
 * instead of patching the row.
 */
using UnityEngine;
using System;
using System.Text;

public class FriendObject : ListObjectBase
{
    public UITexture	photo;
    public UILabel		name;
    public UILabel		connectTimeLabel;
    public UILabel		lv;
    public UIButton		viewButton;			// 정보보기 버튼
    public UIButton		sendButton;			// 보내기 버튼
    public UISprite		sendTextImg;		// 보내기 버튼 섞일때 안보낼 이미지 
    public UILabel		remainTimeLabel;	// 보내기 버튼 섞일때 나타나는 남은 시간
    public UIButton		plusButton;			// 추가 버튼
    public UISprite     bg;

    /// <summary>
    /// Caches which frame sprite is shown so setLoad only reassigns it when the row's parity
    /// changes; starting true means an even-indexed row keeps the prefab's sprite on first load.
    /// </summary>
    private bool isBlackBG = true;

    /// <summary>
    /// Casts the base list data to FriendData; binding any other data type to this row makes the
    /// cast throw an InvalidCastException.
    /// </summary>
    private FriendData friendData { get { return (FriendData)data; } }
    public override void setLoad()
    {
        // Rows without a friend record keep whatever they last showed.
        if (null == friendData.friendItem)
            return;

        Util.ClampContentForNGUILabel(name, friendData.friendItem.fullname,  "..."); 
        if (null != lv)
            lv.text = string.Format("{0}", friendData.friendItem.level);
        if (null != connectTimeLabel)
        {
            // Elapsed time since the friend's lastUpdated, measured against Timef.time.
            TimeSpan span = Timef.time - friendData.friendItem.lastUpdated;
            // More than seven whole days counts as sleeping, so exactly 7 days plus some hours
            // still shows a time.
            if(span.Days > 7)
            {
                connectTimeLabel.text = LangPack.Get("SleepUserText");
            }
            else
            {
                StringBuilder str = new StringBuilder();
                str.Append(LangPack.Get("LastUpdateTime"));
                // NGUI colour tag opened here and closed by [-] below, so only the time part is
                // coloured.
                str.Append("[00fd11]");

                // Only the two largest units are shown, e.g. 1 day 5 h 30 min gives days and
                // hours, and 0 h 12 min 40 s gives minutes and seconds.
                if (span.Days > 0)
                    str.Append(string.Format(LangPack.Get("connecTimeText1"), span.Days, span.Hours));
                else if(span.Hours > 0)
                    str.Append(string.Format(LangPack.Get("connecTimeText2"), span.Hours, span.Minutes));
                else if(span.Minutes > 0)
                    str.Append(string.Format(LangPack.Get("connecTimeText3"), span.Minutes, span.Seconds));
                else
                    str.Append(string.Format(LangPack.Get("connecTimeText4"), span.Seconds));

                str.Append("[-]");

                connectTimeLabel.text = str.ToString();
            }

           
        }


        if (null != sendButton)
        {
            // The send button is usable only once the friend-point cooldown has run out; Update
            // keeps it in step afterwards.
            EnableSendButton(friendData.friendItem.RemainFriendPointTime() <= 0);
        }

        if (null != plusButton)
        {
            // A friend who has already been requested can't be requested again.
            plusButton.isEnabled = !(friendData.friendItem.requested);
        }

		ImageLoader.DisplayImage(photo, friendData.friendItem.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);

        if( bg != null )
        {
            // Even indexes get the black frame and odd ones the blue frame, giving striped rows.
            var isBlackIndex = ( index % 2 == 0 );
            if( isBlackBG != isBlackIndex )
            {
                bg.spriteName  = isBlackIndex ? "efc_frame_black" : "efc_frame_blue";
                isBlackBG = isBlackIndex;
            }
        }
    }

    /// <summary>
    /// Switches between the clickable state, which shows the send image, and the countdown state,
    /// which shows the remaining-time label instead; both sub-objects must be assigned whenever
    /// sendButton is.
    /// </summary>
    public void EnableSendButton(bool enable)
    {
        if (null != sendButton)
        {
            sendButton.isEnabled = enable; 
            remainTimeLabel.gameObject.SetActive(!enable);
            sendTextImg.gameObject.SetActive(enable);
        }
    }

    public void Update()
    {
        // friendItem is tested through an implicit bool conversion, so a missing record just skips
        // the frame.
        if (friendData.friendItem && null != sendButton)
        {
            // While disabled the label shows the countdown and the button is re-enabled once time
            // is up; while enabled, a new cooldown (e.g. after sending) disables it again.
            if (sendButton.isEnabled == false )
            {
                if (friendData.friendItem.RemainFriendPointTime() <= 0)
                {
                    EnableSendButton(true);
                }
                else
                {
                    // RemainFriendPointTime is in milliseconds and is read again for each part;
                    // e.g. 3,723,000 ms gives 1 h, 2 min, 3 s and the label 01 : 02 : 03.
                    int   remainHourTime    = (int)(friendData.friendItem.RemainFriendPointTime() / 1000 / 60 / 60);
                    int   remainMinTime     = (int)((friendData.friendItem.RemainFriendPointTime() - remainHourTime * 60L * 60L * 1000L) / 1000 / 60);
                    int   remainSecTime     = (int)((friendData.friendItem.RemainFriendPointTime() - remainHourTime * 60L * 60L * 1000L - remainMinTime * 60L * 1000L) / 1000);
                    remainTimeLabel.text = string.Format("{0:d2} : {1:d2} : {2:d2}", remainHourTime, remainMinTime, remainSecTime);
                }
            }
            else
            {
                if (friendData.friendItem.RemainFriendPointTime() > 0)
                {
                    EnableSendButton(false);
                }
            }
        }
    }

    

    /// <summary>
    /// The row only passes its friend record; whichever listener takes the SendFriendShip message
    /// does the sending.
    /// </summary>
    public void OnClickSendFriendShipBtn()
    {
        if (friendData != null)
            UIMessageManager.SendUIMessage(UIMessageID.SendFriendShip, friendData.friendItem);
    }

    public void OnClickInfoBtn()
    {
        if (friendData != null)
            UIMessageManager.SendUIMessage(UIMessageID.ShowFriendInfoPopup, friendData.friendItem);
    }

    public void OnClickDeleteBtn()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        if (friendData != null)
        {
            // The delete request is sent only after the player confirms in the yes/no popup; no
            // callback is given for the other answer.
            EarthKeeperPopupUI.ShowYesNoPopup(LangPack.Get("FriendDelete"), () =>
                {
                    User.DeleteFriend(friendData.friendItem, (_httpStatus, _result) =>
                    {
                        // Only an OK HTTP status with success true refreshes the lobby; any other
                        // reply leaves the list unchanged and shows no message.
                        if (_httpStatus == HttpManager.HttpStatus.Ok)
                        {
							bool _success = _result.GetBoolean("success");
							int _status = _result.GetInt("status");
                            if (_success == true)
                                LobbyUIManager.Instance.Refresh();
                        }
                    });
                }, null, LobbyUIManager.Instance.uiCamera.transform);
        }
    }

    public void OnClickAcceptBtn()
    {
        // 50 is the friend cap; at or above it only the warning popup is shown, with no sound and
        // no request.
        if (User.myInfo.friends.Count < 50)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
            if (friendData != null)
            {
                User.AcceptFriendRequest(friendData.friendItem, true, (_httpStatus, _result) =>
                {
                    if (_httpStatus == HttpManager.HttpStatus.Ok)
                    {
						bool _success = _result.GetBoolean("success");
						int _status = _result.GetInt("status");
                        if (_success == true)
                            LobbyUIManager.Instance.Refresh();
                    }
                });
            }
        }
        else
        {
            InfoPopup.ShowWarningPopup(LangPack.Get("ErrorMessage413"), true);
        }
    }

    public void OnClickRejectBtn()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        if (friendData != null)
        {
            // Rejecting uses the same call as accepting, with the flag set to false.
            User.AcceptFriendRequest(friendData.friendItem, false, (_httpStatus, _result) =>
            {
                if (_httpStatus == HttpManager.HttpStatus.Ok)
                {
					bool _success = _result.GetBoolean("success");
					int _status = _result.GetInt("status");
                    if (_success == true)
                        LobbyUIManager.Instance.Refresh();
                }
            });        
        }
    }

    public void OnClickPlusBtn()
    {
        if (User.myInfo.friends.Count < 50)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
            if (friendData != null)
            {
                User.RequestFriend(friendData.friendItem, (_httpStatus, _result) =>
                {
                    if (_httpStatus == HttpManager.HttpStatus.Ok)
                    {
						bool _success = _result.GetBoolean("success");
						int _status = _result.GetInt("status");
                        if (_success)
                        {
                            if (plusButton != null)
                            {
                                // Re-reads requested after the reply, so the button turns off if
                                // the request marked the friend as requested, before the lobby
                                // refresh runs.
                                plusButton.isEnabled = !(friendData.friendItem.requested);
                            }
                            LobbyUIManager.Instance.Refresh();

                        }
                    }
                });
            }
        }
        else
        {
            InfoPopup.ShowWarningPopup(LangPack.Get("ErrorMessage413"), true);
        }
    }


    public void OnClickFBPlusBtn()
    {
        if (User.myInfo.friends.Count < 50)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
            if (friendData != null)
            {
                // Same flow and same 50-friend cap as OnClickPlusBtn, but the request goes through
                // User.AddFriend.
                User.AddFriend(friendData.friendItem, (_httpStatus, _result) =>
                {
                    if (_httpStatus == HttpManager.HttpStatus.Ok)
                    {
						bool _success = _result.GetBoolean("success");
						int _status = _result.GetInt("status");
                        if (_success)
                        {
                            if (plusButton != null)
                            {
                                plusButton.isEnabled = !(friendData.friendItem.requested);
                            }
                            LobbyUIManager.Instance.Refresh();

                        }
                    }
                });
            }
        }
        else
        {
            InfoPopup.ShowWarningPopup(LangPack.Get("ErrorMessage413"), true);
        }
    }
}
