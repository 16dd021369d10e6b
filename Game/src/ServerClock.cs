using System;

/// <summary>
/// The clock for time checks that should not trust the device. Stand-in: nothing in the game
/// feeds it the server time (ajax_GetServerTime only serves the friend screen), so it runs on the
/// local clock and is always synced.
/// </summary>
public class ServerClock {

	private static ServerClock s_Instance;

	public static ServerClock GetInstance() {
		if (s_Instance == null) {
			s_Instance = new ServerClock();
		}
		return s_Instance;
	}

	public bool IsSynced {
		get { return true; }
	}

	public DateTime Now {
		get { return DateTime.Now; }
	}
}
