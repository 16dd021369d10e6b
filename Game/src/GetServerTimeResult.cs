using System;
using System.Globalization;

/// <summary>
/// Reply of ajax_GetServerTime.aspx (JSON).
/// </summary>
[Serializable]
public class GetServerTimeResult
{
	public string server_time;	// the server's local time, "yyyy-MM-dd HH:mm:ss"

	public DateTime server_datetime
	{
		get { return DateTime.ParseExact(server_time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
	}
}
