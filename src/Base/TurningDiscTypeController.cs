/*
 * Runs a lottery wheel with 8 or 12 reward slots and a pointer that spins to the slot the server
 * picks. Create loads the matching prefab, parents it and calls Init. Init prices a draw, counts
 * free draws and fills each slot from the event JSON, keeping each slot's hitId in mHitId at the
 * slot's index. A click on the begin button checks for a free draw or enough diamonds, locks input
 * and sends the draw request. On a hit, TurnDisc spins the pointer with steady deceleration,
 * flashes the lights, applies the rewards and unlocks input, while HorceRaceLamp animates idle
 * lights through mIsTurning, mIsEnd and mWaitTime.
 */
using UnityEngine;
using System.Collections;
using Base;
using System.Collections.Generic;
using System;

namespace Base
{
    /*
        旋转型转盘活动组件
    */
    public class TurningDiscTypeController
    {
        /// <summary>
        /// Prefab names chosen by Create for 8-slot and 12-slot wheels.
        /// </summary>
        private const String EIGHT_DISC="turningDisc_eight";
        private const String TWELVE_DISC="turningDisc_twelve";
        /// <summary>
        /// Prefix of the slot objects; Init appends the target index to it.
        /// </summary>
        public const String POS_NAME = "discReward_pos_";
        
        /// <summary>
        /// Spin duration in seconds. TurnDisc derives the deceleration from it, so the pointer
        /// comes to rest as this time runs out.
        /// </summary>
        private const float TURN_TIME_MAX = 2f;                 //指针旋转的时间
        /// <summary>
        /// Full turns added before the slot offset; for any matched slot, a spin covers more than
        /// two and at most three turns.
        /// </summary>
        private const int CIRCLE_COUNT = 3;                     //指针旋转多少圈
        #region Field
        /// <summary>
        /// Source of every control lookup, and the object that runs both coroutines.
        /// </summary>
        private LSharpBehavior mBehavior = null;
        //转盘的奖励池
        public int mRewardCount = 0;
        //转盘的奖励池HitId
        public int[] mHitId = null;
        //每次花费的钻石结晶总数
        public int mDiscCost;
        //获赠次数
        private int mFreeCount;
        //刷新转盘活动界面
        private SystemDelegate.VoidDelegate mParentRefreshCall;
        //箭头转动旋转
        private GameObject mTurningRewardObj;
        //转盘奖励的模板Obj
        public GameObject mRewardItemObj;
        //抽奖按钮
        public GameObject mBeginBtn;
        //碰撞键
        public GameObject mLockCollider;
        //闪烁图片
        private GameObject mFicker;
        //十连抽消耗钻石结晶
        public UILabel mTurnCost;
        //获得次数
        private UILabel mTurnFree;
        //8个闪烁图片
        private GameObject[] mSpriteYellow = new GameObject[9];
        //转盘的图片
        private GameObject[] mSpritePurple = new GameObject[6];
        //走马灯
        private GameObject[] mSpriteLeftBlue = new GameObject[6];
        /// <summary>
        /// Left and right blue lights are paired by index. The loops use the left array's length
        /// for both arrays, so the two must stay the same size.
        /// </summary>
        private GameObject[] mSpriteRightBlue = new GameObject[6];
        //是否转盘
        public bool mIsTurning = false;
        //转动是否结束，用于闪烁 
        public bool mIsEnd = true;
        //走马灯等待时间
        private float mWaitTime = 0.6f;
        #endregion
        #region Init
        public TurningDiscTypeController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // InitModel also starts the light coroutine and hooks up the begin button, before Init
            // fills in any data.
            InitModel();
        }
        //创建转盘方法
        public static TurningDiscTypeController Create(int count, GameObject parent, SystemDelegate.VoidDelegate call, JsonValue json)
        {
            GameObject discObj = null;
            // Only 8 and 12 have prefabs; any other count returns null without creating anything.
            switch (count)
            {
                case 8:
                    discObj = AssetBundleLoad.Instance.CreateGameObject(EIGHT_DISC);
                    break;
                case 12:
                    discObj = AssetBundleLoad.Instance.CreateGameObject(TWELVE_DISC);
                    break;
            }
            if (discObj == null)
            {
                return null;
            }
            
            discObj.transform.SetParent(parent.transform);
            discObj.transform.localPosition = Vector3.zero;
            discObj.transform.localScale = Vector3.one;
            // The final local position is a fixed offset inside the parent.
            discObj.transform.localPosition = new Vector3(851f, -526f, 0f);
            TurningDiscTypeController controller = BaseBehavior.GetControllerObj<TurningDiscTypeController>(discObj);
            // The controller taken from the instance receives the parent refresh callback and the
            // event data.
            controller.Init(call, json);
            return controller;
        }

