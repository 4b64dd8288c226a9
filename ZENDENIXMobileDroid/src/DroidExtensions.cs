/*
 * Small helpers for native handles, file extensions, HTTP status checks and degree–radian
 * conversion.
 */
using System;
using System.Net.Http;

namespace ZENDENIX.Mobile.Droid
{
	public static class DroidExtensions
	{
		public static bool IsValid(this IntPtr handle)
		{
			return handle != IntPtr.Zero;
		}

		/// <summary>
		/// The lower-case extension without its dot, or "" when there is none.
		/// </summary>
		public static string Extension(this Java.IO.File file)
		{
			// For example, "Photo.JPG" gives "jpg"; all leading dots are trimmed.
			return System.IO.Path.GetExtension(file.Name).TrimStart('.').ToLowerInvariant();
		}

		public static void EnsureNoServerError(this HttpResponseMessage response, string url)
		{
			// Any status outside 200–299 throws, with a message such as "404 Not Found from"
			// followed by the url, and the status code attached.
			if (!response.IsSuccessStatusCode)
				throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase} from {url}", null, response.StatusCode);
		}

		public static double DegreesToRadians(this double degrees)
		{
			// 180 degrees gives π.
			return degrees * Math.PI / 180d;
		}

		public static decimal DegreesToRadians(this decimal degrees)
		{
			return degrees * (decimal)Math.PI / 180m;
		}

		public static double DegreesToRadians(this int degrees)
		{
			return degrees * Math.PI / 180d;
		}

		public static decimal RadiansToDegrees(this decimal radians)
		{
			return radians * 180m / (decimal)Math.PI;
		}
	}
}
