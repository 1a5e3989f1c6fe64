/*
 * Drives one entry in a list of portraits on a promotion screen. It binds either an eidolon
 * (InitE) or the player's own hero (InitH) to a prefab, shows level, stars, icon, a selection
 * highlight and a tip marker, and passes clicks to the owning PromoteController. Both init methods
 * fetch the child controls before InitItem fills them, so InitItem and SetTip rely on one of those
 * methods having run first. Each init subscribes SetTip to the "eidolon_is_can_promote" event, and
 * OnDestroy removes that subscription. SetTip refreshes the entry only when the event's id matches
 * mId, and for eidolons it rereads the data from EidolonManager.
 */
using UnityEngine;

namespace Base
{
    public class PromoteItemController
    {
        public UILabel eidolonLevel_;
        public UILabel starItem_;
        public GameObject eidolonIconParent_;
    
    
        /// <summary>
        /// Looked up once in the constructor. It is shown when the eidolon is in the attack team,
        /// and always for the hero entry.
        /// </summary>
        private GameObject mUpObj = null;
        private LSharpBehavior behavior_;
        private KnapsackIconView iconView_;
        private EidolonInfo info_;
        private PromoteController awakeC_;
        /// <summary>
        /// Id of the bound character: the eidolon id from InitE, the hero's charactor id from
        /// InitH, or 0 for an empty slot. SetTip, InitItem and OnThisItem all compare against it.
        /// </summary>
        private int mId;
        private GameObject tipIcon = null;

        /// <summary>
        /// Rune ids followed by the rune level, built by GetRuneString. SetTip compares the old and
        /// new keys to decide whether the icon must be refreshed.
        /// </summary>
        private string tipString = string.Empty;

        public PromoteItemController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            // Fetched here rather than in the init methods, so InitE and InitH can both toggle it.
            this.mUpObj = behavior.GetCtrl("up_obj");

        }

        public GameObject gameObject
        {
            get {
                return behavior_.gameObject;
            }
        }

        /// <summary>
        /// With null info the slot becomes an empty placeholder named "9999". The method then
        /// returns before it stores awakeC, fetches the labels or subscribes, so none of the later
        /// members are ready for that entry.
        /// </summary>
        public void InitE(EidolonInfo info,PromoteController awakeC)
        {
            this.info_ = info;

            if (null != info_)
            {
                mId = info_.GetEidolonID();
                // The GameObject is renamed to the eidolon id. Empty slots are named "9999" and
                // the hero entry "0".
                behavior_.gameObject.name = mId.ToString();

                behavior_.GetCtrl("EidolonObj").SetActive(true);

                behavior_.GetCtrl("noneIcon").SetActive(false);
            }
            else
            {
                mId = 0;
                behavior_.gameObject.name = "9999";

                behavior_.GetCtrl("EidolonObj").SetActive(false);

                behavior_.GetCtrl("noneIcon").SetActive(true);

                return;
            }
            awakeC_ = awakeC;
            // Compares with the id the controller is currently showing. On a match the toggle is
            // set on and its Start is called so it takes that state at once, and the selected
            // background is shown.
            if ( mId == awakeC_.GetCurEidolonId())
            {
                behavior_.GetComponent<UIToggle>().value = true;
                behavior_.GetComponent<UIToggle>().Start();
                //初始化显示选中头像
                behavior_.GetCtrl("eidolon_list_item_bg_selected").SetActive(true);
            }
            else
            {
                //不显示选中头像
                behavior_.GetCtrl("eidolon_list_item_bg_selected").SetActive(false);
            }

            eidolonIconParent_ = behavior_.GetCtrl("awake_Icon_parent");
            eidolonLevel_ = behavior_.GetLabel("awake_eidolon_item_level");
            starItem_= behavior_.GetLabel("awake_eidolon_star_item");
            tipIcon = behavior_.GetCtrl("awake_tip_icon");
            
            // The up marker shows whether EmbattleManager lists this eidolon id in the attack
            // team.
            if (EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(info.GetEidolonID()))
            {
                this.mUpObj.SetActive(true);
            }
            else
            {
                this.mUpObj.SetActive(false);
            }
            // Hidden here; the SetTip call below decides whether it appears.
            tipIcon.SetActive(false);

            UIEventListener.Get(behavior_.gameObject).onClick = OnThisItem;
            //监听角色升级推送
            EventNotificationCenter.GetInstance().AddListener<int,bool>("eidolon_is_can_promote",SetTip);
            // Seeds the marker with the current can-promote flag from EidolonTipManager, so it is
            // correct before any event arrives.
            SetTip(info.GetEidolonID(),EidolonTipManager.GetInstance().GetIsCanPromoteById(null != info?info.GetEidolonID():0));
        
            InitItem();
        }

