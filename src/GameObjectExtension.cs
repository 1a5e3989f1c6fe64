/*
 * Lets GameObject callers fetch a T controller through BaseBehavior.
 */
using UnityEngine;
public static class GameObjectExtension {
	public static T GetControllerObj<T>(this GameObject go) {
		return BaseBehavior.GetControllerObj<T>(go);
	}
}
