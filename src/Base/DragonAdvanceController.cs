/*
 * Runs the star-advance panel for one dragon: it finds its widgets by name, fills them from a
 * DragonItemBLL, sends the advance request and replays the result with effects. RefreshData is the
 * entry point. It refreshes the BLL and then calls RefrehIcon, DoAdvanceInfo and GetPathInfo,
 * which redraw the icons, the slot track, the cost labels and the stone-source list. OnAdvance
 * gates a single ON_ADVANCE_DRAGON request. The response coroutine stores the new dragon data,
 * lights the final slot when the step wraps to 0, reports before/after battle props and redraws
 * through DoAdvanceInfo. The flags mIsWait and mIsAddClick carry state across that round trip, so
 * the order of those calls matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// The controller is plain C#, not a MonoBehaviour. It relies on the LSharpBehavior passed to
    /// its constructor for every widget lookup and every coroutine, so all its effects and waits
    /// run on that behaviour's GameObject.
    /// </summary>
    public class DragonAdvanceController
    {
        private const string TAB_PREFAB_NAME = "eidolon_info_advance_tab_content";
        
        private const string GREEN = "2CB773FF";
        /// <summary>
        /// RED and WIHITE are the colour tags that DoAdvanceInfo passes to GetColorStr for each
        /// cost amount. WIHITE is used when the knapsack holds enough of the item, and RED when it
        /// does not.
        /// </summary>
        private const string RED = "FD7867FF";
        private const string WIHITE = "FFFFFFFF";

        /// <summary>
        /// Multicast delegate built up by AddAdvCallBack. AdvanceStarSuccessBak invokes it with the
        /// dragon id, once per successful advance, after the panel has been redrawn.
        /// </summary>
        private SystemDelegate.IntDelegate mAdvCallBack;           //星级进阶的回调

        private DragonConfig mConfig;
        private DragonItemBLL mNowBLL;                     //当前界面依赖的数据
        /// <summary>
        /// AdvanceStarSuccessBak sets this to true just before it redraws. RefreshAdvBtnState
        /// clears it at the end of every DoAdvanceInfo. So it holds for exactly one redraw, and
        /// only that redraw plays the lighting effects for the newly reached slot instead of
        /// switching the slot on directly.
        /// </summary>
        private bool mIsAddClick;                                  //如果是点击进阶的，那么就显示效果

        private EidolonConfig config;
        private int mDragonId;
        /// <summary>
        /// The host behaviour. Every widget is fetched through it by name in InitStart, and every
        /// effect and the response handler run as coroutines started on it.
        /// </summary>
        private LSharpBehavior mBehavior;
        private float hasStone;
        private int stoneId;

        //头像框
        private UISprite mDragonIcon;
        /// <summary>
        /// Created lazily on the first RefrehIcon and reused after that, so switching dragons only
        /// refreshes the existing icon view.
        /// </summary>
        private KnapsackIconView mView;
        private UILabel advTitleLab;

        //升阶道具
        private KnapsackIconView mStoneCostView;
        private KnapsackIconView mCoinCostView;
        private UISprite mStoneIcon;
        private UISprite mCoinIcon;

        //战斗属性
        private BJLanguageTextPair mPropBtnLabel;                //查看属性标签
        private GameObject mMaxStarObj;                          //满级显示
        private GameObject mNextStepObj;                         //升阶的显示
        private GameObject mPrePropItem;                        //预制体
        private UIGrid mNowPropGrid;                            //当前战斗属性的level
        /// <summary>
        /// Keyed by the int value of BattlePropEnum. InitBattleProp adds an item the first time a
        /// prop appears and refreshes that item afterwards. Nothing removes entries, so a prop that
        /// drops out of a later map keeps its row and the value it last had.
        /// </summary>
        private Dictionary<int, BattlePropItemController> mNowItemMap = new Dictionary<int, BattlePropItemController>();//当前战斗属性
        private GameObject mPropHideBtn;
        private GameObject mPropShowBtn;
        private GameObject mPropView;
        private UILabel mPropViewTitle;

        /// <summary>
        /// Snapshot of the dragon's own battle props, taken in SendAdvanceCommand before the
        /// request is sent. AdvanceStarSuccessBak broadcasts it next to the post-advance snapshot.
        /// </summary>
        public JsonValue befoJson;

        //获取石途径
        public BJLanguageTextPair noPathTip;

        //升阶
        public UILabel stoneNumText;                   //满级界面升进阶石
        public UISprite advanceStoneIcon;              //进阶石头图片
        public UISlider advanceSlider;                //拥有进阶石的数量
        public UILabel advanceSliderLab;               //滑动条上方的文字
        public GameObject advanceBtn;                  //进阶
        public UILabel advanceBtnText;                //升级的文字
        public UILabel advvDisBtnLab;                  //不能升级时按钮上的文字
        public GameObject noPathObj;                   //没石无途径提示
        public GameObject canAdvaceTipIcon_;           //可以进阶符号
        public UISprite btnSprite;
        public BJLanguageTextPair advanceGetPathTitle; //升阶石文字
        public GameObject getItemObj_;                //升阶石获得途经ojb
        public GameObject getItem_;                   //升阶石获得途经item

        //档次
        private GameObject mUpLvObj2;          //2阶的obj
        /// <summary>
        /// At most one of the mUpLvObj2 to mUpLvObj6 layouts is active at a time. DoAdvanceInfo
        /// hides all five and then shows the one matching the current star-step count.
        /// </summary>
        private GameObject mUpLvObj3;          //3阶的obj
        private GameObject mUpLvObj4;          //4阶的obj
        private GameObject mUpLvObj5;          //5阶的obj
        private GameObject mUpLvObj6;          //6阶的obj

        //升阶道具硬币数
        private DragonAdvanceConfig mNextStepConfig;       //下一阶的数据
        private GameObject mEidolonAdvanceConsumeIconNature;
        private UILabel mEidolonAdvanceConsumeNum;
        private GameObject mEidolonAdvanceConsumeIcon;
        private GameObject mEidolonAdvanceConsumeIconObj;
        private UILabel mEidolonAdvanceConsumeCostItemvalLabel;

        //2级
        private GameObject mUpLvDianLiangSprite_2_1;
        /// <summary>
        /// In every slot group, a name ending _N_k belongs to slot k of the layout used when the
        /// star-step count is N. The DianLiang sprite of slot k and the BgRoad sprite leading into
        /// it are switched on together once slot k is reached. Slot N, the last slot, also holds
        /// the dragon icon, its nature background and their container.
        /// </summary>
        private GameObject mUpLvDianLiangSprite_2_2;
        private GameObject mUpLvBgRoadDianLiangSprite_2_2;
        private GameObject mUpLvIconObj_2_2;
        private GameObject mUpLvIconNature_2_2;
        private GameObject mUpLvIcon_2_2;

        //3级
        private GameObject mUpLvDianLiangSprite_3_1;
        private GameObject mUpLvDianLiangSprite_3_2;
        private GameObject mUpLvBgRoadDianLiangSprite_3_2;
        private GameObject mUpLvDianLiangSprite_3_3;
        private GameObject mUpLvBgRoadDianLiangSprite_3_3;
        private GameObject mUpLvIconObj_3_3;
        private GameObject mUpLvIconNature_3_3;
        private GameObject mUpLvIcon_3_3;

        //4级
        private GameObject mUpLvDianLiangSprite_4_1;
        private GameObject mUpLvDianLiangSprite_4_2;
        private GameObject mUpLvBgRoadDianLiangSprite_4_2;
        private GameObject mUpLvDianLiangSprite_4_3;
        private GameObject mUpLvBgRoadDianLiangSprite_4_3;
        private GameObject mUpLvDianLiangSprite_4_4;
        private GameObject mUpLvBgRoadDianLiangSprite_4_4;
        private GameObject mUpLvIconObj_4_4;
        private GameObject mUpLvIconNature_4_4;
        private GameObject mUpLvIcon_4_4;

        //4级技能解锁label
        private UILabel mUpLvLabel_4_2;
        //5级技能解锁label
        private UILabel mUpLvLabel_5_3;
        //6级技能解锁label
        private UILabel mUpLvLabel_6_3;

        //还在炼金中label
        private UILabel mPropObjDownLab;

        //5级
        private GameObject mUpLvDianLiangSprite_5_1;
        private GameObject mUpLvDianLiangSprite_5_2;
        private GameObject mUpLvBgRoadDianLiangSprite_5_2;
        private GameObject mUpLvDianLiangSprite_5_3;
        private GameObject mUpLvBgRoadDianLiangSprite_5_3;
        private GameObject mUpLvDianLiangSprite_5_4;
        private GameObject mUpLvBgRoadDianLiangSprite_5_4;
        private GameObject mUpLvDianLiangSprite_5_5;
        private GameObject mUpLvBgRoadDianLiangSprite_5_5;
        private GameObject mUpLvIconObj_5_5;
        private GameObject mUpLvIconNature_5_5;
        private GameObject mUpLvIcon_5_5;

        //6级
        private GameObject mUpLvDianLiangSprite_6_1;
        private GameObject mUpLvDianLiangSprite_6_2;
        private GameObject mUpLvBgRoadDianLiangSprite_6_2;
        private GameObject mUpLvDianLiangSprite_6_3;
        private GameObject mUpLvBgRoadDianLiangSprite_6_3;
        private GameObject mUpLvDianLiangSprite_6_4;
        private GameObject mUpLvBgRoadDianLiangSprite_6_4;
        private GameObject mUpLvDianLiangSprite_6_5;
        private GameObject mUpLvBgRoadDianLiangSprite_6_5;
        private GameObject mUpLvDianLiangSprite_6_6;
        private GameObject mUpLvBgRoadDianLiangSprite_6_6;
        private GameObject mUpLvIconObj_6_6;
        private GameObject mUpLvIconNature_6_6;
        private GameObject mUpLvIcon_6_6;

        /// <summary>
        /// Request gate. OnAdvance only sends while this is true and clears it first.
        /// AdvanceStarSuccessBak sets it back, after its optional one-second wait. If the response
        /// callback never runs, it stays false and later taps send nothing.
        /// </summary>
        private bool mIsWait = true;

        //获取升阶石界面
        private GameObject mEidolonInfoGainBtn;
        private UILabel mEidolonInfoGainLabel;

        //升阶界面
        private GameObject mEidolonInfoAdvanceContentObj;  //升阶界面
        private GameObject mEidolonInfoAdvanceMidOjb;      //获取升阶石界面

        private UILabel mDragonAdvtabCheckLab;             //炼金tab
        private UILabel mDragonAdvtabNocheckLab;           //炼金tab

        /// <summary>
        /// True while the advance content is shown and false while the stone-source panel is shown.
        /// It starts true to match the panel state that InitStart sets up.
        /// </summary>
        bool mIsChange = true;

        //上次状态
        private int mLastStep;

        /// <summary>
        /// Marks the guide as not ready before any widget exists. RefreshData only marks it ready
        /// after a full redraw of an owned dragon, so a guide cannot act on a half-built panel.
        /// </summary>
        public DragonAdvanceController(LSharpBehavior behavior) 
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            InitStart();
        }

        /// <summary>
        /// Fetches the controller attached to the given GameObject through
        /// BaseBehavior.GetControllerObj. It does not construct one here.
        /// </summary>
        public static DragonAdvanceController Create(GameObject go)
        {
            DragonAdvanceController controller = BaseBehavior.GetControllerObj<DragonAdvanceController>(go);

            return controller;
        }

        /// <summary>
        /// Click handler on the area outside the prop panel, wired in InitStart. It hides the
        /// combined-prop view. The clicked object is ignored.
        /// </summary>
        private void HidePropView(GameObject go)
        {
            mPropView.SetActive(false);
        }

        /// <summary>
        /// Click handler of the prop button. It only shows the view. Its contents are rebuilt on
        /// every DoAdvanceInfo through RefreshPropView, not when it opens.
        /// </summary>
        private void ShowPropView(GameObject go)
        {
            mPropView.SetActive(true);           
        }

        /// <summary>
        /// Adds to the multicast delegate rather than replacing it. Registering the same handler
        /// twice makes it run twice per advance.
        /// </summary>
        public void AddAdvCallBack(SystemDelegate.IntDelegate callBack)
        {
            mAdvCallBack += callBack;
        }

        //获取战斗属性
        private JsonValue GetBattlePropJson()
        {
            // Builds a JSON object of the current dragon's props at its current advance config. It
            // walks every BattlePropEnum value in declaration order and adds the enum name as key
            // with the value as text, but only for props found in the config's map. The result
            // serves as the before and after snapshots broadcast on "refresh_hero_prop".
            Dictionary<string, int> map = mNowBLL.GetAdvConfig().GetNowPropMap();

            JsonValue json = new JsonValue();
            foreach (BattlePropEnum prop in BattlePropEnum.GetValues(typeof(BattlePropEnum)))
            {
                string name = BattlePropEnum.GetName(typeof(BattlePropEnum), (int)prop);
                string propVal = string.Empty;
                if (map.ContainsKey(prop.ToString()))
                {
                    propVal = map[prop.ToString()].ToString();
                }
                
                if (propVal == string.Empty)
                {
                    continue;
                }

                json.Add(prop.ToString(), propVal);
            }

            return json;
        }

        /// <summary>
        /// Shows the combined props of every dragon that has an advance config, not just the open
        /// one. A fresh DragonItemBLL is built per dragon id in the config map, and ids whose BLL
        /// returns no advance config are skipped. Values are summed per prop key: if one config
        /// gives key X 10 and another gives X 5 and Y 3, the grid shows X 15 and Y 3.
        /// </summary>
        private void InitAllBattleProp()
        {
            var allMap = DragonManager.GetInstance().GetAllAdvStarConfig();
            List<DragonAdvanceConfig> advConfigList = new List<DragonAdvanceConfig>();
            foreach (var item in allMap)
            {
                int now_mDragonId = item.Key;
            
                DragonItemBLL tempBLL = new DragonItemBLL();
                tempBLL.RefreshData(now_mDragonId);
                if (tempBLL.GetAdvConfig() == null)
                {
                    continue;
                }

                var advConfig = tempBLL.GetAdvConfig();
                advConfigList.Add(advConfig);
            }
            //obj of every advConfig
            Dictionary<string, int> allPropMap = new Dictionary<string, int>();
            foreach (var item in advConfigList)
            {
                foreach (KeyValuePair<string, int> pair in item.GetNowPropMap())
                {
                    if (!allPropMap.ContainsKey(pair.Key))
                    {
                        allPropMap[pair.Key] = 0;
                    }
                    allPropMap[pair.Key] += pair.Value;
                }
            }
            //change type
            Dictionary<string, string> typeMap = new Dictionary<string, string>();
            foreach (var item in allPropMap)
            {
                // InitBattleProp takes string values, so each summed int is turned into text here
                // by concatenating it with an empty string.
                typeMap[item.Key] = item.Value + string.Empty;
            }
            
            InitBattleProp(typeMap, mNowPropGrid);              //显示当前属性
        }

        /// <summary>
        /// Fills the grid from a map of prop name to value text. Only enum values below 50 are
        /// considered, and a prop missing from the map is skipped. Existing rows in mNowItemMap are
        /// refreshed in place, and new ones are cloned from mPrePropItem under the parent grid.
        /// Every row shown gets ShowJT(false). The grid is then asked to reposition on its next
        /// update.
        /// </summary>
        private void InitBattleProp(Dictionary<string, string> map, UIGrid parent, Dictionary<string, string> extraMap = null)             //显示当前战斗属性
        {
            foreach (BattlePropEnum prop in BattlePropEnum.GetValues(typeof(BattlePropEnum)))
            {
                // Enum values of 50 or above never get a row, even when the map holds a value for
                // them.
                if ((int)prop >= 50)
                {
                    continue;
                }

                string name = BattlePropEnum.GetName(typeof(BattlePropEnum), (int)prop);
                string propVal = string.Empty;
                if (map.ContainsKey(prop.ToString()))
                {
                    propVal = map[prop.ToString()];
                    if (extraMap != null && extraMap.ContainsKey(prop.ToString()))
                    { }

                }

                if (propVal == string.Empty)
                {
                    continue;
                }

                if (mNowItemMap.ContainsKey((int)prop))
                {
                    mNowItemMap[(int)prop].Refresh(prop, propVal);
                }
                else
                {
                    // Passes false as the last argument, the same value that ShowJT receives below
                    // for rows that already exist.
                    mNowItemMap.Add((int)prop, BattlePropItemController.Create(mPrePropItem, parent.gameObject, prop, propVal + string.Empty,false));
                }

            mNowItemMap[(int)prop].ShowJT(false);
        }

            // repositionNow makes the UIGrid lay its children out again on its next update, so
            // rows added in this pass line up.
            mNowPropGrid.repositionNow = true;
        }

        /// <summary>
        /// Resolves every widget by its name in the prefab and sets the static localized texts. It
        /// wires the prop, advance and panel-switch clicks and leaves the content panel showing. It
        /// runs once from the constructor. Every later method assumes these fields are set, so a
        /// renamed widget in the prefab surfaces as a null reference here or later.
        /// </summary>
        private void InitStart()
        {
            mDragonIcon = mBehavior.GetSprite("dragon_adv_icon");

            advTitleLab = mBehavior.GetLabel("dragon_adv_title_lab");//战团名
            mStoneIcon = mBehavior.GetSprite("dragon_adv_cost_stone_icon");//升阶石
            mCoinIcon = mBehavior.GetSprite("dragon_adv_cost_coin_icon");//炼金粉

            mMaxStarObj = mBehavior.GetCtrl("up_max_obj");//最大星级  "战团已达最大星级"
            // Assumes the max-star object has a UILabel among its children. The text is set once
            // here, because only the object's visibility changes later.
            mMaxStarObj.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("reached_max_starlevel_label");
            mNextStepObj = mBehavior.GetCtrl("Next_Lv_Consume_Obj");
            mPrePropItem = mBehavior.GetCtrl("PrePropItem_Obj");
            // This object is a template. It stays hidden, and BattlePropItemController.Create
            // clones it for each prop row.
            mPrePropItem.SetActive(false);
            mNowPropGrid = mBehavior.GetGrid("dragon_adv_now_prop_grid");//综合属性


            mPropHideBtn = mBehavior.GetCtrl("close_prop_zone");//非属性区，关闭属性面板
            mPropShowBtn = mBehavior.GetCtrl("prop_btn");//打开属性面板
            mPropView = mBehavior.GetCtrl("dragon_adv_now_prop_obj");//综合属性widget
            mPropView.SetActive(false);
            mPropViewTitle = mBehavior.GetLabel("dragon_adv_now_prop_title");//综合属性title
            mPropViewTitle.text = LanguageManager.GetInstance().GetText("dragon_train_prop_title_total");
            mPropBtnLabel = mBehavior.GetTextPair("dragon_adv_prop_btn_label");//查看综合属性
            mPropBtnLabel.Refresh();

            // Opening and closing the prop panel are split over two objects: a button that shows
            // it, and a separate zone that hides it.
            UIEventListener.Get(mPropShowBtn).onClick = ShowPropView;
            UIEventListener.Get(mPropHideBtn).onClick = HidePropView;
            

            mEidolonInfoAdvanceContentObj = mBehavior.GetCtrl("EidolonInfo_AdvanceContent_Obj");
            mEidolonInfoAdvanceMidOjb = mBehavior.GetCtrl("EidolonInfo_AdvanceMid_Obj");
            mUpLvObj2 = mBehavior.GetCtrl("up_lv_2_obj");
            mUpLvObj3 = mBehavior.GetCtrl("up_lv_3_obj");
            mUpLvObj4 = mBehavior.GetCtrl("up_lv_4_obj");
            mUpLvObj5 = mBehavior.GetCtrl("up_lv_5_obj");
            mUpLvObj6 = mBehavior.GetCtrl("up_lv_6_obj");
            advanceStoneIcon = mBehavior.GetSprite("eidolon_info_advance_stone_icon");//进阶石头
            advanceSlider = mBehavior.GetSlider("eidolon_info_advance_stone_slider");//进阶石数量
            advanceSliderLab = mBehavior.GetLabel("eidolon_info_advance_val_label");//进阶石数量滑动条上的label
            advanceBtn = mBehavior.GetCtrl("eidolon_info_advance_button");//进阶升级
            advanceBtnText = mBehavior.GetLabel("eidolon_info_advace_btn_text");//进阶升级按钮文字label
            advvDisBtnLab = mBehavior.GetLabel("eidolon_info_advace_dis_btn_text");//进阶升级   不能升级时按钮文字label
            btnSprite = mBehavior.GetSprite("EidolonInfo_AdvanceBtnBg_Sprite");  //进阶升级按钮bg
            // OnAdvance is the only entry to the network request. The button's BoxCollider is what
            // RefreshAdvBtnState and OnAdvance toggle to allow or block taps.
            UIEventListener.Get(advanceBtn).onClick = OnAdvance;                             //升级
            getItemObj_ = mBehavior.GetCtrl("eidolon_info_stone_get_grid");
            getItem_ = mBehavior.GetCtrl("eidolon_info_get_item");
            noPathObj = mBehavior.GetCtrl("eidolon_info_has_no_path_obj");//没有途径obj
            noPathTip = mBehavior.GetTextPair("eidolon_info_has_no_path_label");//没有途径tip
            canAdvaceTipIcon_ = mBehavior.GetCtrl("eidolon_info_advance_tip_icon");
            advanceGetPathTitle = mBehavior.GetTextPair("EidolonInfo_AdvanceMidTitle_Label");
            advanceGetPathTitle.Refresh();
            stoneNumText = mBehavior.GetLabel("eidolon_info_stone_num_text");
            stoneNumText.text = LanguageManager.GetInstance().GetText("eidolon_advance_stone_num_text");
            // The stone-count text in the max-star view is drawn at 80% opacity.
            stoneNumText.alpha = 0.8f;

            
            //升阶道具硬币数
            mEidolonAdvanceConsumeIconNature = mBehavior.GetCtrl("eidolon_advance_consume_icon_nature");
            mEidolonAdvanceConsumeNum = mBehavior.GetLabel("eidolon_advance_consume_num");
            mEidolonAdvanceConsumeIcon = mBehavior.GetCtrl("eidolon_advance_consume_icon");
            mEidolonAdvanceConsumeIconObj = mBehavior.GetCtrl("eidolon_advance_consume_icon_obj");
            mEidolonAdvanceConsumeCostItemvalLabel = mBehavior.GetLabel("eidolon_advance_consume_cost_itemval_label");

            mUpLvLabel_4_2 = mBehavior.GetLabel("up_lv_4_2_label");
            mUpLvLabel_5_3 = mBehavior.GetLabel("up_lv_5_3_label");
            mUpLvLabel_6_3 = mBehavior.GetLabel("up_lv_6_3_label");
            mPropObjDownLab = mBehavior.GetLabel("PrePropItem_down_lab");
            mPropObjDownLab.text = LanguageManager.GetInstance().GetText("dragon_upgrader_lab");


            //获取进阶石界面:
            mEidolonInfoGainBtn = mBehavior.GetCtrl("eidolon_info_gain_button");
            mEidolonInfoGainLabel = mBehavior.GetLabel("eidoloninfo_gain_btn_bg_label");

            // All three skill-unlock labels get the same text in one chained assignment, and all
            // three start hidden. Nothing else here shows them.
            mUpLvLabel_6_3.text = mUpLvLabel_5_3.text = mUpLvLabel_4_2.text = LanguageManager.GetInstance().GetText("eidolon_deblock_skill_label");
            mUpLvLabel_4_2.gameObject.SetActive(false);
            mUpLvLabel_5_3.gameObject.SetActive(false);
            mUpLvLabel_6_3.gameObject.SetActive(false);

            mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_advance_btn_gain");
            UIEventListener.Get(mEidolonInfoGainBtn).onClick = OnChangePanel;


            //2级
            mUpLvDianLiangSprite_2_1 = mBehavior.GetCtrl("up_lv_2_1_dianliang_sprite");
            mUpLvDianLiangSprite_2_2 = mBehavior.GetCtrl("up_lv_2_2_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_2_2 = mBehavior.GetCtrl("up_lv_2_2_bg_road_dianliang_sprite");
            mUpLvIconObj_2_2 = mBehavior.GetCtrl("up_lv_2_2_icon_obj");
            mUpLvIconNature_2_2 = mBehavior.GetCtrl("up_lv_2_2_icon_nature");
            mUpLvIcon_2_2 = mBehavior.GetCtrl("up_lv_2_2_icon");

            //3级
            mUpLvDianLiangSprite_3_1 = mBehavior.GetCtrl("up_lv_3_1_dianliang_sprite");
            mUpLvDianLiangSprite_3_2 = mBehavior.GetCtrl("up_lv_3_2_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_3_2 = mBehavior.GetCtrl("up_lv_3_2_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_3_3 = mBehavior.GetCtrl("up_lv_3_3_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_3_3 = mBehavior.GetCtrl("up_lv_3_3_bg_road_dianliang_sprite");
            mUpLvIconObj_3_3 = mBehavior.GetCtrl("up_lv_3_3_icon_obj");
            mUpLvIconNature_3_3 = mBehavior.GetCtrl("up_lv_3_3_icon_nature");
            mUpLvIcon_3_3 = mBehavior.GetCtrl("up_lv_3_3_icon");

            //4级
            mUpLvDianLiangSprite_4_1 = mBehavior.GetCtrl("up_lv_4_1_dianliang_sprite");
            mUpLvDianLiangSprite_4_2 = mBehavior.GetCtrl("up_lv_4_2_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_4_2 = mBehavior.GetCtrl("up_lv_4_2_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_4_3 = mBehavior.GetCtrl("up_lv_4_3_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_4_3 = mBehavior.GetCtrl("up_lv_4_3_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_4_4 = mBehavior.GetCtrl("up_lv_4_4_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_4_4 = mBehavior.GetCtrl("up_lv_4_4_bg_road_dianliang_sprite");
            mUpLvIconObj_4_4 = mBehavior.GetCtrl("up_lv_4_4_icon_obj");
            mUpLvIconNature_4_4 = mBehavior.GetCtrl("up_lv_4_4_icon_nature");
            mUpLvIcon_4_4 = mBehavior.GetCtrl("up_lv_4_4_icon");

            //5级
            mUpLvDianLiangSprite_5_1 = mBehavior.GetCtrl("up_lv_5_1_dianliang_sprite");
            mUpLvDianLiangSprite_5_2 = mBehavior.GetCtrl("up_lv_5_2_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_5_2 = mBehavior.GetCtrl("up_lv_5_2_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_5_3 = mBehavior.GetCtrl("up_lv_5_3_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_5_3 = mBehavior.GetCtrl("up_lv_5_3_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_5_4 = mBehavior.GetCtrl("up_lv_5_4_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_5_4 = mBehavior.GetCtrl("up_lv_5_4_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_5_5 = mBehavior.GetCtrl("up_lv_5_5_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_5_5 = mBehavior.GetCtrl("up_lv_5_5_bg_road_dianliang_sprite");
            mUpLvIconObj_5_5 = mBehavior.GetCtrl("up_lv_5_5_icon_obj");
            mUpLvIconNature_5_5 = mBehavior.GetCtrl("up_lv_5_5_icon_nature");
            mUpLvIcon_5_5 = mBehavior.GetCtrl("up_lv_5_5_icon");

            //6级
            mUpLvDianLiangSprite_6_1 = mBehavior.GetCtrl("up_lv_6_1_dianliang_sprite");
            mUpLvDianLiangSprite_6_2 = mBehavior.GetCtrl("up_lv_6_2_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_6_2 = mBehavior.GetCtrl("up_lv_6_2_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_6_3 = mBehavior.GetCtrl("up_lv_6_3_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_6_3 = mBehavior.GetCtrl("up_lv_6_3_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_6_4 = mBehavior.GetCtrl("up_lv_6_4_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_6_4 = mBehavior.GetCtrl("up_lv_6_4_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_6_5 = mBehavior.GetCtrl("up_lv_6_5_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_6_5 = mBehavior.GetCtrl("up_lv_6_5_bg_road_dianliang_sprite");
            mUpLvDianLiangSprite_6_6 = mBehavior.GetCtrl("up_lv_6_6_dianliang_sprite");
            mUpLvBgRoadDianLiangSprite_6_6 = mBehavior.GetCtrl("up_lv_6_6_bg_road_dianliang_sprite");
            mUpLvIconObj_6_6 = mBehavior.GetCtrl("up_lv_6_6_icon_obj");
            mUpLvIconNature_6_6 = mBehavior.GetCtrl("up_lv_6_6_icon_nature");
            mUpLvIcon_6_6 = mBehavior.GetCtrl("up_lv_6_6_icon");

            //炼金TAB
            mDragonAdvtabCheckLab = mBehavior.GetLabel("dragon_advtab_check_lab");
            mDragonAdvtabCheckLab.text = LanguageManager.GetInstance().GetText("dragon_advtab_check_lab");
            mDragonAdvtabNocheckLab = mBehavior.GetLabel("dragon_advtab_Nocheck_lab");
            // Both tab labels, checked and unchecked, read the same localization key.
            mDragonAdvtabNocheckLab.text = LanguageManager.GetInstance().GetText("dragon_advtab_check_lab");

            // Starting state matches mIsChange being true: advance content visible, stone-source
            // panel hidden.
            mEidolonInfoAdvanceContentObj.SetActive(true);
            mEidolonInfoAdvanceMidOjb.SetActive(false);
        }

        //切换面板
        private void OnChangePanel(GameObject go)
        {
            // Flips between the two panels on each tap. The button text changes too: after the
            // first tap it reads the return text and the stone-source panel shows, and the second
            // tap restores the gain text and the content panel.
            mIsChange = !mIsChange;
            if (mIsChange)
            {
                mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("eidolon_info_advance_btn_gain");
                mEidolonInfoAdvanceContentObj.SetActive(true);
                mEidolonInfoAdvanceMidOjb.SetActive(false);
            }
            else
            {
                mEidolonInfoGainLabel.text = LanguageManager.GetInstance().GetText("basic_return");
                mEidolonInfoAdvanceContentObj.SetActive(false);
                mEidolonInfoAdvanceMidOjb.SetActive(true);
            }
        }

        /// <summary>
        /// Public entry point for showing a dragon. It always refreshes the BLL first. If the
        /// player does not own the dragon, it returns before any widget is touched, so the panel
        /// keeps whatever it showed before and the guide is not marked ready. For an owned dragon
        /// it fills icons, slots and costs, then the stone-source list, and only then marks the
        /// guide ready.
        /// </summary>
        public void RefreshData(int dragonId)
        {
            mDragonId = dragonId;
            UpdateData();

            if (!this.mNowBLL.IsOwned())
            {
                return;
            }
            GuidePause.SetReady(mBehavior.gameObject, false);

            
            
            // The enabled and disabled button labels share the same text. RefreshAdvBtnState only
            // toggles the collider, not these labels.
            advanceBtnText.text = LanguageManager.GetInstance().GetText("talent_prompt");//进阶
            advvDisBtnLab.text = LanguageManager.GetInstance().GetText("talent_prompt");//进阶
            advTitleLab.text = mNowBLL.GetDragonName();
            RefrehIcon();
            DoAdvanceInfo();
            GetPathInfo();
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Thin wrapper called at the start of every DoAdvanceInfo. The combined-prop grid is
        /// therefore recomputed across all dragons on each redraw and each successful advance.
        /// </summary>
        private void RefreshPropView()
        {
            BJDebug.Log(" m你刷新了啊！获得当前属性信息");
            InitAllBattleProp();         //初始化当前的属性列表()
        }

        /// <summary>
        /// Each of the three placeholder sprites is hidden and replaced by a KnapsackIconView
        /// created under the sprite's parent with the sprite's depth. The views are built on first
        /// use and refreshed after that. The stone view takes the first advance cost item, so at
        /// least one cost item is expected. The coin view takes the second and is sized 50×50
        /// against the stone's 70×70. When there is only one cost item, the coin's parent is hidden
        /// instead.
        /// </summary>
        public void RefrehIcon()
        {
            GameObject p = mDragonIcon.transform.parent.gameObject;
            mDragonIcon.gameObject.SetActive(false);
            if (mView == null)
            {
                mView = KnapsackManager.GetInstance().CreateIconBgView(mNowBLL.GetDragonId(), p, false);
                mView.SetDepth(mDragonIcon.depth);
            }
            else
            {
                mView.Refresh(mNowBLL.GetDragonId(), false);
            }

            //升阶石头颅标
            GameObject ot = mStoneIcon.transform.parent.gameObject;
            mStoneIcon.gameObject.SetActive(false);
            if (mStoneCostView == null)
            {
                // RefreshSize is applied on both the create and the refresh path, so the stone
                // icon stays 70×70 whatever size the view had before.
                mStoneCostView = KnapsackManager.GetInstance().CreateIconBgView(mNowBLL.GetAdvCostItems()[0].GetItemType(), ot, false);
                mStoneCostView.SetDepth(mStoneIcon.depth);
                mStoneCostView.RefreshSize(70, 70);
            }
            else
            {
                mStoneCostView.Refresh(mNowBLL.GetAdvCostItems()[0].GetItemType(), false);
                mStoneCostView.RefreshSize(70, 70);
            }

            //炼金粉头颅标
            GameObject ob = mCoinIcon.transform.parent.gameObject;
            mCoinIcon.gameObject.SetActive(false);
            // With a single cost item the whole coin container is deactivated, so no stale coin
            // icon from an earlier dragon stays visible.
            if (mNowBLL.GetAdvCostItems().Count > 1)
            {
                ob.SetActive(true);
                if (mCoinCostView == null)
                {
                    mCoinCostView = KnapsackManager.GetInstance().CreateIconBgView(mNowBLL.GetAdvCostItems()[1].GetItemType(), ob, false);
                    mCoinCostView.SetDepth(mCoinIcon.depth);
                    mCoinCostView.RefreshSize(50, 50);
                }
                else
                {
                    mCoinCostView.Refresh(mNowBLL.GetAdvCostItems()[1].GetItemType(), false);
                    mCoinCostView.RefreshSize(50, 50);
                }
            }
            else
            {
                ob.SetActive(false);
            }
        }

        public void OnDestroy()
        { }

        /// <summary>
        /// The BLL instance is created once and reused. Each call reloads it for mDragonId, so code
        /// holding mNowBLL always sees the latest dragon.
        /// </summary>
        private void UpdateData()
        {
            if (mNowBLL == null)
            {
                mNowBLL = new DragonItemBLL();
            }
            mNowBLL.RefreshData(mDragonId);
        }

        /// <summary>
        /// Plays the step effect under parent and shows go only when the effect ends. The two 0.3 s
        /// waits total 0.6 s, after which go is activated and the effect object destroyed. Callers
        /// keep go inactive until then, which is why they start this coroutine instead of
        /// activating the slot.
        /// </summary>
        private IEnumerator CreateEffect(GameObject parent, GameObject go)
        {
            GameObject effect = null;
            effect = BasicWidgetFactory.GetInstance().CreateEidolonStepEffect(parent);

            NGUIUtility.SetParent(effect,parent);
            effect.transform.position.Set(0, 0, 0);

            yield return new WaitForSeconds(0.3f);
            yield return new WaitForSeconds(0.3f);
            go.SetActive(true);

            Object.Destroy(effect);
        }

        /// <summary>
        /// Plays the effect that runs from one slot's transform to the next and destroys it after
        /// 0.4 s. It changes no slot state. Callers switch the slots on themselves.
        /// </summary>
        private IEnumerator CreateMoveEffect(Transform start, Transform end)
        {
            GameObject effect = null;
            effect = BasicWidgetFactory.GetInstance().CreateEidolonStepMoveEffect(start, end);

            yield return new WaitForSeconds(0.4f);
            Object.Destroy(effect);
        }

        /// <summary>
        /// Redraws the slot track and the next-step costs from mNowBLL. GetNowStarStepCount picks
        /// the layout: a count of N shows mUpLvObjN. GetDragonStarStep (tempD_Step) says how many
        /// of its slots are reached, and slots 1 to N−1 are lit by it. Slot N is only lit by
        /// AdvanceStarSuccessBak when the step wraps. Any count not listed, such as 1, leaves all
        /// layouts hidden. The method ends in RefreshAdvBtnState, which clears mIsAddClick.
        /// </summary>
        private void DoAdvanceInfo()
        {
            RefreshPropView();          //刷新属性信息
            //档次
            mUpLvObj2.SetActive(false);
            mUpLvObj3.SetActive(false);
            mUpLvObj4.SetActive(false);
            mUpLvObj5.SetActive(false);
            mUpLvObj6.SetActive(false);
            int tempD_Step = mNowBLL.GetDragonStarStep();
            // Each case follows the same pattern: show its layout, set the nature background and
            // the dimmed dragon icon, switch every slot sprite off, then light slot k for every k
            // ≤ tempD_Step. When mIsAddClick is true and k equals tempD_Step, slot k is the newly
            // reached one and is revealed through effects instead of being switched on.
            switch (mNowBLL.GetNowStarStepCount())
            {                    
                // A count of 0 leaves all five layouts hidden, so no slot track is shown.
                case 0:             //默认2星		小于2个则显示2阶
                    {
                        break;
                    }
                case 2:             //小于3个则显示3阶
                    {
                        mUpLvObj2.SetActive(true);

                        // The background sprite name is the NatureType member name followed by
                        // "_bg". If the nature value has no named member, Enum.GetName returns
                        // null and the name becomes just "_bg".
                        mUpLvIconNature_2_2.GetComponent<UISprite>().spriteName = NatureType.GetName(typeof(NatureType), mNowBLL.GetNature()) + "_bg";
                        // The icon's sprite name is the dragon id as text, so a dragon with id
                        // 1203 uses sprite "1203".
                        mUpLvIcon_2_2.GetComponent<UISprite>().spriteName = mDragonId + string.Empty;

                        // The icon stays at half opacity while the layout's last slot is
                        // unreached. AdvanceStarSuccessBak sets it to 1 when that slot lights.
                        mUpLvIcon_2_2.GetComponent<UISprite>().alpha = 0.5f;

                        mUpLvDianLiangSprite_2_1.SetActive(false);
                        mUpLvDianLiangSprite_2_2.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_2_2.SetActive(false);

                        // This layout has one lit slot before its final one. Slot 1 is only lit
                        // when the step equals exactly 1, while the larger layouts test ≥.
                        if (tempD_Step == 1)    //如果满足解锁条件则
                        {
                            if (mIsAddClick && tempD_Step == 1)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_2_1.transform.parent.gameObject, mUpLvDianLiangSprite_2_1));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_2_1.SetActive(true);
                            }
                        }
                        break;
                    }
                case 3:             //小于4个则显示4阶
                    {
                        mUpLvObj3.SetActive(true);

                        mUpLvIconNature_3_3.GetComponent<UISprite>().spriteName = NatureType.GetName(typeof(NatureType), mNowBLL.GetNature()) + "_bg";
                        mUpLvIcon_3_3.GetComponent<UISprite>().spriteName = mDragonId + string.Empty;

                        mUpLvIcon_3_3.GetComponent<UISprite>().alpha = 0.5f;


                        mUpLvDianLiangSprite_3_1.SetActive(false);
                        mUpLvDianLiangSprite_3_2.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_3_2.SetActive(false);

                        mUpLvDianLiangSprite_3_3.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_3_3.SetActive(false);

                        // For example, with count 3, step 2 and mIsAddClick true: slot 1 is
                        // switched on directly because the step is not 1. Slot 2 gets a move
                        // effect from slot 1, its road switched on at once, and its own sprite
                        // shown after CreateEffect's 0.6 s.
                        if (tempD_Step >= 1)//等阶大于等于2阶
                        {
                            if (mIsAddClick && tempD_Step == 1)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_3_1.transform.parent.gameObject, mUpLvDianLiangSprite_3_1));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_3_1.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 2)//等阶大于等于3阶
                        {
                            // On the newly reached slot, the road is switched on at once, while
                            // the slot sprite is left to CreateEffect to activate.
                            if (mIsAddClick && tempD_Step == 2)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_3_1.transform, mUpLvDianLiangSprite_3_2.transform));
                                mUpLvBgRoadDianLiangSprite_3_2.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_3_2.transform.parent.gameObject, mUpLvDianLiangSprite_3_2));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_3_2.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_3_2.SetActive(true);
                            }
                        }
                        break;
                        }
                // Same pattern over slots 1 to 3. Slot 4, the last slot, is not lit here.
                case 4:             //小于5个则显示5阶
                    {
                        mUpLvObj4.SetActive(true);

                        mUpLvIconNature_4_4.GetComponent<UISprite>().spriteName = NatureType.GetName(typeof(NatureType), mNowBLL.GetNature()) + "_bg";
                        mUpLvIcon_4_4.GetComponent<UISprite>().spriteName = mDragonId + string.Empty;

                        mUpLvIcon_4_4.GetComponent<UISprite>().alpha = 0.5f;

                        mUpLvDianLiangSprite_4_1.SetActive(false);
                        mUpLvDianLiangSprite_4_2.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_4_2.SetActive(false);

                        mUpLvDianLiangSprite_4_3.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_4_3.SetActive(false);

                        mUpLvDianLiangSprite_4_4.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_4_4.SetActive(false);
                        if (tempD_Step >= 1)//等阶大于等于2阶
                        {
                            if (mIsAddClick && tempD_Step == 1)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_4_1.transform.parent.gameObject, mUpLvDianLiangSprite_4_1));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_4_1.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 2)//等阶大于等于3阶
                        {
                            if (mIsAddClick && tempD_Step == 2)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_4_1.transform, mUpLvDianLiangSprite_4_2.transform));
                                mUpLvBgRoadDianLiangSprite_4_2.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_4_2.transform.parent.gameObject, mUpLvDianLiangSprite_4_2));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_4_2.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_4_2.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 3)//等阶大于等于4阶
                        {
                            if (mIsAddClick && tempD_Step == 3)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_4_2.transform, mUpLvDianLiangSprite_4_3.transform));
                                mUpLvBgRoadDianLiangSprite_4_3.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_4_3.transform.parent.gameObject, mUpLvDianLiangSprite_4_3));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_4_3.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_4_3.SetActive(true);
                            }
                        }
                        break;
                    }
                // Same pattern over slots 1 to 4. Slot 5, the last slot, is not lit here.
                case 5:             //小于6个则显示6阶
                    {
                        mUpLvObj5.SetActive(true);

                        mUpLvIconNature_5_5.GetComponent<UISprite>().spriteName = NatureType.GetName(typeof(NatureType), mNowBLL.GetNature()) + "_bg";
                        mUpLvIcon_5_5.GetComponent<UISprite>().spriteName = mDragonId + string.Empty;

                        mUpLvIcon_5_5.GetComponent<UISprite>().alpha = 0.5f;

                        mUpLvDianLiangSprite_5_1.SetActive(false);
                        mUpLvDianLiangSprite_5_2.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_5_2.SetActive(false);

                        mUpLvDianLiangSprite_5_3.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_5_3.SetActive(false);

                        mUpLvDianLiangSprite_5_4.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_5_4.SetActive(false);

                        mUpLvDianLiangSprite_5_5.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_5_5.SetActive(false);
                        if (tempD_Step >= 1)//等阶大于等于2阶
                        {
                            if (mIsAddClick && tempD_Step == 1)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_5_1.transform.parent.gameObject, mUpLvDianLiangSprite_5_1));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_5_1.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 2)//等阶大于等于3阶
                        {
                            if (mIsAddClick && tempD_Step == 2)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_5_1.transform, mUpLvDianLiangSprite_5_2.transform));
                                mUpLvBgRoadDianLiangSprite_5_2.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_5_2.transform.parent.gameObject, mUpLvDianLiangSprite_5_2));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_5_2.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_5_2.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 3)//等阶大于等于4阶
                        {
                            if (mIsAddClick && tempD_Step == 3)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_5_2.transform, mUpLvDianLiangSprite_5_3.transform));
                                mUpLvBgRoadDianLiangSprite_5_3.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_5_3.transform.parent.gameObject, mUpLvDianLiangSprite_5_3));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_5_3.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_5_3.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 4)//等阶大于等于5阶
                        {
                            if (mIsAddClick && tempD_Step == 4)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_5_3.transform, mUpLvDianLiangSprite_5_4.transform));
                                mUpLvBgRoadDianLiangSprite_5_4.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_5_4.transform.parent.gameObject, mUpLvDianLiangSprite_5_4));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_5_4.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_5_4.SetActive(true);
                            }
                        }
                        break;
                    }
                // Same pattern over slots 1 to 5. Slot 6 is only lit by AdvanceStarSuccessBak
                // after an advance from count 6 wraps the step to 0.
                case 6:             //小于等于6个则显示最后一个
                    {
                        mUpLvObj6.SetActive(true);

                        mUpLvIconNature_6_6.GetComponent<UISprite>().spriteName = NatureType.GetName(typeof(NatureType), mNowBLL.GetNature()) + "_bg";
                        mUpLvIcon_6_6.GetComponent<UISprite>().spriteName = mDragonId + string.Empty;

                        mUpLvIcon_6_6.GetComponent<UISprite>().alpha = 0.5f;

                        mUpLvDianLiangSprite_6_1.SetActive(false);
                        mUpLvDianLiangSprite_6_2.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_6_2.SetActive(false);

                        mUpLvDianLiangSprite_6_3.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_6_3.SetActive(false);

                        mUpLvDianLiangSprite_6_4.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_6_4.SetActive(false);

                        mUpLvDianLiangSprite_6_5.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_6_5.SetActive(false);

                        mUpLvDianLiangSprite_6_6.SetActive(false);
                        mUpLvBgRoadDianLiangSprite_6_6.SetActive(false);

                        if (tempD_Step >= 1)//等阶大于等于2阶
                        {
                            // 效果调用
                            if (mIsAddClick && tempD_Step == 1)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_6_1.transform.parent.gameObject, mUpLvDianLiangSprite_6_1));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_6_1.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 2)//等阶大于等于3阶
                        {
                            if (mIsAddClick && tempD_Step == 2)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_6_1.transform, mUpLvDianLiangSprite_6_2.transform));
                                mUpLvBgRoadDianLiangSprite_6_2.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_6_2.transform.parent.gameObject, mUpLvDianLiangSprite_6_2));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_6_2.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_6_2.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 3)//等阶大于等于4阶
                        {
                            if (mIsAddClick && tempD_Step == 3)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_6_2.transform, mUpLvDianLiangSprite_6_3.transform));
                                mUpLvBgRoadDianLiangSprite_6_3.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_6_3.transform.parent.gameObject, mUpLvDianLiangSprite_6_3));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_6_3.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_6_3.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 4)//等阶大于等于5阶
                        {
                            if (mIsAddClick && tempD_Step == 4)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_6_3.transform, mUpLvDianLiangSprite_6_4.transform));
                                mUpLvBgRoadDianLiangSprite_6_4.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_6_4.transform.parent.gameObject, mUpLvDianLiangSprite_6_4));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_6_4.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_6_4.SetActive(true);
                            }
                        }
                        if (tempD_Step >= 5)//等阶大于等于6阶
                        {
                            if (mIsAddClick && tempD_Step == 5)   //点击升级则有效果
                            {
                                mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_6_4.transform, mUpLvDianLiangSprite_6_5.transform));
                                mUpLvBgRoadDianLiangSprite_6_5.SetActive(true);
                                mBehavior.StartCoroutine(CreateEffect(mUpLvDianLiangSprite_6_5.transform.parent.gameObject, mUpLvDianLiangSprite_6_5));
                            }
                            else
                            {
                                mUpLvDianLiangSprite_6_5.SetActive(true);
                                mUpLvBgRoadDianLiangSprite_6_5.SetActive(true);
                            }
                        }
                        break;
                    }
            }
            //升阶道具硬币数
            mEidolonAdvanceConsumeNum.text = "0";
            mEidolonAdvanceConsumeCostItemvalLabel.text = "0";
            mNextStepConfig = mNowBLL.GetNextAdvConfig();

            // At the top star, the slider is pinned full with the text "Max" and the next-step
            // cost block is hidden.
            if (IsMaxStar())
            {
                mMaxStarObj.SetActive(true);
                mNextStepObj.SetActive(false);
                advanceSlider.value = 1;
                advanceSliderLab.text = "Max";
            }
            else
            {
                mMaxStarObj.SetActive(false);
                mNextStepObj.SetActive(true);
                foreach (var item in this.mNextStepConfig.GetCostInfo())
                {
                    // The amount shown is the entry's offset, coloured with WIHITE when
                    // IsItemEnough passes for the entry and RED when it does not.
                    string itemNumsText = item.GetOffset()+string.Empty;
                    if (KnapsackManager.GetInstance().IsItemEnough(item))
                    {
                        itemNumsText = GetColorStr(WIHITE, itemNumsText);
                    }
                    else
                    {
                        itemNumsText = GetColorStr(RED, itemNumsText);
                    }

                    // Entries with group id 7001 drive the slider and the first consume label.
                    // Every other entry writes the second label, so with several such entries the
                    // last one in the list wins.
                    if (item.GetGroupId() == 7001)
                    {
                        // Owned stones divided by the required offset, as float division. For
                        // example, owning 3 of 10 gives a value of 0.3 and the text "3/10". An
                        // offset of 0 raises no exception but produces an infinite or NaN value.
                        advanceSlider.value = mNowBLL.OwnStoneNum() / (float)item.GetOffset();
                        advanceSliderLab.text = mNowBLL.OwnStoneNum() + "/" + item.GetOffset();

                        mEidolonAdvanceConsumeNum.text = itemNumsText;
                    }
                    else
                    {
                        mEidolonAdvanceConsumeCostItemvalLabel.text = itemNumsText;
                    }
                }
            }
            // Runs last so the button state reflects the BLL just drawn. It also ends the
            // one-redraw window of mIsAddClick.
            RefreshAdvBtnState(mDragonId);
        }

        /// <summary>
        /// Wraps text in NGUI colour markup: the colour tag in square brackets, the text, then
        /// "[-]" to close the colour. For example, GetColorStr(RED, "10") yields "[" + RED +
        /// "]10[-]".
        /// </summary>
        public static string GetColorStr(string color, string str)
        {
            return "[" + color + "]" + str + "[-]";
        }

        /// <summary>
        /// Reads only the cached mNextStepConfig, so it is only current after DoAdvanceInfo has run
        /// for this dragon.
        /// </summary>
        private bool IsMaxStar()
        {
            return mNextStepConfig == null ? true : false;
        }

        /// <summary>
        /// The eidolonId argument is not read. The state comes from mNowBLL.IsCanAdvance: when it
        /// is true, the button collider and the tip icon are on, otherwise both are off. Clearing
        /// mIsAddClick here keeps advance effects from replaying on later redraws.
        /// </summary>
        private void RefreshAdvBtnState(int eidolonId)
        {
            mIsAddClick = false;
            if (mNowBLL.IsCanAdvance())
            {
                this.canAdvaceTipIcon_.SetActive(true);
                this.advanceBtn.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                this.advanceBtn.GetComponent<BoxCollider>().enabled = false;
                this.canAdvaceTipIcon_.SetActive(false);
            }
        }

        /// <summary>
        /// Click handler of the advance button. The collider is disabled before any check. On the
        /// tip paths that return early, taps stay blocked until the next DoAdvanceInfo re-runs
        /// RefreshAdvBtnState.
        /// </summary>
        public void OnAdvance(GameObject go)
        {
            advanceBtn.GetComponent<BoxCollider>().enabled = false;

            // The cached next config is checked first. Its absence gives the max tip without
            // consulting the BLL.
            if (mNextStepConfig == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("eidolon_advace_max_tip"), true);
                return;
            }

            if (!mNowBLL.IsCanAdvance())
            {
                // When the BLL refuses the advance, the BLL's own max check chooses between the
                // max-star tip and the not-enough-stone tip.
                if (mNowBLL.IsMaxStar())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_max_star"), true);
                }
                else
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("stone_noenough_tip"), true);
                }

                return;
            }


            // Only one request can be in flight. The flag is cleared before sending and restored
            // by AdvanceStarSuccessBak.
            if (mIsWait)
            {
                mIsWait = false;
                SendAdvanceCommand();
            }
        }

        public void SendAdvanceCommand()
        {
            // Both snapshots must be taken before the request. The success handler reloads
            // mNowBLL, so reading them later would give the post-advance state.
            befoJson = GetBattlePropJson();         //获得战斗属性信息
            this.mLastStep = mNowBLL.GetNowStarStepCount();

            // AdvanceStarSuccess is registered as the command's response handler. The only field
            // sent is the dragon id.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ADVANCE_DRAGON, AdvanceStarSuccess);
            command.AddField("dragonId", mNowBLL.GetDragonId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Moves the response handling into a coroutine on the host behaviour, so it can wait for
        /// the final-slot effect before redrawing.
        /// </summary>
        public void AdvanceStarSuccess(JsonValue json)
        {
            mBehavior.StartCoroutine(AdvanceStarSuccessBak(json));
        }

        /// <summary>
        /// Applies the server result, then redraws. The new DragonInfo is stored and the dragon
        /// listeners notified, with ProcessCurrency called before and after that notification. When
        /// the new step is 0, the previous layout's last slot lights up and the reward view opens
        /// one second later. mIsWait is restored only after that. The BLL is then reloaded, the
        /// before/after props broadcast and DoAdvanceInfo run with mIsAddClick still true, so the
        /// newly reached slot plays its effect. The registered callbacks run last.
        /// </summary>
        private IEnumerator AdvanceStarSuccessBak(JsonValue json)
        {
            // Must be set before DoAdvanceInfo below, so the redraw plays effects for the new
            // step. It is cleared again by the RefreshAdvBtnState at the end of that redraw.
            mIsAddClick = true;
            DragonInfo info = new DragonInfo(json.Get("dragon"));
            DragonManager.GetInstance().SetDragonInfo(info);

            // ProcessCurrency is called twice on the same response: with its second flag false
            // before NotifyDragon and true after it.
            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            DragonManager.GetInstance().NotifyDragon();

            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            // A new step of 0 means the previous layout's last slot was just reached. mLastStep
            // picks the layout, its final slot and road are switched on with a move effect from
            // slot N−1, and the icon goes to full opacity. No effect plays for an mLastStep
            // without a case.
            if (info.GetDragonStep() == 0)
            {
                switch (mLastStep)
                {
                    case 2:
                        {
                            mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_2_1.transform, mUpLvDianLiangSprite_2_2.transform));
                            mUpLvDianLiangSprite_2_2.SetActive(true);
                            mUpLvBgRoadDianLiangSprite_2_2.SetActive(true);
                            mUpLvIcon_2_2.GetComponent<UISprite>().alpha = 1;
                            break;
                        }
                    case 3:
                        {
                            mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_3_2.transform, mUpLvDianLiangSprite_3_3.transform));
                            mUpLvIcon_3_3.GetComponent<UISprite>().alpha = 1;
                            mUpLvDianLiangSprite_3_3.SetActive(true);
                            mUpLvBgRoadDianLiangSprite_3_3.SetActive(true);
                            break;
                        }
                    case 4:
                        {
                            mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_4_3.transform, mUpLvDianLiangSprite_4_4.transform));
                            mUpLvDianLiangSprite_4_4.SetActive(true);
                            mUpLvBgRoadDianLiangSprite_4_4.SetActive(true);
                            mUpLvIcon_4_4.GetComponent<UISprite>().alpha = 1;
                            break;
                        }
                    case 5:
                        {
                            mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_5_4.transform, mUpLvDianLiangSprite_5_5.transform));
                            mUpLvDianLiangSprite_5_5.SetActive(true);
                            mUpLvBgRoadDianLiangSprite_5_5.SetActive(true);
                            mUpLvIcon_5_5.GetComponent<UISprite>().alpha = 1;
                            break;
                        }
                    case 6:
                        {
                            mBehavior.StartCoroutine(CreateMoveEffect(mUpLvDianLiangSprite_6_5.transform, mUpLvDianLiangSprite_6_6.transform));
                            mUpLvDianLiangSprite_6_6.SetActive(true);
                            mUpLvBgRoadDianLiangSprite_6_6.SetActive(true);
                            mUpLvIcon_6_6.GetComponent<UISprite>().alpha = 1;
                            break;
                        }
                }
                // This wait keeps the lit final slot on screen for one second. DoAdvanceInfo below
                // then hides all layouts and shows the one for the new count.
                yield return new WaitForSeconds(1);
                RewardCharactorController.CreateDragon(mNowBLL.GetDragonId());
            }

            // Restored only after the optional wait. Together with the collider disabled in
            // OnAdvance, this blocks further requests until the response has been handled.
            mIsWait = true;
            // Reloads the BLL from the manager, which already holds the DragonInfo stored above.
            // The after-snapshot and the redraw therefore reflect the advance.
            UpdateData();
            //汇报战斗属性变化
            JsonValue afterJson = GetBattlePropJson();
            // Listeners of "refresh_hero_prop" receive the dragon's own props as two JSON objects,
            // from before and after the advance, in that order.
            EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", befoJson, afterJson);

            DoAdvanceInfo();
            // Callbacks run after the panel has been redrawn and get the dragon id.
            if (mAdvCallBack != null)
            {
                mAdvCallBack(mNowBLL.GetDragonId());
            }
        }

        //获取升阶石显示
        private void GetPathInfo()
        {
            //获取升阶石途径显示
            BJUtility.ClearChild(getItemObj_);
            // Rebuilds the list of ways to obtain this dragon's advance stone. Old entries are
            // cleared first, so repeated refreshes do not stack. If the stone has no navigation
            // data or no guide ids, only the no-path tip shows. Otherwise one item is created per
            // guide id, in list order, and the grid is repositioned. Every guide id must be a key
            // of the path map, because a missing key makes the Dictionary indexer throw
            // KeyNotFoundException.
            noPathObj.SetActive(false);
            NavigationData navData = NavigationDataManager.instance.GetNavDataConfig(mNowBLL.GetStone());
            if (navData == null || navData.guideIds.Count == 0)
            {
                //没有获取途径
                noPathObj.SetActive(true);
                noPathTip.Refresh();
            }
            else
            {

                Dictionary<int, NavigationStepData> navListMap = NavigationDataManager.instance.GetNavPathLst();
                foreach (int item in navData.guideIds)
                {
                    EidolonRuneMatGetItemController.Create(getItemObj_, getItem_, item, navListMap[item]);
                }
                // The grid only lays out the newly created items on its next update, once
                // repositionNow is set.
                getItemObj_.GetComponent<UIGrid>().repositionNow = true;
            }
        }

    }
}
