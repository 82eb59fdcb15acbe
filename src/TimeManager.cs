/*
 * Gives the current UTC time from the device clock; init does nothing.
 */
using System;

public class TimeManager : Singleton<TimeManager> {

	public void init () {
	
	}

	public DateTime GetSecureDate () {
		return DateTime.UtcNow;
	}
}
