/*
 * A component that only stores a public reference to another GameObject, realSkillObj.
 */
using UnityEngine;

public class TBDSkillRef : MonoBehaviour 
{
	public GameObject realSkillObj;
}
