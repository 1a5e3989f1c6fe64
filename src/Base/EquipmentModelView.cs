/*
 * Shows a role's six slots: equipment in slots 1–4 and medals in slots 5–6. It also runs the
 * one-key strengthen, upgrade and dress actions. Refresh stores the role id, reloads the equipment
 * and medal dictionaries and starts RefreshView, which fills the slot views one frame later. The
 * two one-key upgrade actions first snapshot the old hero or eidolon info and the master levels,
 * then send a socket command. SuccessUpgrade applies the reply, broadcasts the property change,
 * recomputes equipment properties, redraws and reports master level-ups. The train button opens
 * EquipmentMasterPanelController only when every equipment slot holds an item. A
 * "hero_model_chang_equipment" listener redraws when its id matches the shown role, and OnDestroy
 * removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EquipmentModelView
    {
        /// <summary>
        /// Prefab name that Create instantiates under the given parent.
        /// </summary>
        public const string EQUIPMENT_MODEL_VIEW = "EquipmentModel";
        // [训][练]控件
        private UILabel mEquipTrainBtnLab;
        private GameObject mEquipTrainBtn;
        // equip的位置
        private GameObject mEquipGrid;
        // 1键强化按钮
        private GameObject mOneKeyAdvBtn;
        // 1提升按钮
        private GameObject mOneKeyUpgradeBtn;
        // 1键穿装备
        private GameObject mOneKeyDressBtn;
        public SystemDelegate.VoidDelegate OneKeyDress;
        // 角色ID
        private int mRoleId;
        private LSharpBehavior mBehavior;
        // 角色身上的装备
        Dictionary<int, HeroEquipmentInfo> mRoleEquips;
        /// <summary>
        /// Medals keyed 1 and 2; RefreshView maps slots 5 and 6 to them through i−4.
        /// </summary>
        Dictionary<int, MedalInfo> mRoleMedals;
        // 升星以后传升星以前的属性英雄
        private HeroInfo mOldHeroInfo;
        // 升星以后传升星以前的属性魂师
        private EidolonInfo mOldEidolonInfo;
        // 大师信息
        private int[] mMaster = new int[2];
        // 背景
        private UISprite bg;
        // 判断是否开启装备训练
        private bool mIsOpenEquipTrain = true;
        // 装备序列
        EquipmentNestView[] mNestView = new EquipmentNestView[6];

        /// <summary>
        /// InitModel runs first because ListenerEvent attaches clicks to the objects InitModel
        /// finds.
        /// </summary>
        public EquipmentModelView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        public static EquipmentModelView Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(EQUIPMENT_MODEL_VIEW);
            NGUIUtility.SetParent(go, parent);
            // The returned view has no role yet; Refresh must be called before the slots show
            // data.
            EquipmentModelView ctrl = BaseBehavior.GetControllerObj<EquipmentModelView>(go);

            return ctrl;
        }

        private void InitModel()
        {
            // [训][练]控件
            mEquipTrainBtnLab = mBehavior.GetLabel("equipment_train_btn_lab");
            mEquipTrainBtnLab.text = LanguageManager.GetInstance().GetText("equipment_train_btn_lab");
            bg = mBehavior.GetSprite("bottomBg");
            // The bottom background stays hidden until a one-key button is pressed.
            bg.gameObject.SetActive(false);
            mEquipTrainBtn = mBehavior.GetCtrl("equipment_train_btn");
            // equip的位置
            mEquipGrid = mBehavior.GetCtrl("EquipmentGrid");
            // 1键强化按钮
            mOneKeyAdvBtn = mBehavior.GetCtrl("oneKeyAdvBtn");
            // 1提升按钮
            mOneKeyUpgradeBtn = mBehavior.GetCtrl("oneKeyUpgradeBtn");
            // 1键穿装备
            mOneKeyDressBtn = mBehavior.GetCtrl("oneKeyDressBtn");

            EventNotificationCenter.GetInstance().AddListener<int>("hero_model_chang_equipment", RefreshCurRole);

            // The one-key buttons are hidden when EquipTrainController.isOnAndTrain is false; the
            // flag is read only here, at construction.
            if (!EquipTrainController.isOnAndTrain)
            {
                this.mOneKeyAdvBtn.SetActive(false);
                this.mOneKeyUpgradeBtn.SetActive(false);
                this.mOneKeyDressBtn.SetActive(false);
            }

        }

        private void RefreshCurRole(int id)
        {
            // Broadcasts for other roles are ignored.
            if (id == mRoleId)
            {
                Refresh(id);
            }
        }


        public void InitLocalItems()
        {
            // Adopts nests already under the grid; more than six children would overflow
            // mNestView.
            for (int i = 0; i < mEquipGrid.transform.childCount; ++i)
            {
                GameObject nest = mEquipGrid.transform.GetChild(i).gameObject;
                EquipmentNestView nestView = BaseBehavior.GetControllerObj<EquipmentNestView>(nest);
                mNestView[i] = nestView;
            }
        }

        // 隐藏名字
        public void HideName()
        {
            // Every entry of mNestView must be set by InitLocalItems or RefreshView first, or the
            // loop hits a null.
            foreach (EquipmentNestView item in mNestView)
            {
                item.HideName();
            }
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("hero_model_chang_equipment", RefreshCurRole);
        }

        // 监听事件
        private void ListenerEvent()
        {
            UIEventListener.Get(mEquipTrainBtn).onClick = OnClickEquipTrain;
            // 1键强化
            UIEventListener.Get(mOneKeyAdvBtn).onClick = OnOneKeyAdv;
            // 1键提升
            UIEventListener.Get(mOneKeyUpgradeBtn).onClick = OnOneKeyUpgrade;
            // 1键穿装备
            UIEventListener.Get(mOneKeyDressBtn).onClick = OnOneKeyDress;
        }

        // 刷新
        public void Refresh(int roleId)
        {
            mRoleId = roleId;
            // The flag starts true, and RefreshView clears it when any slot is empty.
            mIsOpenEquipTrain = true;
            RefreshData();
            mBehavior.StartCoroutine(RefreshView());

        }

        // 数据刷新
        private void RefreshData()
        {
            mRoleEquips = HeroManager.GetInstance().GetEquipmentInfoById(mRoleId);
            mRoleMedals = MedalManager.GetInstance().GetRoleMedalDataByEidolonID(mRoleId);
        }

        // 刷新装备和勋章格子
        private IEnumerator RefreshView()
        {
            // Waits one frame before touching the slot views.
            yield return 0;
            // i runs from 1 to 6. Slots 1–4 read mRoleEquips[i], and slots 5–6 read
            // mRoleMedals[i−4]. Example: i=5 fills mNestView[4] from mRoleMedals[1].
            for (int i = 1; i < mNestView.Length + 1; i++)
            {
                if (mNestView[i - 1] == null)
                {
                    // A missing slot view is created on demand under the grid.
                    EquipmentNestView nestview = EquipmentNestView.Create(mEquipGrid, mRoleId);
                    mNestView[i - 1] = nestview;
                }
                if (i > 4)
                {
                    mNestView[i - 1].Refresh(mRoleId, i, null, mRoleMedals[i - 4]);
                    RefreshEquipTrainStat(mRoleMedals[i - 4]);
                    // The frame is shown for medal slots and hidden for equipment slots.
                    mNestView[i - 1].ActiveFrame(true);
                    mNestView[i - 1].ChangeEidolonId(mRoleId);
                    continue;
                }
                mNestView[i - 1].Refresh(mRoleId, i, mRoleEquips[i], null);
                mNestView[i - 1].ActiveFrame(false);
                RefreshEquipTrainStat(mRoleEquips[i]);
                mNestView[i - 1].ChangeEidolonId(mRoleId);
            }
            mEquipGrid.GetComponent<UIGrid>().Reposition();
        }
        // 获取大师属性
        public void GetMasterValue(int roleId)
        {
            // Records the advance and pithy levels before the request; ShowLevelUpMaster compares
            // them with the new levels after success.
            mMaster[0] = HeroManager.GetInstance().GetHeroAdvanceLevel(roleId);
            mMaster[1] = HeroManager.GetInstance().GetHeroPithyLevel(roleId);
        }

        // 1键强化
        public void OnOneKeyAdv(GameObject go)
        {
            // Snapshots the old hero or eidolon info before sending, so SuccessUpgrade can
            // broadcast old against new properties.
            GetOldInfo();
            bg.gameObject.SetActive(true);
            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig(NavigationId.EquipIntensify);
            if (stepData != null)
            {
                // When the guide condition fails, the request is not sent, but the background has
                // already been shown.
                if (!GuideCondition.IsFulfil(stepData.conditionConfig, true))
                    return;
            }
            GetMasterValue(mRoleId);
            // SuccessUpgrade handles the reply and DoFail handles an error status.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_ONEKEYINTENSIFY,
                    SuccessUpgrade, DoFail);
            cmd.AddField("charactorId", mRoleId);
            SocketManager.GetInstance().Send(cmd);
        }

        // 1键提升
        public void OnOneKeyUpgrade(GameObject go)
        {
            GetOldInfo();
            bg.gameObject.SetActive(true);
            GetMasterValue(mRoleId);
            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig(NavigationId.EquipIntensify);
            if (stepData != null)
            {
                // This uses the same guide step as one-key strengthen, but passes false as the
                // second argument.
                if (!GuideCondition.IsFulfil(stepData.conditionConfig, false))
                    return;
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_ONEKEYUPGRADE,
                    SuccessUpgrade, DoFail);
            cmd.AddField("charactorId", mRoleId);
            SocketManager.GetInstance().Send(cmd);
        }

        // upgrade成功后的函数
        public void SuccessUpgrade(JsonValue json)
        {

            //播放音效
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/equip_up");
            //把返回的物品更新到背包
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            //刷新新的装备到人物身上  
            if (mRoleId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                // Compares the hero info held before applying the reply with one built from the
                // reply.
                HeroPropWeakTipAction.Create(HeroManager.GetInstance().GetHeroInfo(), new HeroInfo(json));

                HeroInfo newHeroInfo = new HeroInfo(json);
                // mOldHeroInfo is the snapshot GetOldInfo took before the request.
                EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleJson(), newHeroInfo.GetBattleJson());
                HeroManager.GetInstance().HeroInfoPropChange(newHeroInfo);
                // Reloads the hero's suit data from the reply.
                HeroManager.GetInstance().InitHeroEquipData(json.Get("hero").Get("suit"));
            }
            else
            {
                // The role is not the main hero, so the reply's "eidolon" part rebuilds that
                // eidolon's info and equipment.
                EidolonInfo newEidolonInfo = new EidolonInfo();
                newEidolonInfo.Init(json.Get("eidolon"));
                EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldEidolonInfo.GetBattleProp().GetPropJson(), newEidolonInfo.GetBattleProp().GetPropJson());

                EidolonManager.GetInstance().ChangeEidolonInfo(newEidolonInfo);
                HeroManager.GetInstance().RefreshEidolonEquipData(json.Get("eidolon"));
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", newEidolonInfo.GetEidolonID());

            }

            // The slot keys are copied into a four-element array; CopyTo throws if the dictionary
            // holds more than four keys.
            int[] equipSlotArr = new int[4];
            HeroManager.GetInstance().GetEquipmentInfoById(mRoleId).Keys.CopyTo(equipSlotArr, 0);
            foreach (int curSlot in equipSlotArr)
            {
                // Empty slots are skipped; only equipped items have their properties recomputed.
                if (HeroManager.GetInstance().GetEquipmentInfoById(mRoleId)[curSlot] != null)
                {
                    HeroManager.GetInstance().ChangeEquipmentProp(HeroManager.GetInstance().GetEquipmentInfoById(mRoleId)[curSlot]);
                }
            }
            mBehavior.StartCoroutine(RefreshView());
            // Passes the pre-upgrade levels from GetMasterValue.
            new HeroEquipmentPutOffAction().ShowLevelUpMaster(mRoleId, mMaster[0], mMaster[1]);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
        }

        public void DoFail(JsonValue json)
        {
            // Status 4018 and 4019 show different tips; any other failure status shows nothing.
            if (json.Get("sc").GetInt() == 4018)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_adv"), true);
            }
            else if (json.Get("sc").GetInt() == 4019)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_upg"), true);
            }
        }

        // 1键穿装备
        public void OnOneKeyDress(GameObject go)
        {
            bg.gameObject.SetActive(true);

            //检查开启等级
            int openLevel = GlobalConfig.GetInstance().equipOpenLevel;
            // Example: if equipOpenLevel is 20 and the hero is level 15, the tip shows 20 and
            // nothing is equipped.
            if (openLevel > HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("equip_sys_open_level"), openLevel), true);
                return;
            }

            List<string> medalList = new List<string>();
            // Medals are considered only at medalOpenLevel or above, one best medal per category 1
            // and 2, with duplicate ids skipped.
            if (HeroManager.GetInstance().GetLevel() >= GlobalConfig.GetInstance().medalOpenLevel)
            {
                for (int i = 1; i <= 2; i++)
                {
                    MedalInfo info = MedalManager.GetInstance().GetBestMedalByCategory(i, mRoleId);
                    if (info != null && !medalList.Contains(info.GetId()))
                    {
                        medalList.Add(info.GetId());
                    }
                }
            }

            // Shows a tip and stops only when there is neither a better equipment item nor a medal
            // to wear.
            if (HeroManager.GetInstance().GetBestEquips(mRoleId).Count <= 0 && medalList.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_equipment_to_dress"), true);
                return;
            }

            HeroEquipmentPutOffAction action = new HeroEquipmentPutOffAction();
            // The callback redraws the view after the equipment is put on.
            action.InitAutoPutOnAction(HeroManager.GetInstance().GetBestEquips(mRoleId), mRoleId, () =>
            {
                //刷新穿装备之后的样子
                Refresh(mRoleId);
            });
            action.AutoPutOnEquipments();

            // Medals use a separate action with its own refresh callback, so Refresh can run once
            // per action.
            if (HeroManager.GetInstance().GetLevel() >= GlobalConfig.GetInstance().medalOpenLevel)
            {
                HeroEquipmentPutOffAction medalAction = new HeroEquipmentPutOffAction();
                medalAction.InitAutoPutOnAction(medalList, mRoleId, () =>
                {
                    //刷新穿装备之后的样子
                    Refresh(mRoleId);
                });
                medalAction.AutoPutOnMedal();
            }
        }

        // 刷新装备训练
        public void RefreshEquipTrainStat(HeroEquipmentInfo info)
        {
            // This only clears the flag and never sets it back, so callers reset it to true before
            // checking the slots.
            if (info == null)
            {
                mIsOpenEquipTrain = false;
            }
        }

        // 刷新装备训练
        public void RefreshEquipTrainStat(MedalInfo info)
        {
            if (info == null)
            {
                mIsOpenEquipTrain = false;
            }
        }

        // 打开大师详细界面
        public void OnClickEquipTrain(GameObject go)
        {
            // Reloads the data and resets the flag so each click judges the current equipment.
            RefreshData();
            mIsOpenEquipTrain = true;
            // 每次点击都进行重新判定
            for (int i = 1; i < mRoleEquips.Count + 1; i++)
            {
                RefreshEquipTrainStat(mRoleEquips[i]);
            }
            if (mIsOpenEquipTrain)
            {
                EquipmentMasterPanelController.Create(mRoleId);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("strength_master_cant_open"), true);
            }
        }

        // 获取pot变更以前的信息
        private void GetOldInfo()
        {
            // The role is the main hero when its id equals the hero's charactor id; otherwise the
            // eidolon info is looked up by that id.
            if (mRoleId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            }
            else
            {
                mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mRoleId);
            }
        }
    }
}
