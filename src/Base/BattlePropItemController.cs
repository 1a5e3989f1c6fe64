/*
 * Drives one row of a property list, with a name label and a value label. Create clones the row
 * prefab under a parent and hides the optional single-value marker. Init stores the property and
 * calls Refresh. Refresh writes the property's display name and, for properties that
 * BattleProp.IsShowRate accepts, turns the value text into a rate string through RefreshRate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Base
{
    public  class BattlePropItemController
    {
        public UILabel propName;
        public UILabel propVal;

        private BattlePropEnum mItem;
        private LSharpBehavior mBehavior;

        private bool mIsShowRate;

        public BattlePropItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            propName = mBehavior.GetLabel("PrePropItem_Name_Label");
            propVal = mBehavior.GetLabel("PrePropItem_Value_Label");
        }

        public static BattlePropItemController Create(GameObject preObj, GameObject parent, BattlePropEnum item, string val, bool iShowRate = true)
        {
            GameObject obj = NGUITools.AddChild(parent, preObj);
            obj.SetActive(true);
            BattlePropItemController comp = BaseBehavior.GetControllerObj<BattlePropItemController>(obj);
            comp.Init(item, val, iShowRate);
            // Rows start with the PrePropItem_single_Value_Label child hidden. ShowJT toggles it.
            comp.ShowJT(false);

            return comp;
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }

        public void ShowJT(bool active)
        {
            // Prefabs without that child are left alone.
            if (mBehavior.GetCtrl("PrePropItem_single_Value_Label") != null)
            {
                mBehavior.GetCtrl("PrePropItem_single_Value_Label").SetActive(active);
            }
        }

        private void Init(BattlePropEnum item, string val, bool isShowRate)
        {
            mIsShowRate = isShowRate;
            mItem = item;
            Refresh(mItem, val);
        }

        public void Refresh(BattlePropEnum item, string val)
        {
            // The name comes from mItem, which Init sets. The item argument only decides whether
            // the rate conversion applies.
            string key = System.Enum.GetName(typeof(BattlePropEnum), (int)mItem);
            propName.text = BattleProp.GetPropName(key);
            if (BattleProp.IsShowRate(item))
            {
                val = RefreshRate(item, val);
            }

            propVal.text = val;
        }

        public void RefreshAddProp()
        {
            // Prefixes the current text, so calling it twice gives "++".
            propVal.text = "+" + propVal.text;
        }

        /// <summary>
        /// Maps property ids to coefficients from the global battle config. Dodge maps to
        /// dodgeCoef, crit to critCoef, and penetrate to blockCoef.
        /// </summary>
        public Dictionary<int, float> GetNeedConvertRateProp()
        {
            BattleCoef coef = GlobalConfig.GetInstance().GetBattleCoef();
            return new Dictionary<int, float>()
            {
                {(int)BattlePropEnum.dodge, coef.dodgeCoef},
                {(int)BattlePropEnum.crit, coef.critCoef},
                {(int)BattlePropEnum.penetrate, coef.blockCoef},
            };
        }
        /// <summary>
        /// 转换成相应的百分比
        /// </summary>
        private string RefreshRate(BattlePropEnum item, string val)
        {
            string rateString = string.Empty;
            if (!BattleProp.IsShowRate(item))
            {
                return rateString;
            }

            // A plain number such as "120" is parsed and passed straight to ConverseRate.
            try
            {
                rateString = BattleExtraProp.ConverseRate(float.Parse(val));
                return rateString;
            }
            catch (System.Exception)
            {
                //"1[44ff00]<[-]0[44ff00]>[-]"
                string patten = @"(\d*)\[([\S\s]*)\]([\d\s]*)\[\-\]";
                Regex ex = new Regex(patten);
                if (ex.IsMatch(val))
                {
                    string left = BattleExtraProp.ConverseRate(float.Parse(ex.Match(val).Groups[1] + ""));
                    string right = BattleExtraProp.ConverseRate(float.Parse(ex.Match(val).Groups[3] + ""));

                    // Both numbers are converted, and the bracketed part is kept between them with
                    // two spaces before the second rate.
                    return left + "[" + ex.Match(val).Groups[2] + "]" + "  " + right + "[-]";
                }
            }

            // Text that is neither a number nor a pattern match shows as an empty string.
            return string.Empty;
        }
    }
}
