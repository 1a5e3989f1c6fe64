/*
 * Holds inspector-set size values and UI references for name, icon, star points, ability, dream
 * and title, with no behaviour of its own.
 */
using UnityEngine;

public class SailorShareController: MonoBehaviour
{
	public int height;
	public int width;
	
	public UILabel nameTxt;
	public Transform iconTrans;
	public GameObject starPointObj;
	public UILabel abilityLabel;
	public UILabel abilityTxt;
	public UILabel dreamLabel;
	public UILabel dreamTxt;
	public UILabel titleLabel;
	public UILabel titleTxt;
}