        /// <summary>
        /// Hero counterpart of InitE. info_ stays unset, so InitItem and SetTip take their hero
        /// branches, which read from HeroManager whenever mId equals the hero's charactor id.
        /// </summary>
        public void InitH(HeroInfo heroInfo, PromoteController awakeC)
        {
            behavior_.gameObject.name = "0";
            mId = heroInfo.GetCharactorId();
            awakeC_ = awakeC;
            if (mId == awakeC_.GetCurEidolonId())
            {
                behavior_.GetComponent<UIToggle>().value = true;
                behavior_.GetComponent<UIToggle>().Start();
                //初始化显示选中头像
                behavior_.GetCtrl("eidolon_list_item_bg_selected").SetActive(true);
            }
            else
            {
                //不显示选中头像
                behavior_.GetCtrl("eidolon_list_item_bg_selected").SetActive(false);
            }
            
            eidolonIconParent_ = behavior_.GetCtrl("awake_Icon_parent");
            eidolonLevel_ = behavior_.GetLabel("awake_eidolon_item_level");
            starItem_= behavior_.GetLabel("awake_eidolon_star_item");
            tipIcon = behavior_.GetCtrl("awake_tip_icon");
            this.mUpObj.SetActive(true);
            tipIcon.SetActive(false);
            
            UIEventListener.Get(behavior_.gameObject).onClick = OnThisItem;
            //监听角色升级推送
            EventNotificationCenter.GetInstance().AddListener<int,bool>("eidolon_is_can_promote",SetTip);
            // For the hero, the initial tip state comes from HeroDataManager.IsPromote rather than
            // EidolonTipManager.
            SetTip(heroInfo.GetCharactorId(),HeroDataManager.GetInstance().IsPromote());
            InitItem();
        }
        
        /// <summary>
        /// Must be called when the entry goes away, to undo the AddListener made by InitE or InitH.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int,bool>("eidolon_is_can_promote",SetTip);
        }



        /// <summary>
        /// 选择本个子控件
        /// </summary>
        /// <param name="go">Go.</param>
        public void OnThisItem(GameObject go)
        {
            //点击左侧精灵，初始化该精灵信息
            if(mId == 0)
            {
                // mId 0 is the empty placeholder from InitE, which has no controller to notify.
                return;
            }
            // The hero entry asks the controller to show the player; any other entry passes its
            // eidolon info.
            if(mId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                awakeC_.OnPlayerInit(null);
            }
            else
            {
                awakeC_.RefreshEidolonModleText(this.info_);
            }
        }
        /// <summary>
        /// 初始化icon,和信息
        /// </summary>
        private void InitItem()
        {
            starItem_.text = string.Empty;
            if(mId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                eidolonLevel_.text = HeroManager.GetInstance().GetLevel().ToString();
                starItem_.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
            }
            else
            {
                eidolonLevel_.text = info_.GetLevel().ToString();
                starItem_.text = BJUtility.CreateQualityStarMini(info_.GetStar());
            }
            // Unity's bool conversion makes this true when the view is null or destroyed, so the
            // lookup is repeated after destruction.
            if (!iconView_)
            {
                iconView_ = eidolonIconParent_.GetComponent<KnapsackIconView>();
            }
            iconView_.Refresh(mId, false);
        }

        public GameObject GetGameObject()
        {
            return behavior_.gameObject;
        }

        /// <summary>
        /// Ignores events for other ids. For the hero it always updates the marker, the icon and
        /// the labels. For an eidolon it acts only when EidolonManager has a tip handler for the
        /// id, and otherwise it just hides the marker.
        /// </summary>
        private void SetTip(int id,bool istip)
        {
            if(behavior_ == null)
            {
                return;
            }
            if (this.mId == id)
            {
                if(mId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    if(tipIcon != null)
                    {
                        tipIcon.SetActive(istip);
                    }
                    if (iconView_)
                    {

                        iconView_.Refresh(mId, false);
                    }
                    eidolonLevel_.text = HeroManager.GetInstance().GetLevel().ToString();
                    starItem_.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
                }
                else
                {
                    EidolonInfoTipHandler mInfoTipHandler = EidolonManager.GetInstance().GetTipHandler(id);
                    string oldTipString = this.tipString;
                    if(mInfoTipHandler != null)
                    {
                        if(tipIcon != null)
                        {
                            tipIcon.SetActive(istip);
                        }
                        // Reloads info_ from EidolonManager so that level, star and runes reflect
                        // the change that raised the event.
                        info_ = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(info_.GetEidolonID());
                        this.GetRuneString(info_);
                        // The icon is refreshed only when the rune ids or the rune level changed.
                        // The level and star labels are rewritten every time.
                        if (iconView_ && oldTipString != this.tipString)
                        {

                            iconView_.Refresh(info_.GetEidolonID(), false);
                        }
                        eidolonLevel_.text = info_.GetLevel().ToString();
                        starItem_.text = BJUtility.CreateQualityStarMini(info_.GetStar());
                    }
                    else
                    {
                        if(tipIcon != null)
                        {
                            tipIcon.SetActive(false);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Appends every rune id in the enumeration order of the rune dictionary's Values, then the
        /// rune level. For example, runes 101 and 205 with level 3 give "1012053". With no runes
        /// the key is just the level.
        /// </summary>
        private void GetRuneString(EidolonInfo mInfo)
        {
            this.tipString = string.Empty;
            foreach (EidolonRuneInfo mRuneInfo in mInfo.GetRuneInfo().Values)
            {
                tipString = tipString + mRuneInfo.GetId();

            }

            tipString = tipString +  mInfo.GetRuneLv();
        }

    }
}
