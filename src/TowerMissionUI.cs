/*
 * Shows captured towers over the maximum as count/max, with the count in a colour tag.
 * SetMaxTowerCount must run first, or the maximum shows 0.
 */
using UnityEngine;

public class TowerMissionUI : MonoBehaviour
{
    public UILabel descLabel;

    int m_maxTowerCount;

    public int maxTowerCount { get { return m_maxTowerCount; } }

    public void SetMaxTowerCount(int count)
    {
        m_maxTowerCount = count;
    }
    
    public void SetTowerCaptureCount(int count)
    {
        descLabel.text = string.Format(@"[05d3ae]{0}[-]/{1}", count, maxTowerCount);
    }

    
}
