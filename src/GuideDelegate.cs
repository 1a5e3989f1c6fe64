/*
 * Declares two nested void delegate types, one taking a GameObject and one taking any object.
 */
using UnityEngine;

public class GuideDelegate
{
	public delegate void VoidObjectDelegate(GameObject obj);

	public delegate void VoidDelegate(object obj);
}
