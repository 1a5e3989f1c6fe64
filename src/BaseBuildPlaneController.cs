/*
 * Declares a Unity component that has no fields, methods or behavior of its own.
 */
using UnityEngine;

public class BaseBuildPlaneController : MonoBehaviour {
     
}
