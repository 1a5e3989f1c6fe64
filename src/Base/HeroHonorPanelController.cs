/*
 * Builds the hero title panel. It lists every configured honor in an endless list and shows the
 * selected honor's unlock conditions with progress, its battle properties and its collection
 * properties. It also lets the player equip or take off an unlocked honor. Construction looks up
 * widgets, fills static captions and requests progress from the server. Only when that reply
 * arrives does RefreshPanel sort the honors, select the first and schedule the list build.
 * Per-condition progress is stored in mNowValues, which the condition rows read. Equipping sends a
 * request; on success it updates HeroManager, broadcasts "hero_honor_id_change" and redraws the
 * rows and the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base
{
    /// <summary>
    /// 英雄称号
    /// </summary>
    public class HeroHonorPanelController
    {
        /// <summary>
        /// Asset name that Create loads through AssetBundleLoad.
        /// </summary>
        private const string PATH = "HeroHonorPanel";
        /// <summary>
        /// Prefix joined with the lock type's enum name to form a description text key, for example
        /// "HeroHonorDescribe_" + VipLevel gives "HeroHonorDescribe_VipLevel".
        /// </summary>
        private const string DES_STRING = "HeroHonorDescribe_";
        /// <summary>
        /// Prefix completed with "rank" or "normal" to pick the progress caption key.
        /// </summary>
        private const string CONDITION_PROGRESS = "conditionProgress_";
        /// <summary>
        /// Format for a dragon's name key. Dragon id 3 gives "dragon_3_name".
        /// </summary>
        private const string DRAGON_NAME = "dragon_{0}_name";

        private LSharpBehavior mBehavior;

        private List<HonorItemController> mItems = new List<HonorItemController>();

        private UIEndlessList mEndLessList;

        private UILabel mHeroTitlePanelTitleLab;

        private UILabel mHeroTitleExplain;

        private UILabel mHeroTitlePropTitle;

        private UILabel mHeroTitleName;

        private UILabel mPropDesc;

        private UILabel mUseBtnLab;

        private UILabel mLockTipLab;

        private UILabel mHeroTitleCollectPropTitle;

        private UILabel mCollectAllBtnLab;

        private UILabel mNowPropTitle;

        private GameObject mGrid;

        private GameObject mPreItem;

        private GameObject mPropItem;

        private GameObject mConditionItem;

        private GameObject mConditionParent;

        private GameObject mPropParent;

        private GameObject mCollectPropParent;

        private GameObject mUseBtn;

        private GameObject mUpBtn;

        private GameObject mDownBtn;

        private GameObject mCollectAllBtn;

        private GameObject mHonorCollectPropObj;

        private GameObject mNowRingPropPointGrid;

        /// <summary>
        /// Set while the hide tween runs, so repeated close clicks are ignored until OnComplete
        /// clears it.
        /// </summary>
        private bool isOnClickCollect;

        /// <summary>
        /// The summed-property rows in the popup are built on first opening only.
        /// </summary>
        private bool isCreated;

        private bool isClick;

        /// <summary>
        /// Honor id sent in the last equip request, where 0 means take off. SuccessUse commits this
        /// value.
        /// </summary>
        private int mSendId;

        /// <summary>
        /// Latest server progress per lock type. DragonId holds a JSON array of dragon ids; every
        /// other type holds a single number.
        /// </summary>
        private Dictionary<HonorLockType, JsonValue> mNowValues = new Dictionary<HonorLockType, JsonValue>(new FastEnumIntEqualityComparer<HonorLockType>());

        /// <summary>
        /// Collection properties summed over all unlocked honors, mapping property key to total as
        /// text. It is filled once, while it is empty.
        /// </summary>
        private Dictionary<string, string> mAllCollectProp = new Dictionary<string, string>();

        /// <summary>
        /// Stays true until WaitForCreate has built the list. Before that, OnSelectItem does not
        /// touch the list.
        /// </summary>
        private bool isFirst = true;

        private HeroHonorConfig mCurData;

        /// <summary>
        /// Honors in display order. The endless list's realIndex indexes into it.
        /// </summary>
        private List<HeroHonorConfig> mData;

        public HeroHonorPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // InitModel ends by sending the progress request, so the panel content arrives
            // asynchronously after the constructor returns.
            InitModel();
            ListenerEvent();
        }

        /// <summary>
        /// 创建面板
        /// </summary>
        public static HeroHonorPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PATH);
            HeroHonorPanelController ctrl = BaseBehavior.GetControllerObj<HeroHonorPanelController>(go);

            return ctrl;
        }
        /// <summary>
        /// 初始化model
        /// </summary>
        private void InitModel()
        {
            mHonorCollectPropObj = mBehavior.GetCtrl("HonorCollectPropObj");
            mNowRingPropPointGrid = mBehavior.GetCtrl("NowRingPropPointGrid");
            mHeroTitleCollectPropTitle = mBehavior.GetLabel("HeroTitleCollectPropTitle");
            mCollectAllBtnLab = mBehavior.GetLabel("collectAllBtnLab");
            mNowPropTitle = mBehavior.GetLabel("NowPropTitle");
            mCollectAllBtn = mBehavior.GetCtrl("collectAllBtn");
            mLockTipLab = mBehavior.GetLabel("LockTipLab");
            mLockTipLab.text = LanguageManager.GetInstance().GetText("LockTipLab");
            mEndLessList = mBehavior.GetCtrl("EndLess").GetComponent<UIEndlessList>();
            mHeroTitlePanelTitleLab = mBehavior.GetLabel("HeroTitlePanelTitleLab");
            mHeroTitleExplain = mBehavior.GetLabel("HeroTitleExplain");
            mHeroTitlePropTitle = mBehavior.GetLabel("HeroTitlePropTitle");
            mHeroTitleName = mBehavior.GetLabel("HeroTitleName");
            mPropDesc = mBehavior.GetLabel("PropDesc");
            mUseBtnLab = mBehavior.GetLabel("UseBtnLab");
            mUseBtn = mBehavior.GetCtrl("UseBtn");
            mUpBtn = mBehavior.GetCtrl("UpBtn");
            mDownBtn = mBehavior.GetCtrl("DownBtn");
            mGrid = mBehavior.GetCtrl("Grid");
            mPreItem = mBehavior.GetCtrl("PreItem");
            mPropItem = mBehavior.GetCtrl("EquipmentTip_BasePropItem_Obj");
            mConditionItem = mBehavior.GetCtrl("condition");
            mConditionParent = mBehavior.GetCtrl("Table");
            mPropParent = mBehavior.GetCtrl("PropTable");
            mCollectPropParent = mBehavior.GetCtrl("CollectPropTable");
            //刷新文本
            RefreshLab();

            // Only captions are set synchronously. Rows and details wait for SuccessRequess.
            Init();
        }

        /// <summary>
        /// 监听事件
        /// </summary>
        private void ListenerEvent()
        {
            // Both arrow buttons share the OnNext handler.
            UIEventListener.Get(mUpBtn).onClick = OnNext;
            UIEventListener.Get(mDownBtn).onClick = OnNext;
            UIEventListener.Get(mUseBtn).onClick = OnUse;
            UIEventListener.Get(mCollectAllBtn).onClick = OnShowAll;
            // The close button and the background zone both hide the collection popup.
            GameObject hide = mBehavior.GetCtrl("ClosePropZoneBtn");
            UIEventListener.Get(hide).onClick = OnHideCollect;
            hide = mBehavior.GetCtrl("ClosePropZone");
            UIEventListener.Get(hide).onClick = OnHideCollect;
        }

        /// <summary>
        /// Shrinks the popup to zero scale over 0.3 s and deactivates it when the tween completes.
        /// </summary>
        private void OnHideCollect(GameObject go)
        {
            if (isOnClickCollect)
            {
                return;
            }
            isOnClickCollect = true;
            HOTween.To(mHonorCollectPropObj.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(() =>
            {
                isOnClickCollect = false;
                mHonorCollectPropObj.SetActive(false);
                
            })).Play();
        }

        private void OnShowAll(GameObject go)
        {
            if (isClick)
            {
                return;
            }
            isClick = true;
            // Ids of the honors the player has unlocked. If there are none, a tip is shown and the
            // popup stays closed.
            List<int> ids = HeroManager.GetInstance().GetOpenHonorIds();
            //不存在就提示
            if (ids.Count == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("all_honor_lock_tip"), true);
                isClick = false;
                return;
            }
            //采集数据
            if (mAllCollectProp.Count == 0)
            {
               
                // Sums each unlocked honor's collection properties by key. For example, honor A
                // with {atk:"10"} and honor B with {atk:"5", hp:"20"} give atk "15" and hp "20".
                // Values must be integer text, or int.Parse throws.
                for (int i = 0; i < ids.Count; i++)
                {
                    // Unlocked ids with no config entry are skipped.
                    if (HeroManager.GetInstance().GetAllHonorConfig().ContainsKey(ids[i]))
                    {
                        HeroHonorConfig config = HeroManager.GetInstance().GetAllHonorConfig()[ids[i]];
                        string[] keys = new string[config.GetCollectBattleProp().Count];
                        config.GetCollectBattleProp().Keys.CopyTo(keys, 0);
                        for (int y = 0; y < config.GetCollectBattleProp().Count; y++)
                        {
                            if (mAllCollectProp.ContainsKey(keys[y]))
                            {
                                mAllCollectProp[keys[y]] = (int.Parse(mAllCollectProp[keys[y]]) + int.Parse(config.GetCollectBattleProp()[keys[y]])).ToString();
                            }
                            else
                            {
                                mAllCollectProp[keys[y]] = config.GetCollectBattleProp()[keys[y]];
                            }
                        }
                    }

                }

            }
           
            // Scale is zeroed before activation, so the popup grows from nothing in the tween
            // below.
            mHonorCollectPropObj.transform.localScale = Vector3.zero; 
            mHonorCollectPropObj.SetActive(true);

            if (!isCreated)
            {
                isCreated = true;
                // Clears the grid, then adds one property row per summed entry.
                BJUtility.PurgeChildren(mNowRingPropPointGrid, false);
                foreach (KeyValuePair<string, string> pair in mAllCollectProp)
                {
                    HeroBasePropItemController ctrl = HeroBasePropItemController.Create(
                        mPropItem, mNowRingPropPointGrid, pair.Key, pair.Value, string.Empty, true);
                }
            }

             
            // Reposition is requested before the grow tween and again when it completes at full
            // scale.
            mNowRingPropPointGrid.GetComponent<UIGrid>().repositionNow = true;
            HOTween.To(mHonorCollectPropObj.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(() =>
            {
                mNowRingPropPointGrid.GetComponent<UIGrid>().repositionNow = true;
            })).Play(); 
           
            isClick = false;

        } 

        /// <summary>
        /// 使用称号
        /// </summary>
        private void OnUse(GameObject go)
        {
            //校验状态
            if (!HeroManager.GetInstance().GetOpenHonorIds().Contains(mCurData.GetId()))
            {
                 
                // Locked honors are rejected locally with a tip, and no request is sent.
                WeakTipController.Create(LanguageManager.GetInstance().GetText("TheHonorIdIsLock"), true);
                return;
            }
            //发送
            SocketNetCommand send = new SocketNetCommand(NetProtocol.HERO_HONOR_USER_ID, SuccessUse, FailUse);
             
            // Toggles the honor. If the selected honor is already in use, 0 is sent to take it
            // off; otherwise its id is sent. With honor 5 in use, selecting 5 sends 0 and
            // selecting 7 sends 7.
            mSendId = mCurData.GetId() == HeroManager.GetInstance().MUseHonorId ? 0 : mCurData.GetId();
            send.AddField("honorId", mSendId);
            SocketManager.GetInstance().Send(send);
        }

        private void FailUse(JsonValue json)
        {
            // The tip is shown for this one status code only; other failures show nothing.
            int status = json.Get("sc").GetInt();
            if (status == 9403)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("honor_unlock_Un_complete"), true);
            }
        }

        /// <summary>
        /// The in-use id changes only after the server confirms. The broadcast reaches HonorIconCtr
        /// instances that called AddListener.
        /// </summary>
        private void SuccessUse(JsonValue json)
        {
            HeroManager.GetInstance().MUseHonorId = mSendId;
            EventNotificationCenter.GetInstance().Broadcast<int>("hero_honor_id_change", mSendId);
            RefreshItems();
            RefreshBtn();
        }

        private void OnNext(GameObject go)
        {

        }

        /// <summary>
        /// 刷新文本
        /// </summary>
        private void RefreshLab()
        {
            mHeroTitlePanelTitleLab.text = LanguageManager.GetInstance().GetText("HeroTitlePanelTitleLab");
            mHeroTitleExplain.text = LanguageManager.GetInstance().GetText("HeroTitleExplain");    
            mHeroTitlePropTitle.text = LanguageManager.GetInstance().GetText("HeroTitlePropTitle");   
            mHeroTitleCollectPropTitle.text = LanguageManager.GetInstance().GetText("HeroTitleCollectPropTitle");  
            mCollectAllBtnLab.text = LanguageManager.GetInstance().GetText("collectAllBtnLab");
            mNowPropTitle.text = LanguageManager.GetInstance().GetText("collectAllPropTitleLab");
        }
        /// <summary>
        /// 请求进度
        /// </summary>
        private void RequestProgress()
        {
            // Only a success callback is given, so a failed request leaves the panel without rows.
            SocketNetCommand send = new SocketNetCommand(NetProtocol.QEQUEST_HONOR_PROGRESS, SuccessRequess);
            send.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(send);
        }

        /// <summary>
        /// 进度获取成功
        /// </summary>
        private void SuccessRequess(JsonValue json)
        {
            // Each entry's achieveTaskId is cast to HonorLockType. DragonId keeps the
            // "currentArrayValue" array and every other type keeps "currentValue". A later entry
            // of the same type overwrites an earlier one.
            JsonValue json1 = json.Get("scheduleInfo");
            //数据获取了
            for (int i = 0; i < json1.GetLength(); i++)
            {
                HonorLockType item = ((HonorLockType) json1.Get(i).Get("achieveTaskId").GetInt());
                if (item == HonorLockType.DragonId)
                {
                    mNowValues[item] = json1.Get(i).Get("currentArrayValue");
                }
                else
                {
                    mNowValues[item] = json1.Get(i).Get("currentValue");
                }
                
            }
            
            RefreshPanel();

        }

        /// <summary>
        /// 请求服务器数据
        /// </summary>
        private void Init()
        {
            RequestProgress();
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void RefreshPanel()
        {
            // An empty config leaves the panel without rows or details.
            mData = SortData(HeroManager.GetInstance().GetAllHonorConfig());

            if (mData.Count == 0)
            {
                return;
            }
            mCurData = mData[0];
            // The list build is deferred to a coroutine, while the details are filled at once.
            // isFirst is still true here, so OnSelectItem does not refresh the list yet.
            mBehavior.StartCoroutine(WaitForCreate());
            OnSelectItem(mCurData);
        }

        /// <summary>
        /// 等待实例化成功
        /// </summary>
        private IEnumerator WaitForCreate()
        {
            // Each yield return 0 waits one frame, so the list is set up three frames later.
            yield return 0;
            yield return 0;
            yield return 0;
            // Gives the endless list the row count and the template. OnInit then fills each row
            // from its data index, and the template itself is hidden.
            mEndLessList.Init(OnInit, mData.Count, mPreItem);
            BJUtility.AddComponentIfNull<UIListItemAnim>(mGrid).dir = direction.downToUp;
            mPreItem.SetActive(false);

            // From here on, selecting an honor also refreshes the list rows.
            isFirst = false;
        }

        private void OnInit(GameObject itemObj, int realIndex)
        {
            // Binds the row to its honor, routes the row's selection back to OnSelectItem, and
            // highlights it when its id matches mCurData.
            HonorItemController item = BaseBehavior.GetControllerObj<HonorItemController>(itemObj);
            item.Init(mData[realIndex]);
            item.contentDele = OnSelectItem;
            item.OnSelectItem(mData[realIndex].GetId() == mCurData.GetId());

        }


        private void RefreshItems()
        {
            mEndLessList.UpdateItem(); 
        }

        /// <summary>
        /// 排序 
        /// </summary>
        private List<HeroHonorConfig> SortData(Dictionary<int, HeroHonorConfig> data)
        {

            List<HeroHonorConfig> vecs = new List<HeroHonorConfig>();
            foreach (HeroHonorConfig config in data.Values)
            {
                vecs.Add(config);
            }
            vecs.Sort((HeroHonorConfig a1, HeroHonorConfig a2) =>
            {
                List<int> ids = HeroManager.GetInstance().GetOpenHonorIds();
                if (ids.Contains(a1.GetId()) && !ids.Contains(a2.GetId()))
                {
                    return -1;
                }
                if (!ids.Contains(a1.GetId()) && ids.Contains(a2.GetId()))
                {
                    return 1;
                }
                //id小的排前面
                return a1.GetId() < a2.GetId() ? -1 : 1;


            });

            return vecs;
        }


        /// <summary>
        /// Shows the take-off label only when the selected honor is both unlocked and the one in
        /// use. Otherwise it shows the use label.
        /// </summary>
        private void RefreshBtn()
        {
            List<int> ids = HeroManager.GetInstance().GetOpenHonorIds();
            if (ids.Contains(mCurData.GetId()))
            {
                if (mCurData.GetId() == HeroManager.GetInstance().MUseHonorId)
                {
                    mUseBtnLab.text = LanguageManager.GetInstance().GetText("p_r_bot_no_btn_label");
                }
                else
                {
                    mUseBtnLab.text = LanguageManager.GetInstance().GetText("honor_use_btn_lab");
                }
            }
            else
            {
                mUseBtnLab.text = LanguageManager.GetInstance().GetText("honor_use_btn_lab");
            }
        }

        /// <summary>
        /// Rebuilds the whole detail area for data: condition rows, battle properties, collection
        /// properties and the button label.
        /// </summary>
        private void OnSelectItem(HeroHonorConfig data)
        {
            mCurData = data;
            if (!isFirst)
            {
                RefreshItems();
            }
            mHeroTitleName.text = LanguageManager.GetInstance().GetText(data.GetNameKey());
            BJUtility.PurgeChildren(mConditionParent, false);
            List<int> ids = HeroManager.GetInstance().GetOpenHonorIds();

            // Adds one row per unlock condition. Each row shows the condition, its caption and its
            // current progress.
            foreach (KeyValuePair<HonorLockType, int> pair in data.GetHonorUnLockTypes())
            {
                GameObject go = NGUITools.AddChild(mConditionParent, mConditionItem);
                go.SetActive(true);
                //获取组件
                UILabel des = go.transform.Find("HeroTitleDescribe").GetComponent<UILabel>();
                UILabel progress = go.transform.Find("conditionProgress").GetComponent<UILabel>();
                UILabel value = go.transform.Find("conditionProgressValue").GetComponent<UILabel>();
                
                //设置标题颜色并显示提示
                if (ids.Contains(data.GetId()))
                {
                    //绿色
                    des.color = new Color(0, 1, 0);
                    progress.color = new Color(0, 1, 0);
                    value.color = new Color(0, 1, 0);
                    if (data.GetId() == HeroManager.GetInstance().MUseHonorId)
                    {
                        mUseBtnLab.text = LanguageManager.GetInstance().GetText("p_r_bot_no_btn_label");
                    }
                    else
                    {
                        mUseBtnLab.text = LanguageManager.GetInstance().GetText("honor_use_btn_lab");
                    }
                    mUseBtn.SetActive(true);
                    mLockTipLab.gameObject.SetActive(false);


                }
                else
                {
                    //灰色 
                    des.color = new Color(161/255f, 160/255f, 180/255f);
                    progress.color = new Color(161/255f, 160/255f, 180/255f);
                    value.color = new Color(161/255f, 160/255f, 180/255f);
                    mUseBtn.SetActive(false);
                    mLockTipLab.gameObject.SetActive(true);   
                }

                // The label is reset here each row. RefreshBtn at the end sets the final text.
                mUseBtnLab.text = LanguageManager.GetInstance().GetText("honor_use_btn_lab");

                // Rank types count as satisfied when the rank is nonzero and no higher than the
                // required value. With 100 required, a value of 37 completes and a value of 0
                // never does. If the server sent no value, the value label keeps its template
                // text.
                switch (pair.Key)
                {
                    case HonorLockType.BattleRank:
                    case HonorLockType.LevelRank:
                    case HonorLockType.ArenaRank:
                    case HonorLockType.EidolonRank:
                        des.text = string.Format(LanguageManager.GetInstance().GetText(DES_STRING + pair.Key), pair.Value);
                        progress.text = LanguageManager.GetInstance().GetText(CONDITION_PROGRESS + "rank");
                        if (mNowValues.ContainsKey(pair.Key))
                        {
                            int v = mNowValues[pair.Key].GetInt();
                            //满足条件
                            if (v != 0 && v <= pair.Value)
                            {
                                value.text += LanguageManager.GetInstance().GetText("honor_unlock_bcomplete");
                            }
                            else
                            {
                                value.text = string.Format(LanguageManager.GetInstance().GetText( "honor_unlock_rank_value_lab"), v);
                            }
                        }
                        break;
                    // Counter types complete when the value reaches the requirement. Below it they
                    // show "value/required", so 35 of 50 reads "35/50".
                    case HonorLockType.HeroLevel:
                    case HonorLockType.VipLevel:
                    case HonorLockType.Intimacy:
                    case HonorLockType.CostCoin:
                    case HonorLockType.DragonNum:
                        des.text = string.Format(LanguageManager.GetInstance().GetText(DES_STRING + pair.Key), pair.Value);
                        progress.text = LanguageManager.GetInstance().GetText(CONDITION_PROGRESS + "normal");
                        if (mNowValues.ContainsKey(pair.Key))
                        {
                            int v = mNowValues[pair.Key].GetInt();
                            if (v >= pair.Value)
                            {
                                value.text = LanguageManager.GetInstance().GetText("honor_unlock_bcomplete");
                            }
                            else
                            {
                                value.text = string.Format("{0}/{1}", v, pair.Value);
                            }
                        }
                        break;
                    // Marriage counts only on an exact match with the required value.
                    case HonorLockType.Marry:
                        des.text = string.Format(LanguageManager.GetInstance().GetText(DES_STRING + HonorLockType.Marry), new object[0]);
                        progress.text = LanguageManager.GetInstance().GetText(CONDITION_PROGRESS + "normal");
                        if (mNowValues.ContainsKey(HonorLockType.Marry))
                        {
                            if (mNowValues[HonorLockType.Marry].GetInt() == pair.Value)
                            {
                                value.text = LanguageManager.GetInstance().GetText("honor_unlock_bcomplete");
                            }
                            else
                            {
                                value.text = LanguageManager.GetInstance().GetText("honor_unlock_dont");
                            }
                        }
                        break;
                    // The required dragon's localized name fills the description. The condition is
                    // met when the server's owned-dragon array contains that id.
                    case HonorLockType.DragonId:
                        string name = LanguageManager.GetInstance().GetText(string.Format(DRAGON_NAME, pair.Value));
                        des.text = string.Format(LanguageManager.GetInstance().GetText(DES_STRING + HonorLockType.DragonId), name);
                        progress.text = LanguageManager.GetInstance().GetText(CONDITION_PROGRESS + "normal");

                        if (mNowValues.ContainsKey(HonorLockType.DragonId))
                        {
                            List<int> nums = new List<int>();
                            for (int index = 0; index < mNowValues[pair.Key].GetLength(); index++)
                            {
                                nums.Add(mNowValues[pair.Key].Get(index).GetInt());
                            }

                            if (nums.Contains(pair.Value))
                            {
                                value.text = LanguageManager.GetInstance().GetText("honor_unlock_bcomplete");
                            }
                            else
                            {
                                value.text = LanguageManager.GetInstance().GetText("honor_unlock_dont");
                            }
                        }
                        break;
                    // Uses a fixed state text and hides the progress caption.
                    case HonorLockType.HonorBagItem:
                        des.text = LanguageManager.GetInstance().GetText("honor_state_" + HonorLockType.HonorBagItem);
                        progress.gameObject.SetActive(false);
                        break;
                    // A zero lock type produces a hidden row.
                    case HonorLockType.zero:
                        go.SetActive(false);
                        break;
                        
                }
                
                
            }
            mConditionParent.GetComponent<UITable>().repositionNow = true;
            //战斗属性
            BJUtility.PurgeChildren(mPropParent, false);
            // Battle property rows are drawn in grey while the honor is locked.
            foreach (KeyValuePair<string, string> pair in data.GetBattleProp())
            {
                HeroBasePropItemController ctr = HeroBasePropItemController.Create(
                    mPropItem, mPropParent, pair.Key, pair.Value, string.Empty, true);

                if (!ids.Contains(data.GetId()))
                {
                    ctr.SetColor(new Color(179 / 255f, 179 / 255f, 179 / 255f, 1), 
                        new Color(179/255f, 179/255f, 179/255f, 1));
                }
            }
            
            // Collection property rows for this honor alone, greyed the same way when locked.
            BJUtility.PurgeChildren(mCollectPropParent, false);
            foreach (KeyValuePair<string, string> pair in data.GetCollectBattleProp())
            {
                HeroBasePropItemController ctr = HeroBasePropItemController.Create(
                    mPropItem, mCollectPropParent, pair.Key, pair.Value, string.Empty, true);
                if (!ids.Contains(data.GetId()))
                {
                    ctr.SetColor(new Color(179 / 255f, 179 / 255f, 179 / 255f, 1),
                        new Color(179 / 255f, 179 / 255f, 179 / 255f, 1));
                }
            }

            RefreshBtn();
            mPropParent.GetComponent<UITable>().repositionNow = true;
            mCollectPropParent.GetComponent<UITable>().repositionNow = true;
            // Repositions once now and again two frames later through Repostion.
            mBehavior.StartCoroutine(Repostion());
        }

        private IEnumerator Repostion()
        {
            yield return 0;
            yield return 0;
            mPropParent.GetComponent<UITable>().repositionNow = true;
            mConditionParent.GetComponent<UITable>().repositionNow = true;
            mCollectPropParent.GetComponent<UITable>().repositionNow = true;
        }

    }
}
