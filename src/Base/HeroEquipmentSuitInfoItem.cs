/*
 * One row of the suit bonus list, showing a HeroSuitInfoConfig's required piece count and its
 * bonus props. Create instantiates the prefab under the parent and returns its controller, and
 * Init must follow before any refresh, since both refresh methods read mHeroSuitConfig.
 * ShowCurSign recolors the row and its prop lines when the row is highlighted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class HeroEquipmentSuitInfoItem
    {
        public GameObject propParent;
        public GameObject propItem;
        public UILabel suitNum;
        public UILabel suitDes;

        LSharpBehavior mBehavior;
        HeroSuitInfoConfig mHeroSuitConfig;

        public List<HeroIntensifyItemController> itemList = new List<HeroIntensifyItemController>();
        public HeroEquipmentSuitInfoItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        void InitModel()
        {
            suitDes = mBehavior.GetLabel("EquipmentTip_SuitInfoPR");

            // This grey is the same colour as the "666970FF" hex used for each prop line in
            // RefreshText.
            suitDes.color = new Color(0.4f, 0.4117647f, 0.4392157f);
            suitDes.text = LanguageManager.GetInstance().GetText("hreo_equipment_suitDetail_suitItemName");
            propParent = mBehavior.GetCtrl("EquipmentTip_SuitInfo_props");
            propItem = mBehavior.GetCtrl("EquipmentTip_SuitIntensifyProp_Obj");
            suitNum = mBehavior.GetLabel("EquipmentTip_SuitInfoNumVal");
            suitNum.color = new Color(0.4f, 0.4117647f, 0.4392157f);
        }

        public static HeroEquipmentSuitInfoItem Create(GameObject parent, GameObject preObj)
        {
            GameObject gameObj = NGUITools.AddChild(parent, preObj);
            gameObj.SetActive(true);
            HeroEquipmentSuitInfoItem ctrl = BaseBehavior.GetControllerObj<HeroEquipmentSuitInfoItem>(gameObj);
            return ctrl;
        }

        public void Init(HeroSuitInfoConfig config)
        {
            mHeroSuitConfig = config;
            RefreshText();
            RefreshSuitNum();
        }

        public void RefreshText()
        {
            // The strengthening info is a JSON string; it is parsed and passed through
            // BattleExtraProp, which yields a name-to-value map, and each entry becomes one prop
            // line in map order.
            JsonValue jsonStr = JsonUtility.ToObjectFromJS((mHeroSuitConfig.GetStrengthenInfo()).GetString());
            BattleExtraProp extraProp = new BattleExtraProp();
            extraProp.Init(jsonStr);
            Dictionary<string, string> map = extraProp.GetPropMap();
            // Lines are appended to propParent and itemList, and ShowCurSign later recolors
            // everything in itemList.
            foreach (KeyValuePair<string, string> item in map)
            {
                HeroIntensifyItemController itemCtrl = HeroIntensifyItemController.Create(propItem, propParent, item.Key, item.Value, string.Empty);
                itemCtrl.SetColor("666970FF", "666970FF");
                itemList.Add(itemCtrl);
            }
            propParent.GetComponent<UITable>().Reposition();
            // The table is repositioned once now, and again from the coroutine after it yields
            // twice, so the layout also runs after the new lines have gone through later frames.
            mBehavior.StartCoroutine(Repostion(propParent));
        }

        IEnumerator Repostion(GameObject go)
        {
            yield return 0;
            yield return 0;
            go.GetComponent<UITable>().repositionNow = true;
        }


        public void RefreshSuitNum()
        {
            suitNum.text = mHeroSuitConfig.GetEquipmentNum().ToString();
        }

        /// <summary>
        /// The piece-count text chooses the colour: "2", "3" and "4" each get their own colour, and
        /// anything else keeps the default 00ff00. Each Color matches its hex string, so the labels
        /// and the prop lines agree; for example, "3" applies 1fadff to both labels and to every
        /// line.
        /// </summary>
        public void ShowCurSign()
        {
            Color color = new Color(0, 1, 0);
            string strColor = "00ff00";
            if (suitNum.text == "2")
            {
                color = new Color(0.24705882352941178f, 0.8f, 0.09803921568627451f);
                strColor = "3fcc19";
            }
            else if (suitNum.text == "3")
            {
                color = new Color(0.12156863403320313f, 0.6784313917160034f, 1f);
                strColor = "1fadff";
            }
            else if (suitNum.text == "4")
            {
                color = new Color(0.843137264251709f, 0.21176470816135408f, 1f);
                strColor = "d736ff";
            }
            suitDes.color = color;
            suitDes.effectStyle = UILabel.Effect.Outline;
            suitNum.color = color;
            suitNum.effectStyle = UILabel.Effect.Outline;
            foreach (HeroIntensifyItemController item in itemList)
            {
                item.SetColor(strColor, strColor);
            }
        }
    }
}
