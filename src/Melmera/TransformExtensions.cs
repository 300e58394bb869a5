/*
 * Adds a Transform extension that sets local position, scale and rotation back to identity values.
 */
using UnityEngine;

namespace Melmera {
	public static class TransformExtensions
	{
		public static void Reset ( this Transform goT )
		{
			goT.localPosition = Vector3.zero;
			goT.localScale = Vector3.one;
			goT.localRotation = Quaternion.identity;
		}
	}
}
