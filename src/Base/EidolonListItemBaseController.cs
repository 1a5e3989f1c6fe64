/*
 * Base for one eidolon list entry. The constructor calls the virtual InitStart, which finds the
 * star label, icon parent and tip object, hides the tip and routes clicks on the entry to
 * OnClickItem. InitShowInfo then stores the id, loads its config and fills the stars and icon.
 * OnClickItem branches on state_ to open the stone's get-path panel, call SendOnSummon, or call
 * OnItem, and the last two are empty hooks here.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

namespace Base
{
    /// <summary>
    /// 英灵列表基类
    /// </summary>
    public class EidolonListItemBaseController
    {
        protected const int EIDOLON_SPACE = 100;
        protected const int STONE_SPACE = 140;
        private const string PLAYER_ICON_GRAY = "player_icons_gray_atlas";
        private const string PLAYER_ICON = "player_icons_atlas";

        public UILabel starParentObj_;
        public GameObject iconParent_;

        public GameObject eidolonIcon_;
        /// <summary>
        /// Defaults to canSummon, the enum's zero value, until assigned, so an untouched entry
        /// routes clicks to SendOnSummon.
        /// </summary>
        protected EidolonState state_;
        protected GameObject tagObj;
        protected GameObject mTipShowObj;
        protected LSharpBehavior behavior_;
        protected int eidolonId_;
        private EidolonConfig config_;
        /// <summary>
        /// 构造方法
        /// </summary>
        public EidolonListItemBaseController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }
        public EidolonListItemBaseController()
        {
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor's
        /// body; tagObj is the entry's first child.
        /// </summary>
        public virtual void InitStart()
        {
            tagObj = behavior_.gameObject.transform.GetChild(0).gameObject;
            starParentObj_ = behavior_.GetLabel("eidolon_list_star_parent");
            iconParent_ = behavior_.GetCtrl("eidolon_list_icon_parent");
            eidolonIcon_ = behavior_.GetCtrl("eidolon_list_item_icom_sprite");
            mTipShowObj = behavior_.GetCtrl("eidolon_info_tip");
            mTipShowObj.SetActive(false);

            UIEventListener.Get(behavior_.gameObject).onClick = OnClickItem;
        }

        /// <summary>
        /// 当前条目显示显示信息
        /// </summary>
        /// <param name="eidolonId"></param>  英灵id
        public virtual void InitShowInfo(int eidolonId)
        {
            eidolonId_ = eidolonId;
            // config_ is read later by OnClickItem and SortEidolonList, so InitShowInfo must run
            // before either.
            config_ = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
            starParentObj_.text = BJUtility.CreateQualityStarMini(config_.GetQuality());
            KnapsackIconView iconView = iconParent_.GetComponent<KnapsackIconView>();
            iconView.Refresh(eidolonId_, false);
        }

        /// <summary>
        /// Appends a sort key to obj.name: the zero-padded level gap, the star gap, the nature,
        /// then the id. Example: max level 100, level 35, max star 5 and star 3 give "065" then
        /// "2"; higher levels and stars give smaller digits, so they sort first by name.
        /// </summary>
        public void SortEidolonList(GameObject obj)
        {
            EidolonInfo _info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId_);
            obj.name += string.Format("{0:000}", GlobalConfig.GetInstance().GetEidolonMaxLevel() - _info.GetLevel());
            obj.name += GlobalConfig.GetInstance().GetEidolonMaxStar() - _info.GetStar();  
            obj.name += config_.GetNature(); 
            obj.name += _info.GetEidolonID();
        }

        /// <summary>
        /// 发送招募消息
        /// </summary>
        public virtual void SendOnSummon() 
        {

        }

        /// <summary>
        /// 事件分发
        /// </summary>
        public virtual void OnItem() 
        {

        }
        /// <summary>
        /// 点击
        /// </summary>
        public void OnClickItem(GameObject go)
        {
            if (state_ == EidolonState.stone)
            {
                GetPathPanelController.Create(config_.GetEidolonStoneId(eidolonId_));
            }
            else if(state_ == EidolonState.canSummon)
            {
                SendOnSummon();
            }
            else
            {
                OnItem();
            }
        }

        /// <summary>
        /// 获取图集
        /// </summary>
        public string GetAtlas(bool isGray)
        {
            return isGray ? PLAYER_ICON : PLAYER_ICON_GRAY;
        }

        public enum EidolonState
        {
            canSummon,//该状态 最小    可招募
            normal,     //最多   等于
            stone,        //少     背包里没有数量
        }
    }
}
