// Time helpers on UTC: unix time, today's date as yyyymmdd and the seconds left until tomorrow.
using System;

public static class Help
{
	public static int GetUnixTimeNow()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static int GetTodayDateUtc()
	{
		DateTime now = DateTime.UtcNow;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}

	public static int GetTomorrowLeftTimeUtc()
	{
		DateTime now = DateTime.UtcNow;
		return (int)( now.Date.AddDays( 1 ) - now ).TotalSeconds;
	}
}
