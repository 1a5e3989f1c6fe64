/*
 * Wraps one row of the language picker. Create clones a template under a parent, fetches the row's
 * controller and fills it from a JSON entry: "display" becomes the label and the "language" code
 * names the flag sprite. Clicking the flag passes the row's root GameObject to the callback, and
 * SetSelect toggles the highlight that the owning list drives.
 */
using System.Text;
using UnityEngine;


namespace Base{
public class LanguageChangeItem
{

	public SystemDelegate.GoDelegate callback_;

	public LSharpBehavior mBehavior_;


	GameObject selected;
	UISprite flagSpr;
	UILabel languageLab;

	public JsonValue languageJson;

	public LanguageChangeItem(LSharpBehavior behavior)
	{

		mBehavior_ = behavior;
		flagSpr = mBehavior_.GetSprite("changeLanguageSpr");
		selected = mBehavior_.GetCtrl("changeLanguageSelected");
		// Rows start unhighlighted, and only the owner turns the marker on.
		selected.SetActive(false);
		languageLab = mBehavior_.GetLabel("changeLanguageLab");
		UIEventListener.Get(flagSpr.gameObject).onClick = OnSelect;
	}

	public static LanguageChangeItem Create(GameObject parent, GameObject preItem,JsonValue json, SystemDelegate.GoDelegate callback)
	{
		
		GameObject obj= NGUITools.AddChild(parent, preItem);
		// The clone is activated explicitly, so it shows whatever the template's active state.
		obj.SetActive(true);
		
		LanguageChangeItem item = BaseBehavior.GetControllerObj<LanguageChangeItem>( obj );
		item.Init(json, callback);
		
		return item;
		
	}
	
	
	private void Init(JsonValue json, SystemDelegate.GoDelegate callback)
	{
		languageJson = json;
		callback_ = callback;
		
		languageLab.text = json.Get("display").GetString();
		
		NGUIUtility.SetSprite(json.Get("language").GetString(), flagSpr.transform);

		
	}
	
	public void SetSelect(bool val)
	{
		selected.SetActive(val);
	}
	
	public void OnSelect(GameObject go)
	{
		if (callback_ != null)
			callback_(mBehavior_.gameObject);
	}
	
}
}
