/*
 * Drives one warehouse grid cell. The constructor looks up the cell's labels, sprites and objects
 * on the LSharpBehavior and routes clicks on the cell to actClick. Create clones a prefab under a
 * parent and fills it through Init and Refresh. Refresh decides from the item id whether the cell
 * is empty, an equipment-or-medal entry or a plain stackable item, and sets visibility, star text,
 * count and a rebuilt icon to match. Equipment and medal details come from the string held in
 * equipmentIds_, so that id must be set before Refresh for the star text to match it;
 * RefreshEquipmentStep reads the same string to show the +step or +level label.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ResInfo = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<System.IO.FileInfo, long>>>;
namespace Base
{
    public class WarehouseItemController
    {
        /// <summary>
        /// Invoked with this cell whenever its GameObject is clicked; while it is null, clicks do
        /// nothing.
        /// </summary>
        public System.Action<WarehouseItemController> actClick;
        public WarehouseItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mStepLab = mBehavior.GetLabel("warehouse_item_step_label");
            mStarLab = mBehavior.GetLabel("warehouse_itemstar_label");
            mNewFlag = mBehavior.GetSprite("warehouse_newflag_sprite");
            mItemNum = mBehavior.GetLabel("warehouse_itemnum_label");
            mIconParent = mBehavior.GetCtrl("warehouse_itemiconparent_go");
            mCheckedFlag = mBehavior.GetCtrl("warehouse_itemcheckflag_sprite");
            mMedalStarLab = mBehavior.GetLabel("HeroInfo_PutedMedalStart_Obj");
            mMaskGlass = mBehavior.GetCtrl("mask_glass");
            // The check flag may carry a TweenAlpha; when it does, SetCheck fades the flag instead
            // of switching it on and off.
            mCheckTweenAlpha = mCheckedFlag.GetComponent<TweenAlpha>();
            // Assigning with = replaces any earlier onClick handler on the cell object, so OnClick
            // is the cell's single click route.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static WarehouseItemController Create(GameObject parent, GameObject preItem, int itemId)
        {
            // The clone is activated explicitly so it shows even if preItem itself is inactive;
            // the controller bound to the clone is then fetched and filled for the item.
            GameObject newObj = NGUITools.AddChild(parent, preItem);
            newObj.SetActive(true);
            WarehouseItemController comp = BaseBehavior.GetControllerObj<WarehouseItemController>(newObj);
            comp.Init(itemId);

            return comp;
        }

        void Init(int itemId)
        {
            Refresh(itemId);
        }
        public bool isEquipment_
        {
            get
            {
                return isEquipment;

            }
            set
            {
                isEquipment = value;
            }
        }

        public bool isEquipmentDebris_
        {
            get
            {
                // True when the stored id lies between 8000 and 8099 inclusive; both sides read
                // the same value, since itemId returns mItemId.
                if (itemId >= 8000 && mItemId <= 8099)
                    return true;
                else
                    return false;
            }
        } 
        public string equipmentIds_
        {
            get
            {
                return mEquipmentid;
            }
            set
            {
                mEquipmentid = value;
            }
        }

        public void RefreshEquipmentStep()
        {
            string equipmentId = mEquipmentid;
            // Equipment is tried first, then medals; a null id, or an id found in neither, hides
            // the step label.
            if (equipmentId != null && HeroManager.GetInstance().GetTotalEquipInfo().ContainsKey(equipmentId))
            {
                    HeroEquipmentInfo equipmentInfo = HeroManager.GetInstance().GetHeroInfoById(equipmentId);
                    mStepLab.gameObject.SetActive(true);

                    // A step of 0 hides the label; otherwise, for example, step 3 shows as "+3".
                    if (equipmentInfo.GetStep() != 0)
                    {
                        mStepLab.text = "+" + equipmentInfo.GetStep();               
                    }
                    else
                    {
                        mStepLab.gameObject.SetActive(false);
                    }
            }
            else if (equipmentId != null && MedalManager.GetInstance().GetAllMedalIndos().ContainsKey(equipmentId))
            {
                BJDebug.LogCG("---------------------");
                MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(equipmentId);
                mStepLab.gameObject.SetActive(true);
                // Medals show their level the same way, so level 2 reads "+2" and level 0 hides
                // the label.
                if (medalInfo.GetLevel() != 0)
                {
                    mStepLab.text = "+" + medalInfo.GetLevel();
                }
                else 
                {
                    mStepLab.gameObject.SetActive(false);
                }
            }
            else 
            {
                mStepLab.gameObject.SetActive(false);
            }
        }

        public void Refresh(int itemId)
        {
            // This only sets the step label's visibility by item kind; its text is filled by
            // RefreshEquipmentStep.
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemId) == true)
            {
                mStepLab.gameObject.SetActive(true);
            }
            else
            {
                mStepLab.gameObject.SetActive(false);
            }

            // Id 0 marks an empty slot: count, icon and star are hidden, the glass mask is turned
            // off and the collider is disabled so the slot cannot be clicked.
            bool isShow = (itemId != 0);
            mItemNum.gameObject.SetActive(isShow);
            mIconParent.SetActive(isShow);
            mStarLab.gameObject.SetActive(isShow);
            if (isShow)
            {
                mMaskGlass.SetActive(true);
                mBehavior.gameObject.GetComponent<BoxCollider>().enabled = true;
                if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemId) == true || WarehouseController.IsMedalInfo(itemId) == true)
                {
                    // For equipment and medal entries the stored id is the one
                    // GetRealHeroEquipmentId maps the given id to, and no count is shown.
                    mItemId = HeroManager.GetInstance().GetRealHeroEquipmentId(itemId);
                    mItemNum.gameObject.SetActive(false);
                    mStarLab.gameObject.SetActive(true);
                    // Star data is looked up by mEquipmentid, not by the item id; if no equipment
                    // matches, the same string is tried as a medal, whose star count goes to
                    // mMedalStarLab instead.
                    var equipmentInfo = HeroManager.GetInstance().GetHeroInfoById(mEquipmentid);

                    if (equipmentInfo != null)
                    {
                        mStarLab.text = GuildCommonFunc.GetStarString(equipmentInfo.GetStar(), 0);
                    }
                    else
                    {
                        var medalInfo = MedalManager.GetInstance().GetMedalInfoById(mEquipmentid);

                        if (medalInfo != null && null != mMedalStarLab)
                        {
                            // A medal star count of 0 hides the medal star label rather than
                            // showing "0".
                            if (medalInfo.GetStar() != 0)
                            {
                                mMedalStarLab.gameObject.SetActive(true);
                                mMedalStarLab.text = medalInfo.GetStar().ToString();
                            }
                            else
                            {
                                mMedalStarLab.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // Plain items keep the given id and show their owned count instead of stars.
                    mItemId = itemId;
                    mItemNum.gameObject.SetActive(true);
                    mStarLab.gameObject.SetActive(false);
                }
            }
            else
            {
                mMaskGlass.SetActive(false);
                mBehavior.gameObject.GetComponent<BoxCollider>().enabled = false;
            }
            // For id 0, mItemId is not reassigned, so the object name and itemId keep the previous
            // value.
            mBehavior.gameObject.name = "warehouse_item_" + mItemId;

            if (isShow)
            {
                if (mIconView != null)
                {
                    // The old icon is destroyed before a new one is made, so repeated Refresh
                    // calls leave one icon under the parent.
                    MonoBehaviour.Destroy(mIconView.gameObject);
                }
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(itemId, mIconParent, false, false);
                mIconView.isMakePixelPerfect_ = false;
                // Equipment and items in group 870000 get a 152 by 152 icon; all others get 148 by
                // 148.
                if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemId) || KnapsackManager.GetInstance().GetGroupId(itemId).id == 870000)
                    mIconView.RefreshSize(152, 152);
                else
                    mIconView.RefreshSize(148, 148);

                mItemNum.text = KnapsackManager.GetInstance().GetItemNum(itemId).ToString();
            }
            else
            {
                // Only empty slots force the new flag off; filled slots keep whatever SetNew last
                // set.
                mNewFlag.gameObject.SetActive(isShow);
            }
        }

        public void SetNew(bool isNew = true)
        {
            if (mNewFlag == null)
            {
                return;
            }
            mNewFlag.gameObject.SetActive(isNew);
        }

        private void OnClick(GameObject go)
        {
            if (actClick!=null)
            {
                actClick(this);
            }
        }
        public int itemId
        {
            get { return mItemId; }
        }

        public void SetItemNum(int num)
        {
            mItemNum.text = num.ToString();
        }

        public int GetItemNum()
        {
            // Reads the count back from the label text, so int.Parse throws if the text is not a
            // whole number.
            return int.Parse(mItemNum.text);
        }

        public void SetCheck(bool isCheck = true)
        {
            if (mCheckedFlag == null)
            {
                return;
            }
            if (mCheckTweenAlpha == null)
            {
                mCheckedFlag.SetActive(isCheck);
                return;
            }
            // With a tween, true plays it forward and false plays it in reverse; the flag's active
            // state is not changed here.
            if (true == isCheck)
            {
                mCheckTweenAlpha.PlayForward();
            }
            else
            {
                mCheckTweenAlpha.PlayReverse();
            }
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }
        private LSharpBehavior mBehavior;
        private UISprite mNewFlag;
        private UILabel mItemNum;
        private UILabel mStarLab;
        private KnapsackIconView mIconView;
        private GameObject mIconParent;
        private GameObject mCheckedFlag;
        private TweenAlpha mCheckTweenAlpha;
        private UILabel mStepLab;
        private GameObject mMaskGlass;
        private string mEquipmentid = string.Empty;
        private bool isEquipment;
        private int mItemId;
        private UILabel mMedalStarLab;

    }
}
