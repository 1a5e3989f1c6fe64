/*
 * Holds a serialized array of objects assigned in the Inspector.
 */
using UnityEngine;


public class ScriptContainer : MonoBehaviour
{
    public Object[] scriptList;

}
