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
	}
}
