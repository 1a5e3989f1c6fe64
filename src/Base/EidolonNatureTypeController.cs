/*
 * One selectable nature filter toggle. Create clones a template under a parent, Init names the
 * object and its icon sprite after the enum value, and a click reports the nature as an int
 * through the stored callback. The nature_all toggle is set to start active.
 */
using UnityEngine;

namespace Base
{
public class EidolonNatureTypeController {

    SystemDelegate.IntDelegate callBack_;
    /// <summary>
    /// 美形属性
    /// </summary>
    protected UISprite natureIcon;
    private LSharpBehavior behavior_;
    private NatureType nature_;

    public EidolonNatureTypeController(LSharpBehavior behavior)
	{
		behavior_ = behavior;
        natureIcon = behavior_.GetSprite("eidolon_nature_icon");
        // The handler reads callBack_ only when clicked, so it uses the delegate that Create
        // stores after Init.
        UIEventListener.Get(behavior_.gameObject).onClick = OnItemSelectNature;
    }

    public static EidolonNatureTypeController Create(GameObject parent, GameObject preItem, NatureType nature, SystemDelegate.IntDelegate callBack)
	{
        var go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);
		var eidolonNatureController = BaseBehavior.GetControllerObj<EidolonNatureTypeController>(go);
        eidolonNatureController.Init(nature);
        eidolonNatureController.callBack_ = callBack;
        return eidolonNatureController;
    }

	private void Init(NatureType nature)
	{
        behavior_.gameObject.name = nature.ToString();
        nature_ = nature;
        // The sprite name is the enum name itself, such as nature_all.
        natureIcon.spriteName = nature.ToString();
        if (nature == NatureType.nature_all) {
            SetStartActive(true);
        }
	}

    public void SetStartActive(bool state) {
        // UIToggle applies startsActive when it starts, so this has effect when set before the
        // toggle initialises.
        behavior_.gameObject.GetComponent<UIToggle>().startsActive = state;
    }
    private void  OnItemSelectNature(GameObject go)
    {
        callBack_((int)nature_);
    }
    
    public GameObject GetObj()
    {
        return behavior_.gameObject;
    }
}
}
