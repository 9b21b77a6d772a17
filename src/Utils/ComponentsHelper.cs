/*
 * Returns the nearest ancestor's component of type T, or null at the root; the search starts at
 * the parent, so the object itself is skipped.
 */
using UnityEngine;

namespace Utils
{
	public static class ComponentsHelper
	{
		public static T FindComponentInParents<T>(Transform transform) where T : Component
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				T component = t.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}
	}
}
