/*
 * Formats a count of seconds as a short duration string through the static SecToString; the
 * component's Start and Update do nothing.
 */
using UnityEngine;

public class Numbers : MonoBehaviour {

    public Numbers()
    {

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Splits the input into days, hours, minutes and seconds and shows only the two largest units,
    /// starting from the first nonzero one: 90061 gives "1D 1H", 125 gives "2M 5S", 3600 gives "1H
    /// " with a trailing space, and 0 gives "0S".
    /// </summary>
    public static string SecToString(int sec)
    {
        int totalSec = sec;

        int day = totalSec / 86400;
        if (day > 0)
            totalSec = totalSec - (day * 86400);

        int hour = totalSec / 3600;
        if (hour > 0)
            totalSec = totalSec - (hour * 3600);

        int min = totalSec / 60;
        if (min > 0)
            totalSec = totalSec - (min * 60);

        int second = totalSec;

        if (day > 0)
            return day.ToString() + "D " + (hour != 0 ? hour.ToString() + "H" : string.Empty);
        else if (hour > 0)
            return hour.ToString() + "H " + (min != 0 ? min.ToString() + "M" : string.Empty);
        else if (min > 0)
            return min.ToString() + "M " + (second != 0 ? second.ToString() + "S" : string.Empty);
        else
            return second.ToString() + "S";

    }
}
