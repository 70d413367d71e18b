using UnityEngine;
using System.Collections;

/*
 * This little class is attached to a TextMesh and writes out the amount of time until a future event 
 */

public class LegalTimer : MonoBehaviour 
{
	// pointer to graphical text object
	private TextMesh tm;
    // assigned in the editor, shows animated dots instead of the countdown
    public bool elipses;
	
    // future event day and time
	private System.DateTime EventTime;
	
	// the duration of the count down timer
	System.TimeSpan Duration;

    // Use this for initialization
	void Start()
	{
		// initialize our TextMesh object
		tm = gameObject.GetComponent<TextMesh>();
		
		// set the year, month and day of when the scrolling text should count down to
		EventTime = new System.DateTime(2030, 6, 16);

		// initialize duration
		Duration = new System.TimeSpan(5000,0,0,0);
		
		// With elipses set, FixedUpdate never writes the countdown, and the coroutine owns the
		// text.
		if(elipses == true)
			// animate the dots
			StartCoroutine("Elipses");
	}

    // update the countdown text
	void FixedUpdate()
	{
        if (!elipses)
		{
			// update remaining countdown
			Duration = EventTime.Subtract(System.DateTime.Now);

			// update  entire text string with duration that includes verbiage of years and months
			tm.text = MyToString(Duration);
		}
	}

    // gives the illusion of stuff happening
	IEnumerator Elipses()
	{
		float timeElapsed = 0;
		string dots = ".";

		while (true)
		{
			timeElapsed += Time.deltaTime;
			// A dot is added every half second, cycling through one, two and three dots.
			if(timeElapsed > 0.5f)
			{	
				dots += ".";
				// reset timer
				timeElapsed = 0f;
				// return to single dot
				if(dots == "....")
					dots = ".";
			}
			// update status
			tm.text = "Immigrating"+dots;
				yield return null;
		}
	}

    // output the time remaining until event
	public string MyToString (System.TimeSpan aTime) 
    {
        // first organize values into years, months and days
        int years = -1, months = -1, days = -1;
		// Years, months and days come from calendar arithmetic, not from aTime; aTime supplies
		// only the hours, minutes and seconds.
		TimeSpanToDate(System.DateTime.Now, EventTime, out years, out months, out days);

        // determine hours, minutes... etc
        string hours = aTime.Hours.ToString();
        string minutes = aTime.Minutes.ToString();
        string seconds = aTime.Seconds.ToString();

        // format output
		string ret = years.ToString() + " Years, " + months.ToString() + " Months, " + days.ToString() + " Days, \n" + hours + " Hours, " + minutes + " Minutes, " + seconds + " Seconds";

		return ret;
	}

	// here's the magic, re-arranges the days, months and year notations
	public void TimeSpanToDate(System.DateTime d1, System.DateTime d2, out int years, out int months, out int days)
	{
		// Swaps the dates so d1 is the later one, which means the result is always non-negative.
		if (d1 < d2)
		{
			System.DateTime d3 = d2;
			d2 = d1;
			d1 = d3;
		}

		// Borrows a day when the later time of day is earlier; the hours come from the time span.
		if (d1.TimeOfDay < d2.TimeOfDay)
			d1 = d1.AddDays(-1);

		months = (12 * (d1.Year - d2.Year)) + (d1.Month - d2.Month);

		// Borrows a month when the later day number is smaller; for example, from Jan 30 to Mar 5
		// gives 2 months, then 1 month and 31 - 30 + 5 = 6 days.
		if (d1.Day < d2.Day)
		{
			months--;
			days = System.DateTime.DaysInMonth(d2.Year, d2.Month) - d2.Day + d1.Day;
		}
		else
		{
			days = d1.Day - d2.Day;
		}

		// Splits the total months into whole years and the remaining 0-11 months.
		years = months / 12;
		months = months - (years * 12);
	}
}
