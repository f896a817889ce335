/*
 * Keeps a millisecond clock built from DateTime.Now plus an adjustable offset, timeSyncPrefix, and
 * converts between such values and DateTime. Setting timestamp recomputes the offset so the clock
 * reads the given value at that moment and advances from there.
 */
using UnityEngine;

public class Timef
{
    public static long timeSyncPrefix = -62135629200000L;


    public static System.DateTime ToDateTime(double timestamp)
    {
        // Negative input is treated as 0.
        timestamp = timestamp >= 0 ? timestamp : 0;

        var timeStamp = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        timeStamp = timeStamp.AddSeconds(timestamp);
        return timeStamp;
    }

    public static long ToTimestamp(System.DateTime time)
    {
        return time.Ticks / 10000 + timeSyncPrefix;
    }

    public static System.DateTime time
    {
        get
        {
            // The millisecond clock is divided by 1000 because ToDateTime takes seconds.
            return ToDateTime((System.DateTime.Now.Ticks / 10000 + timeSyncPrefix) / 1000.0);
        }
    }

    public static long timestamp
    {
        get
        {
            return System.DateTime.Now.Ticks / 10000 + timeSyncPrefix;
        }
        set
        {
            timeSyncPrefix = -(System.DateTime.Now.Ticks / 10000) + value;
        }
    }
}
