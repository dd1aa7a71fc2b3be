/*
 * Extension that returns a component of type T on the same GameObject, adding one when none
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent {
	static class MethodExtensionForMonoBehaviourTransform {
		public static T GetOrAddComponent<T>(this Component child) where T : Component {
			T result = child.GetComponent<T>();

			if (result == null) {
				result = child.gameObject.AddComponent<T>();
			}

			return result;
		}
	}
}
