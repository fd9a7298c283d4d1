/*
 * Builds a seven-day summary of exercise sessions counting back from today, filling parallel
 * arrays where index i means i days ago. Init fills these arrays, and until it has run
 * GetRecommendedSessionsCompleted returns zero. Today's count comes from MCP.userInfo by default,
 * and earlier days come from the passed commitment records. GetRecommendedSessionsCompleted then
 * re-totals the week with each day capped at MCP.insightStatus.ActivitySessionsPerDay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CommitmentWeekDisplay {

    // Stores the amount of sessions completed in a week
    public int sessionsCompletedInWeek;

    // Tells whether or not CommitmentWeekDisplay
    // can be used
    public bool initialized;

    // Stores the amount of sessions completed on each day
    // of the current week
    public int[] sessionsCompletedOnDay;
    /// <summary>
    /// Uppercase abbreviated day names, set per index from dateOfDay using the current culture.
    /// </summary>
    public string[] nameOfDay;
    public DateTime[] dateOfDay;

    public CommitmentWeekDisplay() {
        sessionsCompletedInWeek = 0;
        initialized = false;
        sessionsCompletedOnDay = new int[7];
        nameOfDay = new string[7];
        dateOfDay = new DateTime[7];
    }

    public void Init(ref List<MCP.CommitmentData> data, bool getTodayFromActivityCount = true) {
        sessionsCompletedInWeek = 0;

        for(int i = 0; i < 7; i++) {
            sessionsCompletedOnDay[i] = 0;

            // Get current day
            DateTime day = DateTime.Today.Subtract(new TimeSpan(i, 0, 0, 0));

            // Today's count is the profile value halved by integer division, so "5" gives 2; if
            // userInfo is null it stays 0.
            if(i == 0 && getTodayFromActivityCount) {
                // Get today's count from user info
                if(MCP.userInfo != null) {
                    sessionsCompletedOnDay[i] = int.Parse(MCP.userInfo.memberProfile.todaysExerciseCount) / 2;
                }
            }else {
                // Compare date with data of each day
                foreach(MCP.CommitmentData d in data) {
                    string date = d.date;

                    // Try and read the data
                    date = date.Replace('-', '/');
                    // Dates may use '-' or '/' and must be year, month, day in that order; an
                    // unparsable entry is logged and skipped.
                    string[] split = date.Split(new char[] { '/' },StringSplitOptions.RemoveEmptyEntries );
                    try {
                        // Format day: yyyy-mm-dd
                        int year = int.Parse(split[0]);
                        int month = int.Parse(split[1]);
                        int d_day = int.Parse(split[2]);
                        if(year == day.Year && month == day.Month && d_day == day.Day) {
                            Debug.Log("Commitment data exists for day: " + day.ToString());
                            sessionsCompletedOnDay[i] = int.Parse(d.act2Count);
                            // Only the first record matching the day is used.
                            break;
                        }
                    } catch(Exception e) {
                        Debug.Log(e.ToString());
                    }
                }
            }

            dateOfDay[i] = day;
            nameOfDay[i] = dateOfDay[i].ToString("ddd").ToUpper();
            sessionsCompletedInWeek += sessionsCompletedOnDay[i];
        }

        Debug.Log("CommitmentWeekDisplay:");
        for(int i = 0; i < 7; i++) {
            Debug.Log(nameOfDay[i] + " " + dateOfDay[i].ToString("dd-MM-yyyy") + " Sessions: " + sessionsCompletedOnDay[i]);
        }

        initialized = true;
    }

    public int GetRecommendedSessionsCompleted() {
        int recommended = 0;
        if(!initialized) return recommended;

        for(int i = 0; i < 7; i++) {
            // With 3 sessions allowed per day, a day of 5 adds 3 and a day of 2 adds 2.
            if(sessionsCompletedOnDay[i] > MCP.insightStatus.ActivitySessionsPerDay) {
                recommended += MCP.insightStatus.ActivitySessionsPerDay;
            } else {
                recommended += sessionsCompletedOnDay[i];
            }
        }

        return recommended;
    }

}
