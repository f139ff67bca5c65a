using System;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
	public static class Extensions
	{
		/// <summary>
		/// Returns the existing component of type T when present, so repeated calls never add a
		/// second one.
		/// </summary>
		public static T AddComponentOnce<T>(this GameObject self) where T : Component
		{
			var component = self.GetComponent<T>();

			if (component == null)
			{
				component = self.AddComponent<T>();
			}

			return component;
		}

		/// <summary>
		/// Reads a date saved with the invariant culture; a string that does not parse gives
		/// DateTime.MinValue.
		/// </summary>
		public static DateTime TryParseDate(this string self)
		{
			DateTime.TryParse(self, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
			return result;
		}
	}
}
