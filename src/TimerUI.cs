/*
 * Shows a time value in seconds across optional hour, minute, second and hundredths labels, and
 * can animate it from one value to another. ChangeTimer records the start and target values and
 * starts playback. Update then interpolates linearly over m_changeAnimationTime, scaled by
 * PrefixPlaySpeed, and finishes by snapping to the target and stopping. setTimerUI(float) jumps
 * straight to a value, and ResetText returns to zero. Stop pauses the interpolation without losing
 * progress, and Play resumes it only while a change is pending.
 */
using UnityEngine;

public class TimerUI : MonoBehaviour
{
    public UILabel hourLabel;
    public UILabel minuteLabel;
    public UILabel secondLabel;
    public UILabel msLabel;

    private float prevValue;
    private float currentValue;
    private float nextValue;
    public float CurrentValue { get { return currentValue; } }
    public float NextValue { get { return nextValue; } }

    private bool m_isChangeValue;
    public bool IsChangeValue { get { return m_isChangeValue; } }
    private float m_changeAnimationTime = 0.7f;
    private float m_changeAnimationTimer = 0;
    public float GameFinissIncreaseNumberAnimationTime { get { return m_changeAnimationTime; } set { m_changeAnimationTime = value; } }

    private float m_prefixPlaySpeed = 1f;
    public float PrefixPlaySpeed { set { m_prefixPlaySpeed = value; } }

    private bool m_isPlaying = false;
    public bool IsPlaying { get { return m_isPlaying; } }

    public void Update()
    {
        if (m_isPlaying)
        {
            if (m_isChangeValue)
            {
                // The first frame after a change only starts the timer, so the display begins to
                // move on the following frame.
                if (m_changeAnimationTimer == 0f)
                {
                    m_changeAnimationTimer += Time.deltaTime * m_prefixPlaySpeed;
                }
                else if (m_changeAnimationTimer < m_changeAnimationTime)
                {
                    m_changeAnimationTimer += Time.deltaTime * m_prefixPlaySpeed;
                    // Example: going from 10 to 20 over 0.7, with the timer at 0.35, gives percent
                    // 0.5 and a value of 15.
                    float percent = m_changeAnimationTimer / m_changeAnimationTime;

                    if (percent > 1)
                    {
                        percent = 1;
                    }

                    currentValue = prevValue + ((nextValue - prevValue) * percent);
                    setTimerUI();
                }
                else
                {
                    // Once the timer reaches the duration, the exact target is shown so no
                    // interpolation rounding is left behind.
                    currentValue = nextValue;
                    setTimerUI();
                    m_isChangeValue = false;
                    m_isPlaying = false;
                }
            }
        }
    }

    public void Play()
    {
        if (m_isChangeValue)
        {
            m_isPlaying = true;
            // Reactivates the object in case it was hidden while the change was pending.
            gameObject.SetActive(true);
        }
    }

    public void Stop()
    {
        m_isPlaying = false;
    }
    
    public void setTimerUI(float timer)
    {
        nextValue = timer;
        prevValue = currentValue;

        currentValue = nextValue;

        setTimerUI();
    }

    public void ChangeTimer(float value)
    {

        // No new animation starts when the value is already shown or is already the target, but
        // the labels are still refreshed.
        if ((!m_isChangeValue && currentValue == value) ||
            (m_isChangeValue && nextValue == value))
        {
            setTimerUI();
            return;
        }


        nextValue = value;
        prevValue = currentValue;
        m_isChangeValue = true;
        m_changeAnimationTimer = 0f;
        // Playback starts here directly, so calling Play afterwards is not needed.
        m_isPlaying = true;

        
    }

    public void ChangeTimer(float value, float time)
    {
        if ((!m_isChangeValue && currentValue == value) ||
            (m_isChangeValue && nextValue == value))
        {
            setTimerUI();
            return;
        }

        nextValue = value;
        prevValue = currentValue;
        m_isChangeValue = true;
        m_changeAnimationTimer = 0f;
        // This overload also stores the duration, so later changes keep using it.
        m_changeAnimationTime = time;
        m_isPlaying = true;
    }
    public void SetAnimationTime(float time)
    {
        m_changeAnimationTime = time;
    }
    public void ResetText()
    {
        prevValue = 0f;
        currentValue = 0f;
        setTimerUI();
        m_isChangeValue = false;
    }

    public void setTimerUI()
    {
        // Whole seconds drive the three coarse labels, and the fraction feeds the hundredths.
        int totalSeconds = Mathf.FloorToInt(currentValue);

        int hours = 0, minutes = 0, seconds = 0, hundredths = 0;

        if (hourLabel != null)
        {
            hours = Mathf.FloorToInt((totalSeconds / 60) / 60);
            hourLabel.text = string.Format(@"{0:d2}", hours);
        }

        if (minuteLabel != null)
        {
            // Hours and minutes are subtracted only when their labels exist, so with no hour label
            // the minutes can exceed 59. Example: 65.5 with all labels gives 00, 01, 05 and 50.
            minutes = Mathf.FloorToInt((totalSeconds - hours * 60 * 60) / 60);
            minuteLabel.text = string.Format(@"{0:d2}", minutes);
        }

        if (secondLabel != null)
        {
            seconds = Mathf.FloorToInt(totalSeconds - hours * 60 * 60 - minutes * 60);
            secondLabel.text = string.Format(@"{0:d2}", seconds);
        }

        if (msLabel != null)
        {
            // Hundredths come from the unrounded value: 65.5 gives 6550 % 100 = 50.
            hundredths = Mathf.FloorToInt(currentValue * 100) % 100;
            msLabel.text = string.Format(@"{0:d2}", hundredths);
        }
    }
}
