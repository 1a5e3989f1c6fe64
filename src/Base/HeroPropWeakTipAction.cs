/*
 * Pops up a series of floating tips, one for each battle property that changed between two
 * snapshots of a hero's battle values. Each Create builds a tip object and loads the before and
 * after JSON. It queues a signed delta and a property key for every nonzero difference, then
 * starts TipImpl on the behavior. TipImpl spawns one green or red tip about every half second
 * through BasicWidgetFactory. It destroys its own GameObject once the queue is empty or no tip
 * parent is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Base
{
    public class HeroPropWeakTipAction
    {
        public const string TIP_SITE_PATH = "HeroInfo_PropTip_Site";
        const string HERO_PROP_WEAKTIP_PATH = "GUI/Hero/HeroPropWeakTip";
        Color tipColor_;
        LSharpBehavior mBehavior;
        Transform mTipParent;
        /// <summary>
        /// Each entry holds the delta as text at index 0 and the property key at index 1.
        /// </summary>
        Queue<String[]> currentQueue_ = new Queue<string[]>();

        public HeroPropWeakTipAction(LSharpBehavior behavior)
        {
            // Looked up by name once, at construction. If no such object exists, the parent stays
            // null until SetTipParent or the JSON overload sets it.
            var tipParent = UnityEngine.GameObject.Find(TIP_SITE_PATH);
			if (tipParent != null)
			{
				mTipParent    = tipParent.transform;
			}
            mBehavior = behavior;
        }

        public static HeroPropWeakTipAction Create(HeroInfo beforeInfo, HeroInfo afterInfo)
        {
            var go = AssetBundleLoad.Instance.CreateGameObject( "HeroPropWeakTip" );
            HeroPropWeakTipAction action = BaseBehavior.GetControllerObj<HeroPropWeakTipAction>(go);
            action.Init(beforeInfo, afterInfo);
            return action;
        }

        public static HeroPropWeakTipAction Create(JsonValue beforeInfo, JsonValue afterInfo, GameObject parent)
        {
            var go = AssetBundleLoad.Instance.CreateGameObject("HeroPropWeakTip");
			HeroPropWeakTipAction action = BaseBehavior.GetControllerObj<HeroPropWeakTipAction>(go);
			// Set before InitBattleJson, because that call starts the coroutine, and Unity runs it
			// up to its first yield, including the parent check, right away.
			action.mTipParent    = parent.transform;
            action.InitBattleJson(beforeInfo, afterInfo);
            return action;
        }

		public void SetTipParent( UnityEngine.Transform tipParent )
		{
			mTipParent = tipParent;
		}

        void InitBattleJson(JsonValue beforeInfo, JsonValue afterInfo)
        {
            BJDebug.LogCG(JsonUtility.ToString(beforeInfo));
            BJDebug.LogCG(JsonUtility.ToString(afterInfo));
            var before = beforeInfo;
            var after = afterInfo;

            for (int i = 0; i < before.GetKeys().Length; i++)
            {                
                // Keys are compared by position only. A property is diffed just when both objects
                // list the same key at the same index.
                if (before.GetKeys()[i] == after.GetKeys()[i])
                {
                    // Example: before 120 and after 135 queue {"15", key}; equal values queue
                    // nothing.
                    var delVal = after.Get(after.GetKeys()[i]).GetInt() - before.Get(before.GetKeys()[i]).GetInt();
                    if (delVal != 0)
                    {
                        currentQueue_.Enqueue(new string[] { delVal.ToString(), before.GetKeys()[i] });
                    }
                }
            }
            mBehavior.StartCoroutine(TipImpl());
        }

        /// <summary>
        /// 初始化提示弱点值,包含英雄升级与英雄上阵
        /// </summary>
        void Init(HeroInfo beforeInfo, HeroInfo afterInfo)
        {
            var before = beforeInfo.GetBattleJson();
            var after  = afterInfo.GetBattleJson();

            // Same diff as InitBattleJson, applied to the battle JSON taken from the two HeroInfo
            // objects.
            for (int i = 0; i < before.GetKeys().Length; i++)
            {
                if (before.GetKeys()[i] == after.GetKeys()[i])
                {
                    var delVal = after.Get(after.GetKeys()[i]).GetInt() - before.Get(before.GetKeys()[i]).GetInt();
                    if (delVal != 0)
                    {
                        currentQueue_.Enqueue(new string[] { delVal.ToString(), before.GetKeys()[i] });
                    }
                }
            }
            mBehavior.StartCoroutine(TipImpl());
        }

        public IEnumerator TipImpl()
        {
            float waitTime = 0;
            while (true)
            {
                // waitTime drops by 0.1 on every tick. After a tip is shown, the next one waits
                // about five ticks, roughly half a second.
                if (waitTime <= 0)
                {
                    if (currentQueue_.Count > 0 && mTipParent != null)
                    {
                        var info = currentQueue_.Dequeue();
                        var delVal  = int.Parse(info[0]);
                        var propName = info[1];
                        BasicWidgetFactory.GetInstance().CreateHeroPropTip(GetWeakTipStr(delVal, propName), mTipParent, delVal > 0);
                        waitTime = 0.5f;
                    }
                    else
                    {
                        // Reached on the first free tick after the queue empties, or at once when
                        // no tip parent is set; the loop has no other exit.
                        UnityEngine.Object.Destroy(mBehavior.gameObject);
                    }
                }

                yield return new WaitForSeconds(0.1f);
                waitTime -= 0.1f;
            }
        }
        string GetWeakTipStr(int dVal, string propName)
        {
            string sb = string.Empty;
            if (dVal > 0)
            {
                string result = string.Empty;

                // Property keys must parse as BattlePropEnum names. Rate-type properties are
                // formatted by ConverseRate with 1000 as its second argument; the rest are shown
                // as plain integers.
                if (BattleProp.IsShowRate((BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), propName)))
                {
                    result = BattleExtraProp.ConverseRate(dVal, 1000);
                }
                else
                {
                    result = dVal.ToString();
                }

                // The plus sign is added by hand, while for negative deltas the minus comes from
                // the number's own text. For a non-rate property, 15 gives "name+15" and -15 gives
                // "name-15".
                sb += LanguageManager.GetInstance().GetText("battle_prop_" + propName) + "+" + result;
                tipColor_ = Color.green;
            }
            else
            {
                string result = string.Empty;

                if (BattleProp.IsShowRate((BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), propName)))
                {
                    result = BattleExtraProp.ConverseRate(dVal, 1000);
                }
                else
                {
                    result = dVal.ToString();
                }
                sb += LanguageManager.GetInstance().GetText("battle_prop_" + propName) + result;
                tipColor_ = Color.red;
            }
            return sb;
        }

        
    }

}
