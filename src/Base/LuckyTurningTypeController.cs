/*
 * Drives the lucky wheel itself. Create picks an 8-slot or 12-slot prefab by reward count, and
 * Init clones a reward icon into each slot, records the hit id of each slot in mHitId and greys
 * the rewards already received. A draw costs diamonds, and the price is chosen by how many draws
 * have already been made: mCostNumList[mRewardCount - mRemainCount]. OnBeginDraw checks the
 * remaining draws and the diamond balance before SendTurnDisc sends the reward request.
 * RefreshIconGray, called with a slot index, greys that slot, records its hit id as received, uses
 * up one draw and updates the shown price.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
    public class LuckyTurningTypeController : TurningDiscTypeController
    {

        /// <summary>
        /// Prefab names for the two supported wheel sizes.
        /// </summary>
        private const  string               EIGHT_DISC                    = "lucky_turningDisc_eight";

        private const  string               TWELVE_DISC                   = "lucky_turningDisc_twelve";
		                                                                  
        private LSharpBehavior        mBehavior;
                                      
        /// <summary>
        /// After Init this refers to the config's own receiveIds list, so ids added here also
        /// appear in mConfig.receiveIds.
        /// </summary>
        private List<int>             mReceiveIds                             = new List<int>();
                                      
        private TurningConfig         mConfig;
                                      
        /// <summary>
        /// Draws left; together with mRewardCount it gives the index into mCostNumList.
        /// </summary>
        private int                   mRemainCount                            = 0;

        private List<int>             mCostNumList                            = new List<int>();
                                      
		/// <summary>
		/// Reward icon objects by slot index, with the same indices as mHitId.
		/// </summary>
		private GameObject[]               rewardsObj; // 装配奖励的东西
																													  
		private UILabel					   mRemainLab		              = null;


        public LuckyTurningTypeController(LSharpBehavior behavior) : base(behavior)
        {
            mBehavior                   = behavior;
            mRemainLab                  = mBehavior.GetLabel("turn_remain_count_lab");
        }

        /// <summary>
        /// Any count other than 8 or 12 returns null without creating anything. The position is
        /// first zeroed and then overwritten with a fixed offset; the scale is reset to one.
        /// </summary>
        public static LuckyTurningTypeController Create(int count, GameObject parent, TurningConfig config)
        {
            GameObject clone             = null;
            
            if (count == 8)
            {
                clone                    = AssetBundleLoad.Instance.CreateGameObject( EIGHT_DISC );
            }
            else if (count == 12)
            {
                clone                    = AssetBundleLoad.Instance.CreateGameObject( TWELVE_DISC );
            }
            
            if (clone == null)
            {
                return null;
            }
            
            clone.transform.SetParent(parent.transform);
            clone.transform.localPosition       = Vector3.zero;
            clone.transform.localScale          = Vector3.one;

            clone.transform.localPosition       = new Vector3(559f, -485f, 0);
            
            LuckyTurningTypeController controller       = BaseBehavior.GetControllerObj<LuckyTurningTypeController>(clone);
            controller.Init(config);
            
            return controller;
        }

        /// <summary>
        /// Slots are filled in the dictionary's enumeration order. The prefab must hold a position
        /// object named POS_NAME plus the index for every reward, because GetCtrl looks each one up
        /// by name.
        /// </summary>
        private void Init(TurningConfig config_)
        {
            mConfig                     = config_;
            mReceiveIds                 = mConfig.receiveIds;
            mRewardCount                     = mConfig.mDataDic.Count;
            
            mHitId                      = new int[mRewardCount];
            mRemainCount                = mConfig.canTurnCount;
            mCostNumList                = mConfig.costNumList;
            
            int i                       = 0;
            
            rewardsObj                  = new GameObject[mRewardCount];
            
            foreach (KeyValuePair<int, KnapsackItem> item in mConfig.mDataDic)
            {
                string name             = POS_NAME + i.ToString();
                
                GameObject posObj       = mBehavior.GetCtrl( name) ;
                
                mHitId[i]               = item.Key;
                
                // Each icon is cloned from the mRewardItemObj template; the template is hidden
                // only after all slots are built.
                GameObject go           = KnapsackItemController.Create(mRewardItemObj, posObj, item.Value, true, false);
                
                rewardsObj[i]           = go;
                
                // Equipment icons show their star count, and eidolon icons show their quality
                // through the same star method.
                if (GlobalConfig.GetInstance().IsEquipmentById(item.Value.GetItemType()))
                {
                    HeroEquipmentConfig con_    = HeroManager.GetInstance().GetEquipmentByType(item.Value.GetItemType());
                    
                    KnapsackItemController iconEquip   = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                    
                    iconEquip.RefreshEquipmentStar(con_.GetStar(), "xx|");
                }
                else if (GlobalConfig.GetInstance().IsEidolonById(item.Value.GetItemType()))
                {
                    EidolonConfig con_      = EidolonManager.GetInstance().GetEidolonConfig(item.Value.GetItemType());
                    
                    KnapsackItemController iconEquip = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                    
                    iconEquip.RefreshEquipmentStar(con_.GetQuality(), "xx|");
                }
                
                // A reward already received is redrawn with the greyed view, and its quality dots
                // are hidden when the background has them.
                if (mReceiveIds.IndexOf(item.Key) >= 0)
                {
                    KnapsackItemController _Controller = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                    
                    go.GetComponent<LSharpBehavior>().CallMethod("RefreshIconView", true);

                    if (_Controller.GetIconView().iconBg_)
                    {
                        Transform color_trans = _Controller.GetIconView().iconBg_.transform.Find("eidolon_quality_point_parent");
                        
                        if (color_trans != null)
                        {
                            color_trans.gameObject.SetActive(false);
                        }
					}

                    
                }
                
                i++;
            }
            
            RefreshCost();
            mRewardItemObj.SetActive(false);
        }
        
        /// <summary>
        /// The count check comes first, so the price index stays within 0 to mRewardCount-1. For
        /// example, with 8 rewards and 3 received, mRemainCount is 5 and the price is
        /// mCostNumList[3], the fourth price.
        /// </summary>
        public override void OnBeginDraw(GameObject go)
        {
            if (mRemainCount <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("draw_count_not_enough"), true);
                
                return;
            }
            
            if (KnapsackManager.GetInstance().GetDiamond() >= mCostNumList[mRewardCount - mRemainCount])
            {
                // mIsTurning is set before the request goes out.
                mIsTurning                   = true;
                
                SendTurnDisc();
                PlaySound(go);
            }
            else if (KnapsackManager.GetInstance().GetDiamond() < mCostNumList[mRewardCount - mRemainCount])
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("tip_not_enough_diamon"), true);
            }
        }
        
        public override void SendTurnDisc()
        {
            // 等待抽奖中，不处理充值检测弹窗
            EidolonManager.GetInstance().SetIsWaitLotTip(true) ;
            
            // The lock collider and the button animation run before the request is sent.
            // DrawSuccesss and Faill handle the reply.
            mLockCollider.SetActive(true);
            mBeginBtn.GetComponent<Animation>().Play();

            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, DrawSuccesss, Faill);
            cmd.AddField("holidayType", (int)ActThemeType_.summerAct);
            cmd.AddField("eventId", 8);
            SocketManager.GetInstance().Send(cmd);
        }
        
        /// <summary>
        /// rewardId_ is a slot index and not a hit id; mHitId maps it to the hit id. The IndexOf
        /// check keeps the received list free of duplicates, and the draw count is then reduced by
        /// one.
        /// </summary>
        public override void RefreshIconGray( int rewardId_)
        {
            rewardsObj[rewardId_].GetComponent<LSharpBehavior>().CallMethod("RefreshIconView", true);

            KnapsackItemController _Controller = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardsObj[rewardId_]);

            if (_Controller.GetIconView().iconBg_)
            {
                Transform color_trans = _Controller.GetIconView().iconBg_.transform.Find("eidolon_quality_point_parent");

                if (color_trans != null)
                {
                    color_trans.gameObject.SetActive(false);
                }
            }

            if (mReceiveIds.IndexOf(mHitId[rewardId_]) < 0)
            {
                mReceiveIds.Add(mHitId[rewardId_]);
            }

            mRemainCount -- ;

            RefreshCost();
        }

		/// <summary>
		/// With draws left, the label shows the next price, for example mCostNumList[0] when all 12
		/// draws remain. At zero the cost label is hidden and the remaining-count label moves to
		/// (0, -15).
		/// </summary>
		private void RefreshCost()
		{
			if(mRemainCount > 0)
			{
				mTurnCost.text                  = mCostNumList[mRewardCount - mRemainCount].ToString();
			}
			else
			{
				mTurnCost.gameObject.SetActive(false);
				
				mRemainLab.gameObject.transform.localPosition = new Vector3(0, -15, 0);
			}

			mRemainLab.text                     = mRemainCount.ToString();
		}
    }
}