        private void InitModel()
        {
            // The pointer object that TurnDisc rotates; its rotation is reset to zero before each
            // spin.
            mTurningRewardObj = mBehavior.GetCtrl("discReward");          
            mRewardItemObj = mBehavior.GetCtrl("discReward_obj");
            mBeginBtn = mBehavior.GetCtrl("begin_btn");
            mTurnCost = mBehavior.GetLabel("turn_cost");
            mTurnFree = mBehavior.GetLabel("turn_free");
            mLockCollider = mBehavior.GetCtrl("lock_collider");
            // The lock collider, shown while a draw is in progress so a second click cannot start
            // another, and the flicker image both start hidden.
            mLockCollider.SetActive(false);
            mFicker = mBehavior.GetCtrl("ficker");
            mFicker.SetActive(false);
            mSpriteYellow[0] = mBehavior.GetCtrl("Left_Sprite_huang1");
            mSpriteYellow[1] = mBehavior.GetCtrl("Left_Sprite_huang2");
            mSpriteYellow[2] = mBehavior.GetCtrl("Left_Sprite_huang3");
            mSpriteYellow[3] = mBehavior.GetCtrl("Right_Sprite_huang1");
            mSpriteYellow[4] = mBehavior.GetCtrl("Right_Sprite_huang2");
            mSpriteYellow[5] = mBehavior.GetCtrl("Right_Sprite_huang3");
            mSpriteYellow[6] = mBehavior.GetCtrl("Bottom_Sprite_huang1");
            mSpriteYellow[7] = mBehavior.GetCtrl("Bottom_Sprite_huang2");
            mSpriteYellow[8] = mBehavior.GetCtrl("Bottom_Sprite_huang3");
            mSpritePurple[0] = mBehavior.GetCtrl("Left_Sprite_zi1");
            mSpritePurple[1] = mBehavior.GetCtrl("Left_Sprite_zi2");
            mSpritePurple[2] = mBehavior.GetCtrl("Left_Sprite_zi3");
            mSpritePurple[3] = mBehavior.GetCtrl("Right_Sprite_zi1");
            mSpritePurple[4] = mBehavior.GetCtrl("Right_Sprite_zi2");
            mSpritePurple[5] = mBehavior.GetCtrl("Right_Sprite_zi3");
            mSpritePurple[5] = mBehavior.GetCtrl("Right_Sprite_zi3");
            mSpriteLeftBlue[0] = mBehavior.GetCtrl("Left_Sprite_lan1");
            mSpriteLeftBlue[1] = mBehavior.GetCtrl("Left_Sprite_lan2");
            mSpriteLeftBlue[2] = mBehavior.GetCtrl("Left_Sprite_lan3");
            mSpriteLeftBlue[3] = mBehavior.GetCtrl("Left_Sprite_lan4");
            mSpriteLeftBlue[4] = mBehavior.GetCtrl("Left_Sprite_lan5");
            mSpriteLeftBlue[5] = mBehavior.GetCtrl("Left_Sprite_lan6");
            mSpriteRightBlue[0] = mBehavior.GetCtrl("Right_Sprite_lan1");
            mSpriteRightBlue[1] = mBehavior.GetCtrl("Right_Sprite_lan2");
            mSpriteRightBlue[2] = mBehavior.GetCtrl("Right_Sprite_lan3");
            mSpriteRightBlue[3] = mBehavior.GetCtrl("Right_Sprite_lan4");
            mSpriteRightBlue[4] = mBehavior.GetCtrl("Right_Sprite_lan5");
            mSpriteRightBlue[5] = mBehavior.GetCtrl("Right_Sprite_lan6");
            // Starts the idle light loop. It never ends on its own and runs for as long as the
            // behavior runs coroutines.
            mBehavior.StartCoroutine(HorceRaceLamp(0.5f));
            UIEventListener.Get(mBeginBtn).onClick = OnBeginDraw;
        }
        /// <summary>
        /// 初始化转盘
        /// </summary>
        private void Init(SystemDelegate.VoidDelegate call, JsonValue json)
        { 
            // Every value comes from eventJo: the diamond cost per draw, the free-draw counts and
            // the targets array.
            mDiscCost = json.Get("eventJo").Get("perCostMoney").GetInt();
            mTurnFree.text = LanguageManager.GetInstance().GetText("other_active_circle_disc_free");
            mTurnCost.text = mDiscCost.ToString();
            // Free draws left are the allowed count minus the used count; for example, 3 allowed
            // and 1 used gives 2.
            RefreshIsFree(json.Get("eventJo").Get("fetchFreeCount").GetInt() - json.Get("eventJo").Get("hasFetchFreeNum").GetInt());
            // The number of targets sets the size of mHitId and the angle per slot in TurnDisc.
            mRewardCount = json.Get("eventJo").Get("targets").GetLength();
            mParentRefreshCall = call; 
            mHitId = new int[mRewardCount];
            for (int i = 0; i < mRewardCount; i++)
            {
                // Slot objects are found by index suffix, so the third target goes to
                // discReward_pos_2. The prefab needs one slot per target.
                String posName = POS_NAME + i;
                GameObject parent = mBehavior.GetCtrl(posName);
                int type = json.Get("eventJo").Get("targets").Get(i).Get("type").GetInt();
                int num = json.Get("eventJo").Get("targets").Get(i).Get("num").GetInt();
                // mHitId[i] belongs to the reward in slot i; TurnDisc searches it to find where to
                // stop.
                mHitId[i] = json.Get("eventJo").Get("targets").Get(i).Get("hitId").GetInt();
                // The raw type is converted first, and the equipment and eidolon checks see the
                // converted value.
                type = KnapsackItem.ConvertEquipType(type);
                KnapsackItem item = KnapsackItem.Create(type, num, 0);              
                GameObject knapsackController = KnapsackItemController.Create(mRewardItemObj, parent, item, false, false);
                // Equipment shows its star count and eidolons show their quality, both through the
                // same star display; other types keep the plain icon.
                if (GlobalConfig.GetInstance().IsEquipmentById(type))
                {
                    HeroEquipmentConfig equipConfig = HeroManager.GetInstance().GetEquipmentByType(type);
                    KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(knapsackController);
                    controller.RefreshEquipmentStar(equipConfig.GetStar(), "xx|");
                }
                else if (GlobalConfig.GetInstance().IsEidolonById(type))
                {
                    EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(type);
                    KnapsackItemController controller = BaseBehavior.GetControllerObj<KnapsackItemController>(knapsackController);
                    BJDebug.LogCG("info.GetStar()" + eidolonConfig.GetQuality());
                    controller.RefreshEquipmentStar(eidolonConfig.GetQuality(), "xx|");

                    // Hides the battle-type badge found by a fixed child path under the eidolon
                    // icon, so this path has to match the icon prefab.
                    GameObject battleTypeObj = knapsackController.transform.Find("EidolonIconBg(Clone)").Find("Sprite").Find("Eidolon_BattleType_Obj").gameObject;
                    battleTypeObj.SetActive(false);
                }
            }
            // The template is hidden only after every slot has been cloned from it.
            mRewardItemObj.SetActive(false);
        }
        //刷新是否获赠局部
        public void RefreshIsFree(int freeCount)
        {
            mFreeCount = freeCount;
            // Swaps which label is shown: free while draws remain, otherwise the diamond cost,
            // including for zero or negative counts.
            if (freeCount > 0)
            {
                mTurnCost.gameObject.SetActive(false);
                mTurnFree.gameObject.SetActive(true);
            }
            else
            {//重新刷新花费
                mTurnCost.gameObject.SetActive(true);
                mTurnFree.gameObject.SetActive(false);
            }
        }
        #endregion
        #region Turn
        /// <summary>
        /// 点击,抽奖.
        /// </summary>
        /// <param name="go">Go.</param>
        public virtual void OnBeginDraw(GameObject go)
        {//抽奖
            // A free draw is used whenever one is left, even if diamonds are short.
            if (mFreeCount > 0 || KnapsackManager.GetInstance().GetDiamond() >= mDiscCost)
            {
                // mIsTurning stays true until the spin stops or the request fails; meanwhile
                // HorceRaceLamp keeps all lights off.
                mIsTurning = true;
                SendTurnDisc();
                PlaySound(go);
            }
            else if (KnapsackManager.GetInstance().GetDiamond() < mDiscCost)
            {
                // Reached only when there are no free draws and too few diamonds.
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("tip_not_enough_diamon"),true);
            } 
        }


        public void PlaySound(GameObject go)
        {
            // Expects an AudioSource on the clicked object and enables it before playing.
            AudioSource roar1 = go.GetComponent<AudioSource>();
            roar1.enabled = true;
            roar1.Play();
        }
        //抽奖
        public virtual void SendTurnDisc()
        {   
            // The wait flag stays set until the draw finishes; TurnDisc clears it, and so does a
            // reply without a hitId.
            EidolonManager.GetInstance().SetIsWaitLotTip(true);
            mLockCollider.SetActive(true);
            mBeginBtn.GetComponent<Animation>().Play();
            // A successful reply goes to DrawSuccesss and a failure to Faill; both fields are sent
            // as fixed values.
            SocketNetCommand sendData = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, DrawSuccesss,Faill);
            sendData.AddField("holidayType", 1);
            sendData.AddField("eventId", 3);
            SocketManager.GetInstance().Send(sendData);
            
        }
        //抽奖失败
        public void Faill(JsonValue json)
        {
            // Lets HorceRaceLamp resume and unlocks input; the flicker image is left shown.
            mIsTurning = false;
            mFicker.SetActive(true);
            mLockCollider.SetActive(false);
        }
        //抽奖发送协议回复
        public void DrawSuccesss(JsonValue json)
        {
            // A reply without a hitId only unlocks input and clears the wait flag; there is no
            // spin and no reward.
            if (json.Get("hitId").IsNull())
            {
                mLockCollider.SetActive(false);
                EidolonManager.GetInstance().SetIsWaitLotTip(false);
                return;
            }
            mFicker.SetActive(false);
            // The spin runs as a coroutine on the behavior, so this call returns at once.
            mBehavior.StartCoroutine(TurnDisc(json));
        }

        /// <summary>
        /// 转盘.
        /// </summary>
        /// <returns>The disc.</returns>
        /// <param name="json">抽奖结果，含需要抽中的hitId.</param>
        private IEnumerator TurnDisc(JsonValue json)
        {
            // Index of the slot whose hitId matches. It stays -1 if nothing matches, which adds
            // one slot's angle to the spin instead of taking it away.
            int rewardId = -1;
            for (int i = 0; i < mHitId.Length; i++)
            { 
                if (mHitId[i] == json.Get("hitId").GetInt())
                {
                    rewardId = i;
                    break;
                }
            }
            float time = 0; //已经转动的时间
            float timeMax = TURN_TIME_MAX; //总计衰减时间
            int circleCount = CIRCLE_COUNT; //转动的圈数
            // The integer part is computed first. With 8 slots and slot 2: 3*360 - 2*360/8 = 1080
            // - 90 = 990 degrees.
            float turnAngle = circleCount * 360 - (rewardId * 360 / mRewardCount);  //计算转动的角度
            // From angle = a*T²/2 with T = 2: 990 degrees gives a = 2*990/4 = 495 deg/s².
            float acceleration = 2 * turnAngle / (timeMax * timeMax);    //算出加速度(电磁打点计时器往回算)
            mTurningRewardObj.transform.rotation = Quaternion.Euler(0, 0, 0);

            while (true)
            {//顺时针逐渐减速转动，达到转动的时间后，定格指针
                time += Time.deltaTime;
                if (time >= timeMax)
                {
                    break;
                }
                // Speed falls linearly from a*T toward 0. This equals a*(T - t + dt/2), the
                // average speed over the frame just passed, so the frames together sum to about
                // a*T²/2, the target angle.
                float speed = acceleration * (2 * timeMax - 2 * time + Time.deltaTime) / 2;  //取差分平均值作为Δt瞬间的速度
                // A negative z rotation, the clockwise direction the loop comment describes.
                mTurningRewardObj.transform.Rotate(-Vector3.forward * speed * Time.deltaTime, Space.Self);
                yield return 0;
            }
            yield return new WaitForSeconds(0.2f);
            // Faster steps for HorceRaceLamp, whose idle branch is paused by mIsEnd being false
            // while this loop drives the lights.
            mWaitTime = 0.1f;
            mIsTurning = false;
            mIsEnd = false;
            mFicker.SetActive(true);
            float fickerTime = 0.0f;
            bool isAlpha = true;
            bool isEnd = true;
            // Each 0.1 s tick swaps yellow and flicker against purple, and swaps the odd and even
            // blue lights; it stops once the tick total passes one second.
            while (true)
            {
                if (isAlpha)
                {
                    mFicker.GetComponent<UISprite>().alpha = 1;
                    for (int i = 0; i < mSpriteYellow.Length; i++)
                    {
                        mSpriteYellow[i].GetComponent<UISprite>().alpha = 1;
                    }
                    for (int i = 0; i < mSpritePurple.Length; i++)
                    {
                        mSpritePurple[i].GetComponent<UISprite>().alpha = 0;
                    }
                    isAlpha = false;
                }
                else
                {
                    mFicker.GetComponent<UISprite>().alpha = 0;
                    for (int i = 0; i < mSpriteYellow.Length; i++)
                    {
                        mSpriteYellow[i].GetComponent<UISprite>().alpha = 0;
                    }
                    for (int i = 0; i < mSpritePurple.Length; i++)
                    {
                        mSpritePurple[i].GetComponent<UISprite>().alpha = 1;
                    }
                    isAlpha = true;
                }
                if (isEnd)
                {
                    for (int i = 0; i < mSpriteLeftBlue.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            mSpriteRightBlue[i].GetComponent<UISprite>().alpha = 1;
                            mSpriteLeftBlue[i].GetComponent<UISprite>().alpha = 1;
                        }
                        else
                        {
                            mSpriteRightBlue[i].GetComponent<UISprite>().alpha = 0;
                            mSpriteLeftBlue[i].GetComponent<UISprite>().alpha = 0;
                        }
                    }
                    isEnd = false;
                }
                else
                {
                    for (int i = 0; i < mSpriteLeftBlue.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            mSpriteRightBlue[i].GetComponent<UISprite>().alpha = 0;
                            mSpriteLeftBlue[i].GetComponent<UISprite>().alpha = 0;
                        }
                        else
                        {
                            mSpriteRightBlue[i].GetComponent<UISprite>().alpha = 1;
                            mSpriteLeftBlue[i].GetComponent<UISprite>().alpha = 1;
                        }
                    }
                    isEnd = true;
                }
                
                yield return new WaitForSeconds(0.1f);
                fickerTime += 0.1f;
                if (fickerTime > 1.0f)
                {
                    mIsEnd = true;
                    // Hands the lights back to HorceRaceLamp at the normal pace.
                    mWaitTime = 0.6f;
                    break;
                }
            }

            // After the flash the flicker is hidden, then the rewards from the reply are applied
            // before the parent panel is refreshed.
            mFicker.SetActive(false);
            //状态操作
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            if (mParentRefreshCall != null)
            {
                mParentRefreshCall();
            }
            yield return new WaitForSeconds(0.5f);
            
            // Hook for subclasses with the won slot index; it is empty in this class.
            RefreshIconGray(rewardId);
            mLockCollider.SetActive(false);
            // One frame passes between unlocking input and clearing the wait flag.
            yield return 0;
            EidolonManager.GetInstance().SetIsWaitLotTip(false);
        }
        
        /// <summary>
        /// Receives the slot index, or -1 when no hitId matched.
        /// </summary>
        public virtual void RefreshIconGray(int rewardId_)
        {

        }

        /// <summary>
        /// Loops forever, one step per mWaitTime. While spinning, all lights are off; while idle
        /// with mIsEnd true, yellow and purple alternate and one blue pair bounces along the six
        /// positions.
        /// </summary>
        private IEnumerator HorceRaceLamp(float time)
        {
            float fickerTime = 0.0f;
            int showBlue = 0;
            bool isAlpha = true;
            //true是向上,false是向下*****
            bool upOrDown = true;
            while (true)
            {
                // Checked on every step, so a click turns the lights off within one wait.
                if (mIsTurning == true)
                {
                    for (int i = 0; i < mSpriteYellow.Length; i++)
                    {
                        mSpriteYellow[i].GetComponent<UISprite>().alpha = 0;
                    }
                    for (int i = 0; i < mSpritePurple.Length; i++)
                    {
                        mSpritePurple[i].GetComponent<UISprite>().alpha = 0;
                    }
                    for (int j = 0; j < mSpriteLeftBlue.Length; j++)
                    {
                        mSpriteRightBlue[j].GetComponent<UISprite>().alpha = 0;
                        mSpriteLeftBlue[j].GetComponent<UISprite>().alpha = 0;
                    }
                }
                else if (mIsTurning == false)
                {
                    if (mIsEnd == true)
                    {
                        if (isAlpha)
                        {
                            for (int i = 0; i < mSpriteYellow.Length; i++)
                            {
                                mSpriteYellow[i].GetComponent<UISprite>().alpha = 1;
                            }
                            for (int i = 0; i < mSpritePurple.Length; i++)
                            {
                                mSpritePurple[i].GetComponent<UISprite>().alpha = 0;
                            }
                            isAlpha = false;
                        }
                        else
                        {
                            for (int i = 0; i < mSpriteYellow.Length; i++)
                            {
                                mSpriteYellow[i].GetComponent<UISprite>().alpha = 0;
                            }
                            for (int i = 0; i < mSpritePurple.Length; i++)
                            {
                                mSpritePurple[i].GetComponent<UISprite>().alpha = 1;
                            }
                            isAlpha = true;
                        }

                        // Only the pair at showBlue is lit; every other left and right blue light
                        // is dimmed.
                        for (int j = 0; j < mSpriteLeftBlue.Length; j++)
                        {
                            if (j == showBlue)
                            {
                                mSpriteRightBlue[j].GetComponent<UISprite>().alpha = 1;
                                mSpriteLeftBlue[j].GetComponent<UISprite>().alpha = 1;
                            }
                            else
                            {
                                mSpriteRightBlue[j].GetComponent<UISprite>().alpha = 0;
                                mSpriteLeftBlue[j].GetComponent<UISprite>().alpha = 0;
                            }
                        }
                        // Bounce trace: 0,1,2,3,4,5,4,3,2,1,0,1 and so on. The direction flips
                        // right after the index steps onto either end.
                        if (upOrDown == true)
                        {
                            showBlue++;
                        }
                        if (upOrDown == false)
                        {
                            showBlue--;
                        }
                        if (showBlue >= mSpriteLeftBlue.Length - 1)
                        {
                            upOrDown = false;
                        }
                        if (showBlue <=0 )
                        {
                            upOrDown = true;
                        }
                    }
                    else if (mIsEnd == false)
                    {
                        
                    }
                }
                // mWaitTime is read again on every step, so TurnDisc's change takes effect at the
                // next wait. When mIsEnd is false, the step does nothing, which leaves the lights
                // to TurnDisc.
                yield return new WaitForSeconds(mWaitTime);
            }
        }
        #endregion
    }
}
