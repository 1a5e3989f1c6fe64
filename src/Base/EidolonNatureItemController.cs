/*
 * Represents one nature filter button in the eidolon handbook. Init sets its icon from the nature
 * name and wires a click that asks the parent handbook controller to list eidolons of that nature.
 */
using UnityEngine;
namespace Base
{
    public class EidolonNatureItemController
    {

	public UnityEngine.GameObject selObj;

	private EidolonHandBookController parentController_;

	public NatureType nature_;

	public UISprite natureIcon_;

	private LSharpBehavior behavior_;

        public EidolonNatureItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

	public void Start()
	{
	}


	public void Init(NatureType nature, EidolonHandBookController parentController)
	{
		 
			selObj = behavior_.GetCtrl("eidolon_book_select_name_obj");

		natureIcon_ = behavior_.GetSprite("sort_item_bg_sprite");
		// The sprite name is the enum value's name.
		natureIcon_.spriteName = nature.ToString();
		nature_ = nature;
		parentController_ = parentController;

		UIEventListener.Get(behavior_.gameObject).onClick = ShowNatureList;
	}

	//点击选择阵型相应的东西
	public void ShowNatureList(UnityEngine.GameObject go)
	{
		// Passes the nature as an int to the parent, which rebuilds its list.
		parentController_.SetEidolonNatureList((int)nature_);
	}

	public void SetToggle()
	{
		// This only sets the toggle's initial state, so call it before the toggle starts.
		behavior_.gameObject.GetComponent<UIToggle>().startsActive = true;
	}
    }
}
