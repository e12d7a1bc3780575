/*
 * Turns a remaining duration into display text, reading the input as seconds because the divisors
 * are 60, 3600 and 86400. Each method clamps negative input to zero. It then splits the value into
 * days, hours, minutes and seconds using floor and remainder, and builds a string from those
 * parts. The class keeps no state, so its methods can be called in any order.
 */
using UnityEngine;

public class TimeHelper {

    public string GetTimeLeft (float mSec)
    {
	
		string splitter = string.Empty;

		if(mSec <= 0f){
			mSec = 0;
		}
		
		float maxMin = 60f;
		float maxHour = 60f*60f;
		float maxDay = 24f*60f*60f;

		float days = Mathf.Floor(mSec/maxDay);
		float hourRaw = (mSec%maxDay);
		
		float hour = Mathf.Floor(hourRaw/maxHour);
		float minRaw = (hourRaw%maxHour);

		float minute = Mathf.Floor(minRaw/maxMin);
		float secRaw = (minRaw%maxMin);

		// Ceil rounds a partial second up, so 1.4 leftover seconds becomes 2.
		float sec = Mathf.Ceil(secRaw);

		string dayIndicator = "d";
		string hourIndicator = "h";
		string minIndicator = "m";
		string secIndicator =  "s";

		if(days <= 0f){
			dayIndicator = string.Empty; 
			
		} 
		else {
			dayIndicator = (string.Empty+days +"d" + splitter);
		}
		
		if(hour <= 0f){
			hourIndicator = string.Empty;
			
		} 
		else {
			hourIndicator = (string.Empty+hour + "h"+ splitter);
		}
		
		if(minute <= 0f){
			minIndicator = string.Empty;
			
		} 
		else {
			minIndicator = (string.Empty + minute + "m" + splitter);
		}

		// Zero-valued units are left out but seconds always appear: 90061.4 gives 1d1h1m2s, and 0
		// gives 0s.
		string timeLeft = dayIndicator + hourIndicator + minIndicator + sec +"s";

        return timeLeft;
    }


	public string GetTimeLeftNumber (float mSec)
	{
		
		if(mSec <= 0f){
			mSec = 0;
		}

		string splitter = ":";
		
		float maxMin = 60f;
		float maxHour = 60f*60f;
		float maxDay = 24f*60f*60f;

		float days = Mathf.Floor(mSec/maxDay);
		// Hours come from the remainder after whole days, so days never reach this output; 90000
		// gives 01:00:00.
		float hourRaw = (mSec%maxDay);
		
		float hour = Mathf.Floor(hourRaw/maxHour);
		float minRaw = (hourRaw%maxHour);
		
		float minute = Mathf.Floor(minRaw/maxMin);
		float secRaw = (minRaw%maxMin);
		
		float sec = Mathf.Ceil(secRaw);

		string hourIndicator = "00";
		string minIndicator = "00";
		string secIndicator =  "00";

		if(hour > 0f){
			hourIndicator = (string.Empty+hour);
			if(hourIndicator.Length<=1){
				hourIndicator = "0" +hour; 
			}
		} 

		if(minute > 0f){
			minIndicator = (string.Empty+minute);
			if(minIndicator.Length<=1){
				minIndicator = "0" +minute; 
			}
		} 
		

		if(sec > 0f){
			secIndicator = (string.Empty + sec);
			if(secIndicator.Length<=1){
				secIndicator = "0" +sec; 
			}
		} 

		// Single-digit fields get a leading zero: 3725 gives 01:02:05, and 0 gives 00:00:00.
		string timeLeft = hourIndicator +splitter+ minIndicator + splitter + secIndicator;
		
		return timeLeft;
	}
	

	public string GetTimeLeftNumberShort (float mSec)
	{
		
		if(mSec <= 0f){
			mSec = 0;
		}
		
		string splitter = ":";
		
		float maxMin = 60f;
		float maxHour = 60f*60f;
		float maxDay = 24f*60f*60f;
		
		float days = Mathf.Floor(mSec/maxDay);
		float hourRaw = (mSec%maxDay);
		
		float hour = Mathf.Floor(hourRaw/maxHour);
		float minRaw = (hourRaw%maxHour);
		
		float minute = Mathf.Floor(minRaw/maxMin);
		float secRaw = (minRaw%maxMin);
		
		float sec = Mathf.Ceil(secRaw);
		
		string hourIndicator = "00";
		string minIndicator = "00";
		string secIndicator =  "00";
		
		if(hour > 0f){
			hourIndicator = (string.Empty+hour);
			if(hourIndicator.Length<=1){
				hourIndicator = "0" +hour + splitter; 
			} else{
				hourIndicator = (string.Empty+hour) +splitter; 
			}
		} else {
			// The hour field and its colon are dropped when hours are zero, so 65 gives 01:05.
			hourIndicator =(string.Empty); 
		}
		
		// minute is never negative, so this branch always runs and minutes always print with a
		// trailing colon.
		if(minute >= 0f){
			minIndicator = (string.Empty+minute);
			if(minIndicator.Length<=1){
				minIndicator = "0" +minute + splitter; 
			} else{
				minIndicator = (string.Empty+minute) +splitter; 
			}
		} 

		if(sec > 0f){
			secIndicator = (string.Empty + sec);
			if(secIndicator.Length<=1){
				secIndicator = "0" +sec; 
			}
		} 
		
		// Once an hour is present, 3725 gives 01:02:05, the same as GetTimeLeftNumber.
		string timeLeft = hourIndicator + minIndicator + secIndicator;
		
		return timeLeft;
	}
	

    void GetSecs()
    {

    }

}
