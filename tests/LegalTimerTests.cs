/*
 * Checks that the LegalTimer countdown text has calendar units after one frame, that
 * TimeSpanToDate gives the same month and day counts whichever date comes first, and that the dots
 * mode cycles its text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LegalTimerTests : SceneTest
{
    static TextMesh Timer(bool elipses)
    {
        GameObject go = new GameObject("Timer");
        TextMesh text = go.AddComponent<TextMesh>();
        go.AddComponent<LegalTimer>().elipses = elipses;
        return text;
    }

    [Fact]
    public void CountdownShowsTheTimeLeftInCalendarUnits()
    {
        TextMesh text = Timer(false);
        Frames(1);
        Assert.Matches(@"^\d+ Years, \d+ Months, \d+ Days, \n\d+ Hours, \d+ Minutes, \d+ Seconds$", text.text);

        int years, months, days;
        LegalTimer timer = text.GetComponent<LegalTimer>();
        // Both date orders give 1 month and 6 days, with 2 years only in the second, and a start
        // at 10:00 loses a day because the last day is not whole.
        timer.TimeSpanToDate(new DateTime(2025, 1, 30), new DateTime(2025, 3, 5), out years, out months, out days);
        Assert.Equal((0, 1, 6), (years, months, days));
        timer.TimeSpanToDate(new DateTime(2027, 3, 5), new DateTime(2025, 1, 30), out years, out months, out days);
        Assert.Equal((2, 1, 6), (years, months, days));
        timer.TimeSpanToDate(new DateTime(2025, 1, 30, 10, 0, 0), new DateTime(2025, 3, 5), out years, out months, out days);
        Assert.Equal((0, 1, 5), (years, months, days));
    }

    [Fact]
    public void ElipsesAddADotEachHalfSecondAndKeepTheText()
    {
        TextMesh text = Timer(true);
        List<string> shown = new List<string>();
        // The list gets a text only when it differs from the one before, so the expected array is
        // the sequence of changes over the seven frames.
        for (int i = 0; i < 7; i++)
        {
            Frames(1, 0.3f);
            if (shown.Count == 0 || shown[shown.Count - 1] != text.text)
                shown.Add(text.text);
        }
        Assert.Equal(new[] { "Immigrating.", "Immigrating..", "Immigrating...", "Immigrating." }, shown);
    }
}
