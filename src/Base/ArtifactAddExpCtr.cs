/*
 * Drives the artifact experience panel: it lists experience items taken from the
 * "artifactExpTypeInfo" config, tracks which one is selected, and turns a button press into a
 * level-up request. InitPanel builds or refreshes the item list and selects the first item the
 * player holds; SetCurrItem then sets the look of both level buttons through IsCanAddOneLv. Both
 * buttons call AddExp_, which works out how many items reach the target level and sends them to
 * the server. UseExpSuccess applies the reply, shows a level-up tip when the level changed, and
 * calls InitPanel again so counts and selection stay current. The level and experience fields are
 * shared state written by AddExp_, IsCanAddOneLv and UseExpSuccess.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class ArtifactAddExpCtr
    {
        private const string TAB_PREFAB_NAME = "yxshengji_effect";
        private GameObject itemParent;
        private GameObject preItem;
        private LSharpBehavior mBehavior;
        //界面显示的神器的UID
        private string mArtifactUid;
        private float mNextLevelNeedExpNum;//下级升级经验
        private int mNextLevel;//下级
        /// <summary>
        /// Artifact level read fresh from EidolonManager before each limit check and compared with
        /// the HeroManager level.
        /// </summary>
        private int endLevel;
        /// <summary>
        /// Level when the panel was last initialised or last levelled; UseExpSuccess subtracts it
        /// from the new level to get the levels gained, then moves it forward.
        /// </summary>
        private int startLevel;
        private GameObject oneUp, moreUp;
        private GameObject one, more;

        private ArtifactLevelCtr mParentC;
        private GameObject mLvUpPanel;
        private EidolonLvEffectController mLvUpController;
        private BJLanguageTextPair expAddText_1;
        private UILabel expAddText_10;
        private BJLanguageTextPair mExpAddText_1_1;
        private UILabel mExpAddText_10_10;
 
        //当前选择的经验道具
        public EidolonUseExpItemController curExpItem;
        /// <summary>
        /// Built once on the first InitPanel call and reused afterwards; its order follows the
        /// in-range config entries.
        /// </summary>
        private List<EidolonUseExpItemController> expItemList = new List<EidolonUseExpItemController>();

        private bool mFirstUpdate = true;

        /// <summary>
        /// Looks up the panel widgets by control name and fills the fixed label texts. It binds the
        /// single-level button to PressUpLeve1 and the multi-level button to PressUpLeveMore.
        /// </summary>
        public ArtifactAddExpCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            itemParent = mBehavior.GetCtrl("use_exp_item_parent");
            preItem = mBehavior.GetCtrl("use_exp_item_obj");
            oneUp = behavior.GetCtrl("eidolon_info_exp_one_btn");
            moreUp = behavior.GetCtrl("eidolon_info_exp_more_btn");
            one = behavior.GetCtrl("one");
            more = behavior.GetCtrl("more");
           
            expAddText_1 = behavior.GetTextPair("info_exp_add_label_1");
            expAddText_10 = behavior.GetLabel("info_exp_add_label_10");
            mExpAddText_1_1 = behavior.GetTextPair("info_exp_add_label_1_1");
            mExpAddText_10_10 = behavior.GetLabel("info_exp_add_label_10_10");
            expAddText_1.Refresh("[FFBE2BFF]1[-]");
            expAddText_10.text = LanguageManager.GetInstance().GetText("info_exp_add_label_10");
            mExpAddText_1_1.key = "info_exp_add_label_1";
            mExpAddText_1_1.Refresh("1");
            mExpAddText_10_10.text = LanguageManager.GetInstance().GetText("info_exp_add_label_10");
            mLvUpPanel = behavior.GetCtrl("lv_up_panel");

            UIEventListener.Get(oneUp).onClick = PressUpLeve1;
            UIEventListener.Get(moreUp).onClick = PressUpLeveMore;
            
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Destroys every active child of parent and leaves inactive ones, such as a hidden
        /// template, in place. Unity defers Destroy to the end of the frame, so childCount and the
        /// indices stay stable while the loop runs.
        /// </summary>
        public void DestroyChid(GameObject parent)
        {
            GameObject child;
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                child = parent.transform.GetChild(i).gameObject;

                if (child.activeSelf)
                {
                    child.SetActive(false);
                    UnityEngine.Object.Destroy(child);
                }
            }
        }

        public void OnEnable()
        {
        }

        /// <summary>
        /// AddExp_ does nothing at all without a selected item, not even a tip.
        /// </summary>
        private bool CanAddEXP()
        {
            if (curExpItem != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the artifact to show and resets startLevel to its current level. The first call
        /// creates one item controller per config entry whose type is 3111 to 3119 inclusive. Later
        /// calls re-initialise the existing controllers with the same entries instead of creating
        /// new ones. In both cases the first held item (itemNum above zero) is toggled on and
        /// selected; if none is held, both buttons get the flagged look.
        /// </summary>
        public void InitPanel(string artifactUId, ArtifactLevelCtr parentC)
        {
            mArtifactUid = artifactUId;
            var myArtifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            startLevel = myArtifactInfo.level;
            if (expItemList.Count <= 0)
            {
                // parentC is stored only on the first call, so later calls keep the first parent.
                mParentC = parentC;
                JsonValue listArray = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("artifactExpTypeInfo"));
                int type = 0;
                bool isAllNo = true;
                for (int i = 0; i < listArray.GetLength(); i++)
                {
                    type = listArray.Get(i).Get("type").GetInt();
                    if (type < 3111 || type > 3119)
                    {
                        continue;
                    }
                    var tab = EidolonUseExpItemController.Create(itemParent, preItem, listArray.Get(i),SetCurrItem);
                    // Names use the config index, not the list position, so skipped entries leave
                    // gaps: if entry 0 is out of range and entry 1 is in range, the first item is
                    // named use_exp_item_obj2.
                    tab.GetGameObject().name = "use_exp_item_obj" + (i + 1);
                    expItemList.Add(tab);
                    // isAllNo ensures only the first held item is selected; later held items are
                    // added but stay untoggled.
                    if ((tab.itemNum > 0)&&(isAllNo))
                    {
                        isAllNo = false;
                        tab.GetGameObject().GetComponent<UIToggle>().value = true;
                        SetCurrItem(tab);
                    }
                  
                }
                if (isAllNo)
                {
                    SetBtnExpAdd1(true);
                    SetBtnExpAdd10(true);
                }
               
                itemParent.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                JsonValue listArray = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("artifactExpTypeInfo"));
                int type = 0;
                bool isAllNo = true;
                // Config entries in the used type range map in order onto expItemList, so the
                // order of both lists must stay aligned.
                int n = 0;
                // The loop stops once every existing controller has been re-initialised, so
                // in-range entries beyond the first build get no controller.
                for (int i = 0; i < listArray.GetLength() && n < expItemList.Count; i++)
                {
                    type = listArray.Get(i).Get("type").GetInt();
                    if (type < 3111 || type > 3119)
                    {
                        continue;
                    }
                    int k = n++;
                    expItemList[k].Init(listArray.Get(i));
                    expItemList[k].GetGameObject().name = "use_exp_item_obj" + (i + 1);
                    if ((expItemList[k].itemNum > 0) && (isAllNo))
                    {
                        isAllNo = false;
                        expItemList[k].GetGameObject().GetComponent<UIToggle>().value = true;
                        SetCurrItem(expItemList[k]);
                    }
                  
                }
                if (isAllNo)
                {
                    SetBtnExpAdd1(true);
                    SetBtnExpAdd10(true);
                }
                itemParent.GetComponent<UIGrid>().Reposition();
            }

        }

        /// <summary>
        /// Single-level button: AddExp_(1) aims at the next level.
        /// </summary>
        public void PressUpLeve1(GameObject go)
        {
            AddExp_(1);
        }

        /// <summary>
        /// Sends one level-up request that spends only the selected item. Lv 1 targets the current
        /// level plus one; any other value targets the HeroManager level. The item count is the
        /// missing experience divided by the item's expNum, rounded up, then capped at the number
        /// held, so the request may fall short of the target. Example: 250 missing, 100 per item, 4
        /// held: 250 / 100 = 2, the remainder of 50 raises it to 3, and 3 are sent.
        /// </summary>
        private void AddExp_(int Lv)
        {

            if (CanAddEXP())
            {
                if (curExpItem.itemNum > 0)
                {
                    var mMyArtifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
                    var _info = EidolonManager.GetInstance().GetArtifactConfigById(mMyArtifactInfo.id);
                    //升级神器账号等级限制
                    endLevel = mMyArtifactInfo.level;
                    // Stops with a tip when startLevel is at or above GetHeroMaxLv, or when the
                    // current artifact level has reached the HeroManager level; nothing is sent in
                    // either case.
                    if (startLevel >= GlobalConfig.GetInstance().GetHeroMaxLv())
                    {
                        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("awake_max_level_text"), true);
                        return;
                    }
                    else if (endLevel >= HeroManager.GetInstance().GetLevel())
                    {
                        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("artifact_hero_level_tip"), true);
                        return;
                    }

                    if (Lv == 1)
                    {
                        mNextLevel = mMyArtifactInfo.level + Lv;
                    }
                    else
                    {                        
                            // Example: artifact level 10 and HeroManager level 15 give a target of
                            // 15, so one request can cover several levels.
                            mNextLevel = HeroManager.GetInstance().GetLevel();
                    }

                    var nextLevelConfig = EidolonManager.GetInstance().GetArtifactLevelConfig(_info.levelUpType, mNextLevel);
                    var currentLevelConfig = EidolonManager.GetInstance().GetArtifactLevelConfig(_info.levelUpType, mMyArtifactInfo.level);
                    // Experience still missing: the target level's needExp minus the artifact's
                    // current exp.
                    mNextLevelNeedExpNum = nextLevelConfig.needExp - mMyArtifactInfo.exp;

                    int itemNum = 0;

                    itemNum = (int)(mNextLevelNeedExpNum) / curExpItem.expNum;

                    if (((int)mNextLevelNeedExpNum % curExpItem.expNum) != 0)
                    {
                        itemNum++;
                    }

                    if (itemNum > curExpItem.itemNum)
                    {
                        itemNum = curExpItem.itemNum;
                    }

                    // Payload: materials is an array holding one {type, num} entry for the
                    // selected item, and id is the artifact UID; the reply goes to UseExpSuccess.
                    var json = JsonValue.Array();
                    var items = new JsonValue();

                    items.Add("type", curExpItem.type);
                    items.Add("num", itemNum);
                    json.Add(items);

                    var socketCommand = new SocketNetCommand(mBehavior, NetProtocol.ARTIFACT_LEVEL_UP, UseExpSuccess);
                    socketCommand.AddField("materials", json);
                    socketCommand.AddField("id", mArtifactUid);
                    SocketManager.GetInstance().Send(socketCommand);
                }
                else
                {
                    // Shown when the selected item has none left.
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("no_enough_props"), true);
                }
            }
        }

        /// <summary>
        /// -1  玩家最大等级
        /// -2  神器最大等级
        /// 0  经验道具不够
        /// 1  够升级
        /// </summary>
        /// <returns></returns>
        private int IsCanAddOneLv()
        {
            // Mirrors the single-level path of AddExp_ without sending anything. It checks the
            // limits, then compares the rounded-up item count for one level with the number held.
            // It overwrites endLevel, mNextLevel and mNextLevelNeedExpNum as a side effect, and
            // its max-level check uses GetEidolonMaxLevel.
            var mMyArtifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
            endLevel = mMyArtifactInfo.level;
            if (startLevel >= GlobalConfig.GetInstance().GetEidolonMaxLevel())
            {
                return -2;
            }
            else if (endLevel >= HeroManager.GetInstance().GetLevel())
            {
                return -1;
            }

            mNextLevel = mMyArtifactInfo.level + 1;
            var _info = EidolonManager.GetInstance().GetArtifactConfigById(mMyArtifactInfo.id);
            var nextLevelConfig = EidolonManager.GetInstance().GetArtifactLevelConfig(_info.levelUpType, mNextLevel);
            var currentLevelConfig = EidolonManager.GetInstance().GetArtifactLevelConfig(_info.levelUpType, mMyArtifactInfo.level);
            mNextLevelNeedExpNum = nextLevelConfig.needExp - mMyArtifactInfo.exp;

            int itemNum = 0;

            itemNum = (int)(mNextLevelNeedExpNum) / curExpItem.expNum;

            if (((int)mNextLevelNeedExpNum % curExpItem.expNum) != 0)
            {
                itemNum++;
            }

            if (itemNum > curExpItem.itemNum)
            {
                // Example: 150 missing at 100 per item needs 2 items, so with 1 held the result is
                // 0.
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Multi-level button: any argument other than 1 makes AddExp_ aim at the HeroManager
        /// level.
        /// </summary>
        public void PressUpLeveMore(GameObject go)
        {
            AddExp_(0);
        }

        private void UseExpSuccess(JsonValue json)
        {
            // Replies whose sc is not zero are ignored. Otherwise the returned artifact is stored,
            // then the returned eidolon or, failing that, hero data, before the new level is read
            // back.
            if (json.Get("sc").GetInt() != 0)
            {
                return;
            }

            RewardManager.GetInstance().ProcessCurrency(json);

                EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
            
                if (json.HasKey("eidolon"))
                {
                    var eidolonInfo = new EidolonInfo();
                    eidolonInfo.Init(json.Get("eidolon"));
                    EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo);
                }
            else if (json.HasKey("hero"))
            {
                var heroInfo = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
            }

            
                var artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(mArtifactUid);
                endLevel = artifactInfo.level;
                // Example: startLevel 5 and a new level of 8 give ChangeLevel 3 for the tip, and
                // startLevel becomes 8 so the next reply counts from there.
                if( startLevel != endLevel )
                {
                    int ChangeLevel = endLevel - startLevel;
                    startLevel = endLevel;
                    mParentC.RefreshPanel();
                    //弹出升级面板
                    GameObject loadTip = BasicWidgetFactory.GetInstance().CreateEisolonLeveUpTip(ChangeLevel);
                    FindObjBJUtility.SetObjParent(loadTip, FindObjBJUtility.panelParent);
                    // Reselecting the same item recomputes the button look for the new level.
                    SetCurrItem(curExpItem);
                }
                mParentC.ChangeSlider();
               // Re-initialising refreshes item counts from the config and may select a different
               // item if the current one ran out.
               InitPanel(mArtifactUid, mParentC);
            
        }



        /// <summary>
        /// Stores the chosen item and sets both button looks. When none is held, or IsCanAddOneLv
        /// reports a -1 or -2 limit, both buttons are flagged. When the items cover one level, both
        /// flags are cleared. When they do not, only the single-level button is flagged, because
        /// the multi-level button can still spend whatever is held. The flags only change sprites
        /// and labels; the click handlers stay active.
        /// </summary>
        public void SetCurrItem(EidolonUseExpItemController curItem_)
        {
            curExpItem = curItem_;
            if (curExpItem.itemNum == 0)
            {
                SetBtnExpAdd1(true);
                SetBtnExpAdd10(true);
            }
            else
            {
                int addLvState = IsCanAddOneLv();
                if ((addLvState == 1) || (addLvState == 0))
                {
                    SetBtnExpAdd10(false);
                    if (addLvState == 0)
                    {
                        SetBtnExpAdd1(true);
                    }
                    else
                    {
                        SetBtnExpAdd1(false);
                    }
                }
                else
                {
                    SetBtnExpAdd1(true);
                    SetBtnExpAdd10(true);
                }
            }
        }

        

        /// <summary>
        /// true sets the btn_putong_hui sprite and shows mExpAddText_1_1 in place of expAddText_1;
        /// false restores btn_putong and the first label.
        /// </summary>
        private void SetBtnExpAdd1(bool _flag)
        {
            if (_flag)
            {
                oneUp.GetComponent<UISprite>().spriteName = "btn_putong_hui";
           
            }
            else
            {
                oneUp.GetComponent<UISprite>().spriteName = "btn_putong";
               
            }
            expAddText_1.label.gameObject.SetActive(!_flag);
            mExpAddText_1_1.label.gameObject.SetActive(_flag);
        }

        /// <summary>
        /// Same switch for the multi-level button and its two labels.
        /// </summary>
        private void SetBtnExpAdd10(bool _flag)
        {
            if (_flag)
            {
                moreUp.GetComponent<UISprite>().spriteName = "btn_putong_hui";
               
            }
            else
            {
                moreUp.GetComponent<UISprite>().spriteName = "btn_putong";
               
            }
            expAddText_10.gameObject.SetActive(!_flag);
            mExpAddText_10_10.gameObject.SetActive(_flag);
        }
    }
}
