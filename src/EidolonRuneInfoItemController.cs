/*
 * Builds one row of a rune upgrade comparison: Create clones a prefab under a parent, activates it
 * and passes the property key and the current and upgraded values to Init, which looks up the
 * localized property name and fills the five labels.
 */
using UnityEngine;

public class EidolonRuneInfoItemController : MonoBehaviour
{
	const string COLOR_FORMAT="[00FF00]+{0}[-]";
	
	public UILabel oldInfoLab;
	public UILabel oldInfoVal;
	public UILabel advanceInfoVal;
	public UILabel newInfoLab;
	public UILabel newInfoVal;
	
	string runeProp_="";
	int curRunePropVal_=0;
	int advanceRunePropVal_=0;
	public static EidolonRuneInfoItemController Create(GameObject parent,GameObject preObj,string runeProp,int runeVal,int advanceRuneVal){
		GameObject runeInfoItem=NGUITools.AddChild(parent,preObj);	
		runeInfoItem.SetActive (true);
		EidolonRuneInfoItemController runeInfoCtr=runeInfoItem.GetComponent<EidolonRuneInfoItemController>();
		runeInfoCtr.Init(runeProp,runeVal,advanceRuneVal);
		return runeInfoCtr;
	}
	
	public void Init(string runeProp,int runeVal,int advanceRuneVal){		
		this.runeProp_=LanguageManager.GetInstance().GetText ("battle_prop_"+runeProp);
		this.curRunePropVal_=runeVal;
		this.advanceRunePropVal_=advanceRuneVal;
		ShowProp ();
	}
	
	private void ShowProp(){
		oldInfoLab.text=this.runeProp_;
		oldInfoVal.text=this.curRunePropVal_.ToString ();
		// The middle label shows the gain in NGUI green markup, so current 12 and upgraded 20
		// display as +8.
		advanceInfoVal.text=string.Format(COLOR_FORMAT,(this.advanceRunePropVal_-this.curRunePropVal_).ToString ());
		newInfoLab.text=this.runeProp_;
		newInfoVal.text=this.advanceRunePropVal_.ToString ();
	}
	
	
}
