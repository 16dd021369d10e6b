using System.Globalization;

namespace Syderex.CodeExtensions
{
	/// <summary>
	/// Number parsing for table and server strings: invariant culture, and an empty, "-" or
	/// otherwise unreadable value reads as 0.
	/// </summary>
	public static class StringExtensions
	{
		public static int ToInt(this string value)
		{
			int result;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				return result;
			}
			// "12.0" and the like are cut to their whole part.
			double real;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) {
				return (int)real;
			}
			return 0;
		}

		public static long ToInt64(this string value)
		{
			long result;
			if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				return result;
			}
			return 0;
		}

		public static float ToSingle(this string value)
		{
			float result;
			if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
				return result;
			}
			return 0f;
		}

		public static double ToDouble(this string value)
		{
			double result;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
				return result;
			}
			return 0.0;
		}
	}
}
