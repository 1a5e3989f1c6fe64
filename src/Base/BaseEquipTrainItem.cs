/*
 * Drives one equipment list item: the constructor runs the InitModel hook, then routes press and
 * click on the item's own object to OnPress and OnClickItem. Init and RefreshView both call the
 * inherited ShowInfo, activate the object and rename it. A click passes the inherited mInfoId to
 * the callback given to SetCallback. Holding the press for YIELD_TIME seconds opens a detail tip
 * for that id. OnPress and the coroutine it starts share mIsPress, so a release before the wait
 * ends cancels the tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class BaseEquipTrainItem : HeroEquipmentItemBaseController
    {
        /// <summary>
        /// Seconds a press must be held before OnPressItem opens the detail tip.
        /// </summary>
        protected const float YIELD_TIME = 1.0f;

        protected float mStarPressTime;
        protected bool mIsPress = false;
        protected SystemDelegate.StringDelegate mCallback;

        public BaseEquipTrainItem(LSharpBehavior behavior)
            : base(behavior)
        {
            InitModel();
            ListenerEvent();
        }

        protected virtual void InitModel()
        {
        }

        protected void ListenerEvent()
        {
            UIEventListener.Get(behavior_.gameObject).onPress = OnPress;
            UIEventListener.Get(behavior_.gameObject).onClick = OnClickItem;
        }

        public void Init(string equipId)
        {
            ShowInfo(equipId, null);
            behavior_.gameObject.SetActive(true);
            SetItemName(equipId);
        }

        public void SetItemName(string equipId)
        {
            if (equipId != string.Empty && equipId != null)
            {
                // The lookup uses the inherited mInfoId, not the argument; the argument only
                // decides whether a lookup happens at all.
                HeroEquipmentInfo equipInfo = HeroManager.GetInstance().GetHeroInfoById(mInfoId);
                if (equipInfo != null)
                {
                    behavior_.gameObject.name = equipInfo.GetEquipmentId().ToString();
                }
            }
        }

        public void RefreshView(string equipId)
        {
            ShowInfo(equipId, null);
            behavior_.gameObject.SetActive(true);
            SetItemName(equipId);
        }

        public void OnPress(GameObject go, bool tip)
        {
            // A release passes false here, which the pending coroutine sees when its wait ends.
            mIsPress = tip;
            if (mIsPress)
            {
                mStarPressTime = Time.realtimeSinceStartup;
                // The coroutine checks mIsPress only once, after the wait: press at t=0 and
                // release at t=0.5 leave the flag false at t=1, so no tip opens.
                behavior_.StartCoroutine(OnPressYield());
            }
        }

        public void SetCallback(SystemDelegate.StringDelegate callback)
        {
            mCallback = callback;
        }

        private IEnumerator OnPressYield()
        {
            yield return new WaitForSeconds(YIELD_TIME);
            if (mIsPress)
            {
                OnPressItem();
            }
        }

        public void OnClickItem(GameObject go = null)
        {
            if (null != mCallback)
            {
                mCallback(mInfoId);
            }
        }

        public void OnPressItem()
        {
            // With no id there is nothing to show, so no tip panel is created.
            if (mInfoId == null || mInfoId == string.Empty)
            {
                return;
            }          
            HeroEquipmentTipPanelController controller = HeroEquipmentTipPanelController.Create();
            controller.InitDetailTip(mInfoId);            
        }
    }
}
