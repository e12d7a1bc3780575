/*
 * Counts down to the next battle hour from a server clock. Start finds the hrs, mins and sec text
 * children, downloads the clock text and slices it into hours, minutes and seconds. FixedUpdate
 * then advances those values by elapsed time and writes the hours, minutes and seconds left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class timeloader : MonoBehaviour
{
    public string hours;
    public string mins;
    public string sec;
    public string itemsDataString;

    public float ct;
    public float HOURS;
    public float MINS;
    public float SEC;
    public float hoursleft;
    public float minsleft;
    public float secleft;

    public Time timer;
    public Text texthrs;
    public Text textmns;
    public Text textsec;


    string clock = "/secure_api/gifting/battletimer.php";



    IEnumerator Start ()// When app in play mode
    {
        texthrs = this.gameObject.transform.Find("hrs").GetComponent<Text>();
        textmns = this.gameObject.transform.Find("mins").GetComponent<Text>();
        textsec = this.gameObject.transform.Find("sec").GetComponent<Text>();



        clock = FastLinks.fastLink.HOST + clock;
        WWW itemsData = new WWW(clock);

        yield return itemsData;
        itemsDataString = itemsData.text;
        // The slicing assumes fixed two-digit fields: for 13|45:20, hours is 13, mins 45 and sec
        // 20.
        hours = itemsDataString;
        if (hours.Contains("|"))
        {
            hours = hours.Remove(hours.IndexOf("|"));
        }
        mins = itemsDataString.Substring(3);
        if (mins.Contains(":"))
        {
            mins = mins.Remove(mins.IndexOf(":"));
        }
        sec = itemsDataString.Substring(6);




        HOURS = float.Parse(hours);
        MINS = float.Parse(mins);

    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so ct is the seconds elapsed
        // since the clock was read or last rolled over a minute.
        ct = ct + Time.deltaTime;

        SEC = float.Parse(sec) + ct;

        // The minutes roll over at 60, so the minutes left run from 59 down to 0.
        if (SEC > 60)
        {
            sec = "0";
            ct = 0;
            MINS++;
        }
        if (MINS >= 60)
        {
            MINS = 0;
            HOURS++;
        }
        if (HOURS > 23)
        {
            HOURS = 0;
        }

        // Example: at 14:20:15, hoursleft is 17-14-1 = 2, minsleft is 39 and secleft is 45.
        minsleft = 59 - MINS;
        secleft = 60 - SEC;

        // The battle hours are 2, 5, 17 and 23; at a battle hour the next one is counted to.
        if (HOURS < 2)
        {
            hoursleft = 2 - HOURS - 1;
        }
        if (HOURS >= 2 && HOURS < 5)
        {
            hoursleft = 5 - HOURS - 1;
        }
        if (HOURS >= 5 && HOURS < 17)
        {
            hoursleft = 17 - HOURS - 1;
        }
        if (HOURS >= 17 && HOURS < 23)
        {
            hoursleft = 23 - HOURS - 1;
        }
        if (HOURS >= 23)
        {
            hoursleft = 26 - HOURS - 1;
        }

        // The 00. format pads to two digits and rounds to a whole number.
        texthrs.text = hoursleft.ToString("00.");
        textmns.text = minsleft.ToString("00.");
        textsec.text = secleft.ToString("00.");

    }
}
