/*
 * Base class for team-setup screens. mRetEmbattles holds the unit id at each slot, with 0 for an
 * empty slot, and this class changes it only through SetEmbattleData and SwapPos. Dragging works
 * in two ways. A list icon can be pressed and released over a slot (OnSelectItem, then
 * Handler2DAjust), or a unit in the 3D lineup can be dropped on another slot (Handler3DAjust).
 * Both paths update the 3D controller before the array and then call OnSelectNotify so a subclass
 * can record the change. The constructors assign nothing, so subclasses must set the array,
 * handlers and UI fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 布阵界面基类：阵容数据、列表图标、拖动上阵与3D阵容的交换
    /// </summary>
    public class BaseEmbattle
    {
        //阵容 下标为站位
        protected int[] mRetEmbattles;

        protected BaseEmbattleIconCtrl[] mAllIconCtrls;

        //上阵单位id -> 图标下标
        protected Dictionary<int, int> mSelectItemIndexs = new Dictionary<int, int>();

        protected Embattle3DController mHandler3DCtrl;

        protected EmbattleHandler mHandler;

        protected EmbattleDragItemCtrl dragCtrl;

        protected UIScrollView scrollView;

        protected UIGrid iconContainer;

        protected GameObject mLeftDragObj;

        protected GameObject mRightDragObj;

        protected GameObject natureItemParent;

        protected GameObject natureItem;

        //当前拖动的图标
        protected BaseEmbattleIconCtrl mDragIconCtrl;

        protected BaseEmbattle()
        {
        }

        public BaseEmbattle(LSharpBehavior behavior)
        {
        }

        protected virtual void InitData()
        {
            // Starts the unit-to-icon map empty. A subclass that overrides InitData without
            // calling this keeps the field initializer's map.
            mSelectItemIndexs = new Dictionary<int, int>();
        }

        /// <summary>
        /// 属性筛选按钮，第一个默认选中
        /// </summary>
        protected void CreateNatureItem()
        {
            if (natureItemParent == null || natureItem == null)
            {
                return;
            }
            bool startAct = true;
            foreach (NatureType natureType in Enum.GetValues(typeof(NatureType)))
            {
                EidolonNatureTypeController controller = EidolonNatureTypeController.Create(natureItemParent, natureItem, natureType, OnNatureSelect);
                if (startAct)
                {
                    controller.SetStartActive(true);
                    startAct = false;
                }
            }
            // The template item is hidden once the buttons are cloned from it, and the grid is
            // laid out again to place the clones.
            natureItem.SetActive(false);
            natureItemParent.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// 只显示该属性的图标，nature_all显示全部
        /// </summary>
        protected virtual void OnNatureSelect(int nature)
        {
            if (mAllIconCtrls == null)
            {
                return;
            }
            foreach (BaseEmbattleIconCtrl ctrl in mAllIconCtrls)
            {
                if (ctrl == null)
                {
                    continue;
                }
                bool show = nature == (int)NatureType.nature_all || ctrl.GetNature() == nature;
                SetIconActive(ctrl, show);
            }
            // Re-laying the grid after hiding icons closes the gaps they leave, and the scroll
            // view returns to its start.
            RefreshIcons();
        }

        protected virtual void RefreshIcons()
        {
            iconContainer.Reposition();
            scrollView.ResetPosition();
        }

        protected void SetIconActive(BaseEmbattleIconCtrl ctrl, bool isActive)
        {
            ctrl.GetGameObject().SetActive(isActive);
        }

        /// <summary>
        /// 长按列表图标开始拖动，松开时落在哪个站位就上阵到哪里
        /// </summary>
        protected void OnSelectItem(BaseEmbattleIconCtrl ctrl, bool isSelect)
        {
            if (isSelect)
            {
                // A unit the subclass refuses never starts a drag, and mDragIconCtrl keeps its
                // earlier value.
                if (!CanHandlerRole(ctrl.GetUnitId()))
                {
                    return;
                }
                mDragIconCtrl = ctrl;
                dragCtrl.SetIcon(ctrl.GetIconName());
                mHandler.SetAutoDetecte(true);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", ctrl.GetUnitId(), true);
                return;
            }
            // A release from any icon other than the one being dragged is ignored.
            if (mDragIconCtrl != ctrl)
            {
                return;
            }
            mDragIconCtrl = null;
            dragCtrl.SetEnable(false);
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", ctrl.GetUnitId(), false);
            // Drag state and the hint are cleared before detection, so they reset even when the
            // drop misses every slot.
            mHandler.SetAutoDetecte(false, true);
            mHandler.ResetSelect();
            // The drop point is the drag icon's world position, and only a hit on a slot places
            // the unit.
            if (mHandler.Detect(dragCtrl.transform.position))
            {
                Handler2DAjust(ctrl.GetUnitId(), ctrl.GetRealIndex());
            }
        }

        /// <summary>
        /// 3D阵容中拖动角色结束：与目标站位交换
        /// </summary>
        protected void Handler3DAjust()
        {
            int selectIndex = mHandler3DCtrl.GetSelectIndex();
            GameObject obj = mHandler.GetSelectObj();
            // The 3D selection is reset before the checks, so a cancelled drag still clears it.
            mHandler3DCtrl.RetSelectIndex();
            if (obj == null || selectIndex == -1)
            {
                return;
            }
            // Slot objects are named by their index, so "3" means slot 3. A name that is not a
            // number throws FormatException.
            int index = int.Parse(obj.name);
            // Dropping a unit back on its own slot changes nothing.
            if (index == selectIndex)
            {
                return;
            }
            mHandler3DCtrl.SwapTeamPos(selectIndex, index);
            SwapPos(selectIndex, index);
            // For a swap, the original slot is passed as optionData and replay is false.
            OnSelectNotify(index, selectIndex, false);
        }

        /// <summary>
        /// 列表图标放到站位上。optionData为原单位id*1000+原图标下标，用于撤回
        /// </summary>
        protected virtual void Handler2DAjust(int selectId, int realIndex)
        {
            GameObject obj = mHandler.GetSelectObj();
            if (obj == null)
            {
                return;
            }
            int index = int.Parse(obj.name);
            // An occupied slot whose unit the subclass refuses blocks the drop.
            if (mRetEmbattles[index] != 0 && !CanHandlerRole(mRetEmbattles[index]))
            {
                return;
            }
            // While a guide runs, the placement skips the undo data and OnSelectNotify.
            if (GuideDataManager.GetInstance() != null && GuideDataManager.GetInstance().IsGuiding())
            {
                GuideHandle2DAjust(index, selectId, realIndex);
                return;
            }
            // The undo value is built before ChangeTeamPos and SetEmbattleData overwrite the slot.
            // For example, unit 12 whose icon index is 5 gives 12005.
            int wrapData = mHandler3DCtrl.GetUnitId(index) * 1000;
            int tempId = mRetEmbattles[index];
            // An empty slot (0) or a unit without a list icon adds no index, giving just
            // unit*1000, for example 12000.
            if (mSelectItemIndexs.ContainsKey(tempId))
            {
                wrapData += mSelectItemIndexs[tempId];
            }
            mHandler3DCtrl.ChangeTeamPos(index, selectId);
            SetEmbattleData(index, selectId, realIndex);
            OnSelectNotify(index, wrapData, true);
        }

        protected virtual void GuideHandle2DAjust(int selectedIndex, int selectId, int realIndex)
        {
            mHandler3DCtrl.ChangeTeamPos(selectedIndex, selectId);
            SetEmbattleData(selectedIndex, selectId, realIndex);
        }

        protected virtual void OnSelectNotify(int selectedIndex, int optionData, bool replay)
        {
        }

        protected virtual void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
        {
            // The base class only stores the id and ignores replayIndex.
            mRetEmbattles[pos] = unitId;
        }

        protected virtual bool CanHandlerRole(int unitId)
        {
            // The base class lets every unit be moved.
            return true;
        }

        protected void SwapPos(int pos1, int pos2)
        {
            int temp = mRetEmbattles[pos1];
            mRetEmbattles[pos1] = mRetEmbattles[pos2];
            mRetEmbattles[pos2] = temp;
        }

        protected JsonValue GetTeamJson()
        {
            JsonValue team = JsonValue.Array();
            // The array keeps slot order and includes 0 for empty slots.
            for (int i = 0; i < mRetEmbattles.Length; i++)
            {
                team.Add(mRetEmbattles[i]);
            }
            return team;
        }

        /// <summary>
        /// 与原阵容比较，站位或人员不同即为改变
        /// </summary>
        protected bool HaveChangeEmbattle(int[] orignTeam)
        {
            // A missing original team, or one of a different length, always counts as changed.
            if (orignTeam == null || orignTeam.Length != mRetEmbattles.Length)
            {
                return true;
            }
            for (int i = 0; i < orignTeam.Length; i++)
            {
                if (orignTeam[i] != mRetEmbattles[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 阵容中英雄与精灵战力之和
        /// </summary>
        protected int GetSelfTeamPower()
        {
            int power = 0;
            HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
            foreach (int unitId in mRetEmbattles)
            {
                if (unitId == 0)
                {
                    continue;
                }
                // The hero is matched by its charactor id and counted from HeroInfo. Every other
                // id is looked up as an eidolon, and an unknown id adds 0. For example, a hero at
                // 3000 plus eidolons at 1200 and 800 gives 5000.
                if (heroInfo != null && unitId == heroInfo.GetCharactorId())
                {
                    power += heroInfo.GetBattleCombat();
                    continue;
                }
                EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(unitId);
                if (info != null)
                {
                    power += info.GetBattleCombat();
                }
            }
            return power;
        }
    }
}
