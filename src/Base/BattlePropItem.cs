/*
 * Binds a property row's type and value labels and fills them from a property key and a value
 * string. A row comes either from the bundled prefab named by PROP_ITEM_PATH or from a clone of an
 * existing template object. In both cases the controller is taken from the new object's behaviour.
 */
using UnityEngine;

namespace Base
{
public class BattlePropItem : HeroBasePropItemController
{
    public const string PROP_ITEM_PATH = "BattlePropItemObj";
    public BattlePropItem(LSharpBehavior beh)
        : base(beh)
    {
        InitModel();
    } 
    private void InitModel()
    {
        propClass = mBehavior.GetLabel("Prop_Type");
        propVal = mBehavior.GetLabel("Prop_Val");
    }
    public static BattlePropItem Create(GameObject parent)
    {
        GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PROP_ITEM_PATH);
        NGUIUtility.SetParent(obj, parent); 
        BattlePropItem ctrl = BaseBehavior.GetControllerObj<BattlePropItem>(obj);
        return ctrl;
    }
    public static BattlePropItem Create(GameObject obj, GameObject parent)
    {
        GameObject goNew = NGUITools.AddChild(parent, obj);
        goNew.SetActive(true);
        BattlePropItem ctrl = BaseBehavior.GetControllerObj<BattlePropItem>(goNew);
        return ctrl;
    }

    public void Refresh(string key, string val)
    {
        propClass.text = LanguageManager.GetInstance().GetText("battle_prop_" + key);
        // Rate-type keys show the converted rate text. Every other key shows the raw value with a
        // leading plus, e.g. "120" becomes "+120".
        if (BattleProp.IsShowRate(key))
        {
            propVal.text = BattleProp.PropValToRate(val);
        }
        else
        {
            propVal.text = "+" + val;
        }
    }
    public GameObject GetGameObject() {
        return mBehavior.gameObject;
    }
}
}
