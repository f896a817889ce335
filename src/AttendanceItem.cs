/*
 * Holds the icon and label references for one attendance reward slot.
 */
using UnityEngine;

public class AttendanceItem : MonoBehaviour
{
    public UISprite wealthIcon;
    public UILabel wealthValue;
    public UITexture unitIcon;

    public void Show(JSONObject data)
    {
    }
}
