/*
 * Shows a countdown as minutes and seconds and redraws only when the second changes. At ten
 * seconds or less, minutes are fixed at 0 and the text is wrapped in a colour tag.
 */
using UnityEngine;

public class TimeMission : MonoBehaviour
{
    public UILabel descLabel;
    

    /// <summary>
    /// Starts at -1 so the first call always draws.
    /// </summary>
    private float m_prevSecond = -1;

    public void SetTimeCount(int second)
    {
        if (m_prevSecond != second)
        {
            if (second <= 10)
            {
                descLabel.text = string.Format(@"[f2040e]{0}:{1:00}[-]", 0, second);
            }
            else
            {
                // For 75 this gives 1:15.
                descLabel.text = string.Format(@"{0}:{1:00}", Mathf.FloorToInt(second / 60f), (int)(second % 60f));
            }
            m_prevSecond = second;
        }
    }
}
