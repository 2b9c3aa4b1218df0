/*
 * Draws a profiler table in the immediate-mode GUI from ProfilerTFP's entries, with a Reset button
 * and a "reset every 3s" toggle that restart the local _SinceResetSW stopwatch. Each draw fetches
 * the entry list and sorts it by total microseconds, largest first. It then prints one row per
 * entry: its share of ProfilerTFP.ElapsedMicrosecondsSinceReset, average, last and max times in
 * milliseconds, and invocation count. Every label is drawn through DisplayLabel to give it a
 * shadow.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class ProfilerDisplay {
    private static bool _AutoReset = false;
    private static MicroStopwatch _SinceResetSW = new MicroStopwatch();

    /// <summary>
    /// Calls to this method are compiled out unless PROFILE is defined, and because it uses GUI it
    /// must be called from an OnGUI pass.
    /// </summary>
    [System.Diagnostics.Conditional("PROFILE")]
    public static void DebugOnGUI() {

        if (GUI.Button(new Rect(550, 2, 60, 22), "Reset")) { _SinceResetSW.ResetAndRestart(); }
        _AutoReset = GUI.Toggle(new Rect(630, 2, 200, 22), _AutoReset, " Reset every 3s");
        // The auto-reset is checked only while the GUI is drawn, so the restart happens on the
        // first draw after 3000 ms have passed.
        if (_AutoReset) { if (_SinceResetSW.ElapsedMilliseconds > 3000) { _SinceResetSW.ResetAndRestart(); } }

        DisplayLabel(new Rect(550, 30, 230, 30), "Name");
        DisplayLabel(new Rect(780, 30, 100, 30), "Perc");
        DisplayLabel(new Rect(880, 30, 80, 30), "Average");
        DisplayLabel(new Rect(960, 30, 60, 30), "Last");
        DisplayLabel(new Rect(1020, 30, 60, 30), "Max");
        DisplayLabel(new Rect(1080, 30, 80, 30), "Count");

        List<ProfilerTFP.ProfilerEntry> allProfiles = ProfilerTFP.GetProfilesReset();
        List<ProfilerTFP.ProfilerEntry> sortedList = allProfiles.OrderByDescending(x => x.MicroSec_Total).ToList();
        long totalMicroSec = ProfilerTFP.ElapsedMicrosecondsSinceReset;

        float ypos = 60;
        for (int i = 0; i < sortedList.Count; i++) {
            ProfilerTFP.ProfilerEntry entry = sortedList[i];
            // The division is done in float, so 500 µs out of 2000 µs gives 25.00%, and a zero
            // total gives Infinity or NaN rather than an exception.
            float perc = (float)entry.MicroSec_Total * 100.0f / (float)totalMicroSec;

            DisplayLabel(new Rect(550, ypos, 230, 30), entry.Name);
            DisplayLabel(new Rect(780, ypos, 100, 30), string.Format("{0:F2}%", perc));
            // Dividing microseconds by 1000 shows milliseconds, for example 2500 µs shows as
            // "2.50".
            DisplayLabel(new Rect(880, ypos, 80, 30), string.Format("{0:0.00}", (float)entry.MicroSec_Avg/1000.0f));
            DisplayLabel(new Rect(960, ypos, 60, 30), string.Format("{0:0.0}", (float)entry.MicroSec_Last/1000.0f));
            DisplayLabel(new Rect(1020, ypos, 60, 30), string.Format("{0:0.0}", (float)entry.MicroSec_Max/1000.0f));
            DisplayLabel(new Rect(1080, ypos, 80, 30), string.Format("{0}", entry.InvocationCount));
            // Rows are 20 px apart even though each label rect is 30 px high.
            ypos += 20;
        }
    }

    /// <summary>
    /// Draws the text in black shifted by one pixel, then in white on top, which gives a drop
    /// shadow. It leaves GUI.color set to white.
    /// </summary>
    private static void DisplayLabel(Rect rect, string text) {
        {
            Rect newRect = new Rect(rect);
            newRect.x += 1; newRect.y += 1;
            GUI.color = Color.black;
            GUI.Label(newRect, text);
        }

        GUI.color = Color.white;
        GUI.Label(rect, text);
    }

}
