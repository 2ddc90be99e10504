namespace Belletra
{
	/// <summary>
	/// Shared helpers: the readers of the packed data files, which hold little-endian values, and
	/// the time helpers.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Reads the Int32 at index and moves index past it; throws ArgumentException when fewer
		/// than four bytes are left.
		/// </summary>
		public static int GetValueInt32(byte[] bytes, ref int index)
		{
			int value = System.BitConverter.ToInt32(bytes, index);
			index += 4;
			return value;
		}

		public static short GetValueInt16(byte[] bytes, ref int index)
		{
			short value = System.BitConverter.ToInt16(bytes, index);
			index += 2;
			return value;
		}

		public static byte GetValueByte(byte[] bytes, ref int index)
		{
			byte value = bytes[index];
			index += 1;
			return value;
		}

		/// <summary>
		/// The time now, local, as DCTime reckons it.
		/// </summary>
		public static System.DateTime GetCurrentTime()
		{
			return DCTime.GetCurrentTime();
		}

		/// <summary>
		/// The time now in seconds since 1970 (UTC), as the server gives its times.
		/// </summary>
		public static long GetCurrentUnixTime()
		{
			return System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// A time in seconds since 1970 (UTC), as a local time.
		/// </summary>
		public static System.DateTime GetLocalDateTime(long unixTime)
		{
			return System.DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
		}

		/// <summary>
		/// Whether the local date of now differs from that of before (both in seconds since 1970).
		/// </summary>
		public static bool IsAcrossDay(long before, long now)
		{
			return GetLocalDateTime(before).Date != GetLocalDateTime(now).Date;
		}

		/// <summary>
		/// Whether the local day has changed since the last time this answered true for the key (or
		/// true when it never has); a true answer records now under the key in the player's prefs.
		/// </summary>
		public static bool IsAcrossDay(string key)
		{
			long now = GetCurrentUnixTime();
			string before = UnityEngine.PlayerPrefs.GetString(key, string.Empty);
			if (before != string.Empty && !IsAcrossDay(long.Parse(before), now))
			{
				return false;
			}
			UnityEngine.PlayerPrefs.SetString(key, now.ToString());
			UnityEngine.PlayerPrefs.Save();
			return true;
		}

		/// <summary>
		/// Whether now falls in another local hour than before (both in seconds since 1970).
		/// </summary>
		public static bool IsAcrossHour(long before, long now)
		{
			System.DateTime beforeTime = GetLocalDateTime(before);
			System.DateTime nowTime = GetLocalDateTime(now);
			return beforeTime.Date != nowTime.Date || beforeTime.Hour != nowTime.Hour;
		}

		/// <summary>
		/// Whether time lies from start up to, not including, end (all in seconds since 1970).
		/// </summary>
		public static bool IsWithinPeriod(long time, long start, long end)
		{
			return start <= time && time < end;
		}

		/// <summary>
		/// Whether the server's time now, the time here shifted by the difference from the server,
		/// lies in the period.
		/// </summary>
		public static bool IsServerTimeWithinPeriod(long start, long end)
		{
			return IsWithinPeriod(GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference, start, end);
		}

		/// <summary>
		/// A draw that wins percent times in a hundred.
		/// </summary>
		public static bool Lootery(int percent)
		{
			return UnityEngine.Random.Range(0, 100) < percent;
		}
	}
}
