/*
 * One property row in the rune advance view. Create clones a template under a parent, and Init
 * writes the property's display name from BattleProp.GetPropName and its value. When isCur is
 * false the row also shows the up arrow and the added value. The constructor looks up the controls
 * first so Init can use them.
 */
using UnityEngine;

namespace Base
{
public class EidolonRunAdvancePropController {

    public UILabel battleTypeLab, valLabel, addValLabel;
    public GameObject upSprite;

    private LSharpBehavior mBehavior;


    public EidolonRunAdvancePropController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        InitStart();
    }
    private void InitStart()
    {
        battleTypeLab = mBehavior.GetLabel("current_prop_name_label");
        valLabel = mBehavior.GetLabel("current_prop_val_label");
        upSprite = mBehavior.GetCtrl("up_num_sprite1");
        addValLabel = mBehavior.GetLabel("prop_up_num_label1");
    }

    public static EidolonRunAdvancePropController Create(GameObject parent, GameObject preItem, string name, string val, bool isCur, string addVal = "")
    {
        var go = NGUITools.AddChild(parent, preItem);
        go.SetActive(true);
        var eidolonRunAdvancePropContr = BaseBehavior.GetControllerObj<EidolonRunAdvancePropController>(go);
        eidolonRunAdvancePropContr.Init(name, val, isCur, addVal);
        return eidolonRunAdvancePropContr;
    }

    private void Init(string name, string val, bool isCur, string addVal)
    {
        battleTypeLab.text = BattleProp.GetPropName(name);
        valLabel.text = val;
        // A current row hides the arrow and leaves the added-value label untouched, while any
        // other row shows addVal, which is empty unless passed.
        upSprite.SetActive(!isCur);
        if (!isCur)
        {
            addValLabel.text = addVal;
        }
    }
}
}
