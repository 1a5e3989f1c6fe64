/*
 * Answers questions about one equipment piece or medal for the tip views, and starts put-on and
 * take-off actions. RefreshData must run first: it reloads HeroEquipTipData for the id and caches
 * its HeroEquipTipModel, which most getters read. A model holds either hero equipment info or
 * medal info; the name and wearer lookups check for equipment first and fall back to the medal.
 * OnPutOnEquipment, OnAutoPutOnEquipment and OnGetOffEquipment go through
 * HeroEquipmentPutOffAction, while PutOnEquip and GetOffEquip update the data object and the
 * model's info controller directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Base
{
    public class HeroEquipTipBLL
    {
        /// <summary>
        /// Created once per BLL, and receives the put-on, auto put-on and take-off requests.
        /// </summary>
        private HeroEquipmentPutOffAction mEquipAction;
        private HeroEquipTipData mEquipTipData;
        private HeroEquipTipModel mEquipTipModel;

        public HeroEquipTipBLL()
        {
            mEquipAction = new HeroEquipmentPutOffAction();
            mEquipTipData = new HeroEquipTipData();
        }

        /// <summary>
        /// Replaces the cached model. Getters that read mEquipTipModel need this to have run at
        /// least once.
        /// </summary>
        public void RefreshData(string equipId)
        {
            mEquipTipData.RefreshData(equipId);
            mEquipTipModel = mEquipTipData.GetEquipTipModel();
        }

        public HeroEquipmentInfo GetEquipInfo()
        {
            return mEquipTipModel.HeroEquipInfo;
        }
        public MedalInfo GetMedalInfo()
        {
            return mEquipTipModel.MedalInfo;
        }

        /// <summary>
        /// Reads equipment info only, so the model must not hold a medal.
        /// </summary>
        public int GetLvLimit()
        {
            return mEquipTipModel.HeroEquipInfo.GetLimitLv();
        }
        /// <summary>
        /// 返回装备名字或者奖章名字
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            if (GetEquipInfo() != null)
            {
                return GetEquipInfo().GetName();
            }
            else
            {
                return GetMedalInfo().GetName();
            }
        }
        /// <summary>
        /// 从数据中获取装备的穿戴对象,不为0时并且角色为英雄返回英雄角色名字
        /// </summary>
        /// <returns></returns>
        public string GetDressName()
        {
            // A wearer id of 0 means the item is not worn and yields an empty string. The hero's
            // own character id yields the player's name. Any other id is looked up as an eidolon,
            // and its localized name is returned.
            int charactorId = 0;
            if (GetEquipInfo() != null)
            {
                charactorId = mEquipTipData.GetEquipDressRole(GetEquipInfo().GetId());
            }
            else
            {
                charactorId = mEquipTipData.GetEquipDressRole(GetMedalInfo().GetId());
            }
            if (charactorId == 0)
            {
                return string.Empty;
            }
            else if (charactorId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return PlayerInfo.GetInstance().GetName();
            }
            else
            {
                return LanguageManager.GetInstance().GetText(EidolonManager.GetInstance().GetEidolonConfig(charactorId).GetName());
            }
        }

        /// <summary>
        /// 返回装备所属套装名称
        /// </summary>
        /// <returns></returns>
        public string GetSuitName()
        {
            // Equipment only; the suit config's name is a language key.
            string suitNameKey= mEquipTipModel.HeroEquipInfo.GetSuitConfig().GetName();
            return LanguageManager.GetInstance().GetText(suitNameKey);
        }

        /// <summary>
        /// 判断等级是否达到穿戴装备的限制
        /// </summary>
        /// <returns></returns>
        public bool IsCannotPutOn()
        {
            // True when the required level is above the hero's level, so equal levels allow
            // putting the piece on. E.g. limit 30 with hero level 29 returns true.
            if (mEquipTipModel.HeroEquipInfo.GetLimitLv() > HeroManager.GetInstance().GetLevel())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 脱下装备时英雄的装备栏已满
        /// </summary>
        /// <returns></returns>
        public bool IsCannotGetOff()
        {
            // Depends only on the hero's equipment store, not on this item.
            return HeroManager.GetInstance().JudgeEquipmentIsFull();
        }

        /// <summary>
        /// 相同部位上已穿戴的装备id,找到它让它脱下来，使用者负责判断字符串为空
        /// </summary>
        /// <returns></returns>
        public string GetSameCategoryEquipId()
        {
            return mEquipTipModel.SameCategoryDressedEquipId;
        }
        /// <summary>
        /// 装备是否已经被穿戴
        /// </summary>
        /// <returns></returns>
        public bool IsDressed()
        {
            return mEquipTipModel.IsDressed;
        }

        /// <summary>
        /// 获取装备是否套装的穿戴文字
        /// </summary>
        /// <returns></returns>
        public string SuitIsDressText()
        {
            // A worn item gets the text for an empty key. An item that is not worn gets the
            // already-have text when IsCannotAutoPutOn is false, and the "suit_no_full" key
            // otherwise.
            string textKey = string.Empty;
            if (!IsDressed())
            {
                if (!IsCannotAutoPutOn())
                {
                    textKey = LanguageHeroInfoKey.hero_equipment_alreadyhave_label.ToString();
                }
                else
                {
                    textKey = "suit_no_full";
                }
            }
            return LanguageManager.GetInstance().GetText(textKey);
        }

        /// <summary>
        /// 获取装备的套装ID数组
        /// </summary>
        /// <returns></returns>
        public int[] GetEquipSuitIcons()
        {
            return mEquipTipModel.EquipSuitIcons;
        }

        public int[] GetMedalIcons()
        {
            return mEquipTipModel.MedalIcons;
        }
        /// <summary>
        /// 找到已经在背包或者奖章背包中存在的其他组合装备
        /// </summary>
        /// <returns></returns>
        public int[] FindAlreadyHaveKnapsackEquips()
        {
           
            // Each call returns a new array built from the model's list.
            return mEquipTipModel.AlreadyHaveEquips.ToArray();
        }
        /// <summary>
        /// 找到已经在身上穿戴的其他组合装备
        /// </summary>
        /// <returns></returns>
        public int[] FindDressedEquips()
        {
            // Each dressed id is converted with GlobalConfig.ConvertEquipId, and the suit tip
            // looks the results up among its icon ids.
            return ConvertEquips(mEquipTipData.GetDressedEquips());
        }

        private int[] ConvertEquips(List<int> equips)
        {
            int[] result = new int[equips.Count];
            for (int i = 0; i < equips.Count; i++)
            {
                int curEquipId = equips[i];
                result[i] = GlobalConfig.ConvertEquipId(curEquipId);
            }
            return result;
        }

        /// <summary>
        /// 不能自动穿戴，所有能否组合部分都没有的，
        /// </summary>
        /// <returns></returns>
        public bool IsCannotAutoPutOn()
        {
            // Returns false only when at least six pieces are owned and every suit icon id is
            // among them. Owning 5 pieces returns true at once; owning 6 with one icon id missing
            // returns true inside the loop.
            if (mEquipTipModel.AlreadyHaveEquips.Count < 6)
            {
                return true;
            }
            for(int i=0;i<mEquipTipModel.EquipSuitIcons.Length;i++)
            {
                if (!mEquipTipModel.AlreadyHaveEquips.Contains(mEquipTipModel.EquipSuitIcons[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public void OnPutOnEquipment()
        {
            mEquipAction.PutOnEquipment(false);
        }

        private void ExecutePutOnEquip()
        {
            if (mEquipTipModel.SameCategoryDressedEquipId != string.Empty)
            {
                //先脱下强制脱下已经穿戴的同类型装备
                GetOffEquip(mEquipTipModel.SameCategoryDressedEquipId, false);
            }
            //穿戴装备
            PutOnEquip(mEquipTipModel.HeroEquipInfo.GetId(),true);
        }
        public void OnAutoPutOnEquipment()
        {
            // Nothing is requested when the model lists no pieces to auto put on.
            if (mEquipTipModel.AutoPutOnEquips.Count <= 0)
            {
               return;
            }
            mEquipAction.AutoPutOnEquipments();
        }
        private void OnAutoPutOnEquips()
        {
            // For each listed piece, a worn piece of the same category is taken off and the new
            // piece put on, both without refreshing. A single RefreshEquipData at the end redraws
            // once.
            for (int i = 0; i < mEquipTipModel.AutoPutOnEquips.Count; i++)
            {
                string curEquipId = mEquipTipModel.AutoPutOnEquips[i];
                //查找到同类型
                string sameCategoryEquip = mEquipTipData.SameCategoryDressedEquip(curEquipId);
                if (sameCategoryEquip != string.Empty)
                {
                    GetOffEquip(sameCategoryEquip, false);
                }
                //穿戴装备
                PutOnEquip(curEquipId, false);
            }
            mEquipTipModel.InfoController.RefreshEquipData();
        }

        public void PutOnEquip(string equipId, bool isRefreshData = true)
        {
            // The piece is read from the knapsack, the data object is updated, and then the info
            // controller is told; isRefreshData is passed through.
            HeroEquipmentInfo info = HeroManager.GetInstance().GetKnapsackEquipById(equipId);
            mEquipTipData.RefreshDataByPutOnEquip(info);
            mEquipTipModel.InfoController.PutOnEquipment(info, isRefreshData);
        }

        public void GetOffEquip(string equipId,bool isRefreshData=true)
        {
            // The worn piece is looked up with GetHeroInfoById, in contrast to the knapsack lookup
            // in PutOnEquip.
            HeroEquipmentInfo info = HeroManager.GetInstance().GetHeroInfoById(equipId);
            mEquipTipData.RefreshDataByGetOffEquip(info);
            mEquipTipModel.InfoController.GetOffEquipment(info, isRefreshData);
        }

        private void ExecuteGetOffEquip()
        {
            string id = mEquipTipModel.HeroEquipInfo.GetId();
            GetOffEquip(id,true);
        }

        public void OnGetOffEquipment()
        {
            mEquipAction.GetOffEquipment(false);
        }

        public List<HeroSuitInfoConfig> GetCurEquipSuitInfos()
        {
            return mEquipTipData.GetCurEquipSuitInfos();
        }

    }

}
