using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the System.DateTime class the ability to calculate the subsequent occurrence of a specific day.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Sets the timer for when the server should run all stats collection methods.
    /// </summary>
    /// <param name="dt">The dt.</param>
    /// <param name="startOfWeek">The start of week.</param>
    /// <param name="mins">The mins.</param>
    /// <param name="hours">The hours.</param>
    /// <returns>Time that the server should run its stats script.</returns>
    public static DateTime SetTimer(this DateTime dt, DayOfWeek startOfWeek, int mins, int hours)
    {
        // Builds the target time on dt's date; hours must be 0–23 and mins 0–59 or the constructor
        // throws.
        DateTime dtTmp = new DateTime(dt.Year, dt.Month, dt.Day, hours, mins, 0);
        // Days forward to the target weekday, wrapped into 0–6; e.g. from Friday (5) to Monday (1)
        // gives -4 + 7 = 3.
        int diff = (int)startOfWeek - (int)dt.DayOfWeek;

        if (diff < 0)
        {
            diff += 7;
        }

        Debug.Log(dtTmp);
        // When today is the target day, diff is 0 and the result is today, even if that time has
        // already passed.
        return dtTmp.AddDays(diff);
    }

    /// <summary>
    /// Puts the list in a random order (Fisher-Yates, drawing from UnityEngine.Random).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }
}
