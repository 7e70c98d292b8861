/*
 * Holds a level range whose start must be strictly below its end; equal bounds such as 5 and 5
 * throw.
 */
using UnityEngine;

public class LevelRange {

    public int RangeStart { get; private set; }
    public int RangeEnd { get; private set; }

    public LevelRange( int start, int end )
    {
        if (start >= end)
        {
            throw new System.Exception("Invalid Level Range. Start [" + start + "] must be less than the end [" + end + "]");
        }

        RangeStart = start;
        RangeEnd = end;
    }
}
