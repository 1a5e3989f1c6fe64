/*
 * Drives the victory panel shown after a battle. Init wires the confirm, next and back buttons,
 * hides the three stars, and starts a coroutine that holds hero upgrades back until the panel's
 * Animation stops. OnConfirm stays blocked until that coroutine sets isAniFinish; it then destroys
 * the panel, runs the confirm delegates and broadcasts "battle_finish_enter".
 * RefreshBattleMemberInfo reads reward experience from the result JSON, applies it to the hero or
 * each eidolon, and creates one header item per unit with start and end bar values. RefreshCoin
 * counts the coin reward up over frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Base;
namespace BattleUI
{
    public class BaseBattleWinEndController
    {
        protected const string BATTLEEND_PATH = "battle_win_panel";
        protected const string BATTLE_HEADER_ITEM = "header_item";
        public GameObject gameObject;
        protected LSharpBehavior mBehaviour;

        protected UIComponent mRoot;
        /// <summary>
        /// Init fills this array in the order back, next, confirm. RefreshButtonTips skips any
        /// entry that is still null.
        /// </summary>
        protected BJLanguageTextPair[] mButtons = new BJLanguageTextPair[3];
        protected const string BATTLE_UI_CONFIRM = "battle_ui_confirm";
        protected const string BATTLE_UI_NEXT = "battle_ui_next";
        protected const string BATTLE_UI_BACK = "battle_ui_back_to_city";
        protected UISprite[] mStars = new UISprite[3];
        protected const string STAR_NAME = "xingxing";
        protected KnapsackItemController[] mRewardCtrls = new KnapsackItemController[6];
        protected BJLanguageTextPair mRewardTip;

        protected GameObject mRewardContainer;
        protected UIGrid mMemberContainer;
        protected UILabel mCoinNum;
        protected UISprite coinIcon;
        protected GameObject mPrefabHeader;
        protected GameObject mRewardTipBg;
        protected const string BATTLE_CONFIRM_BTN = "confirm_btn";
        protected const string BATTLE_NEXT_BTN = "next_btn";
        protected const string BATTLE_BACK_BTN = "back_btn";
        
        /// <summary>
        /// These are multicast delegates, and each Add call appends with +=. Adding the same
        /// handler twice makes it run twice.
        /// </summary>
        protected SystemDelegate.VoidDelegate mConfirmDele;
        protected SystemDelegate.VoidDelegate mNextDele;
        private GameObject nextBtn;


        public BaseBattleWinEndController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
        }

        public void AddConfirmDele(SystemDelegate.VoidDelegate confirmDele)
        {
            this.mConfirmDele += confirmDele;
        }

        /// <summary>
        /// nextBtn is assigned only in Init, so calling this before Init adds the delegate without
        /// showing the button. Unity's bool test on nextBtn is also false for a destroyed object.
        /// </summary>
        public void AddNextDele(SystemDelegate.VoidDelegate nextDele)
        {
            if(nextBtn)
            {
                nextBtn.SetActive(true);
            }
            mNextDele += nextDele;
        }

        public virtual void OnBack(GameObject o)
        {

        }

        /// <summary>
        /// The isAniFinish gate drops clicks made while the opening animation plays; they are not
        /// queued. Destroy is only requested here, and Unity carries it out at the end of the
        /// frame, after the delegates and the broadcast have run.
        /// </summary>
        public virtual void OnConfirm(GameObject o)
        {
            if(!isAniFinish)
            {
                return;
            }
            CameraManager.GetInstance().cameraNode.SetActive(false);
            GameObject.Destroy(mBehaviour.gameObject);
            if (mConfirmDele != null)
            {
                mConfirmDele();
            }
      
            EventNotificationCenter.GetInstance().Broadcast("battle_finish_enter");
        }
        
        
        /// <summary>
        /// Unlike OnConfirm, this has no isAniFinish check and does not destroy the panel. With no
        /// next delegate, it only turns trusteeship off and ends the trusteeship root when one
        /// exists.
        /// </summary>
        public virtual void OnNext(GameObject o)
        {
            CameraManager.GetInstance().cameraNode.SetActive(false);
            if (mNextDele != null)
            {
                mNextDele();
            }
            else
            {
                if (BattlePanelController.isTrusteeship)
                {
                    BattlePanelController.isTrusteeship = false;
                    if (Base.TrusteeshipController.mRoot != null)
                        Base.TrusteeshipController.mRoot.End();
                }
                    
            }           
        }

        /// <summary>
        /// Every GetCtrl lookup here must find its object, because the listener setup and the star
        /// loop use the results without null checks.
        /// </summary>
        protected void Init(GameObject obj)
        {
            gameObject = obj;

            mRewardTip = mBehaviour.GetTextPair("battle_reward_tip");
            mRewardContainer = mBehaviour.GetCtrl("battle_rewards");
            mMemberContainer = mBehaviour.GetGrid("battle_headers");
            mPrefabHeader = mBehaviour.GetCtrl(BATTLE_HEADER_ITEM);
            mCoinNum = mBehaviour.GetLabel("coin_num_label");
            coinIcon = mBehaviour.GetSprite("coin_icon");
            mRewardTipBg = mBehaviour.GetCtrl("reward_tip_bg");
            // The star sprites are named star_1 to star_3, and all of them start hidden.
            for (int i = 0; i < 3; ++i)
            {
                mStars[i] = mBehaviour.GetSprite(string.Format("star_{0}", i + 1));
                mStars[i].gameObject.SetActive(false);
            }
            mButtons[0] = mBehaviour.GetTextPair(BATTLE_UI_BACK);
            mButtons[1] = mBehaviour.GetTextPair(BATTLE_UI_NEXT);
            mButtons[2] = mBehaviour.GetTextPair(BATTLE_UI_CONFIRM);

            GameObject confirmBtn = mBehaviour.GetCtrl(BATTLE_CONFIRM_BTN);
            nextBtn = mBehaviour.GetCtrl(BATTLE_NEXT_BTN);
            GameObject backBtn = mBehaviour.GetCtrl(BATTLE_BACK_BTN);
            UIEventListener.Get(confirmBtn).onClick = OnConfirm;
            UIEventListener.Get(nextBtn).onClick = OnNext;
            UIEventListener.Get(backBtn).onClick = OnBack;
            RefreshButtonTips();
            
            // SetIsDelayUpgrade(true) here and SetIsDelayUpgrade(false) in DelayPlayUpgrade
            // bracket the panel animation.
            HeroManager.GetInstance().SetIsDelayUpgrade(true);

            mBehaviour.StartCoroutine(DelayPlayUpgrade());
            EventNotificationCenter.GetInstance().AddListener("battle_end_close", Confirm);
        }


        /// <summary>
        /// This parameterless wrapper lets OnConfirm be registered as an event listener. It passes
        /// null, which OnConfirm never reads.
        /// </summary>
        public void Confirm()
        {
            OnConfirm(null);
        }

        /// <summary>
        /// This removes the listener that Init added. Without this call, the "battle_end_close"
        /// listener stays registered after the panel is gone.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("battle_end_close", Confirm);
        }

        protected bool isAniFinish = false;

        /// <summary>
        /// Polls once per frame while the Animation plays, then releases the upgrade delay and
        /// waits two more frames before allowing confirm. The GameObject must carry an Animation
        /// component, because anim is used without a null check.
        /// </summary>
        protected IEnumerator DelayPlayUpgrade()
        {
            isAniFinish = false;
            Animation anim =  mBehaviour.gameObject.GetComponent<Animation>();
            while (anim.isPlaying)
            {
                yield return 1;
            }
            HeroManager.GetInstance().SetIsDelayUpgrade(false);
            yield return 0;
            yield return 0;
            isAniFinish = true;
        }

        /// <summary>
        /// A missing or null rewardExps leaves both experience values at 0. isPlayer chooses which
        /// side's agents are listed, and it is inverted when the battle context is reverted.
        /// </summary>
        protected void RefreshBattleMemberInfo(JsonValue json)
        {
            int expVal = 0;
            int eidolonExp = 0;
            JsonValue rewards = json.Get("rewardExps");
            if (rewards != null && !rewards.IsNull())
            {
                expVal = JsonUtility.GetInt(rewards, "heroExp");
                eidolonExp = JsonUtility.GetInt(rewards, "eidolonExp");
            }

            bool isPlayer = !TBBattleContext.GetInstance().IsRevert();
            List<TBDViewAgent> agentList = TBViewBattleData.GetInstance().playerModel.GetAllViewAgent(isPlayer);

            foreach (TBDViewAgent agent in agentList)
            {
                bool isUpgrade = false;
                AgentProxy proxy = agent.GetAgentProxy();
                int modelId = proxy.GetModelId();
                if (proxy.GetAgentInfo().IsHero())
                {
                    // start to add exp;
                    float curExp = 0f;
                    int curLv = 0;

                    // On an upgrade level, the stored old hero info is the starting point and no
                    // experience is added here. Otherwise the current values are read before
                    // AddHeroExp; the read must come first, because afterwards they show the new
                    // state.
                    if (HeroManager.GetInstance().IsUpgradeLevel())
                    {
                        // if it's upgrade level, it will get second one;
                        HeroInfo heroInfo = HeroManager.GetInstance().GetOldHeroInfo();
                        curLv = heroInfo.GetLevel();
                        curExp = HeroManager.GetInstance().GetExpPercent(heroInfo.GetExp(), curLv);
                    }
                    else
                    {
                        // get this time;
                        curExp = HeroManager.GetInstance().GetCurrentExpPercent();
                        curLv = HeroManager.GetInstance().GetLevel();
                        HeroManager.GetInstance().AddHeroExp(expVal);
                    }

                    //get end level;
                    int endLv = HeroManager.GetInstance().GetLevel();
                    float endExp = HeroManager.GetInstance().GetCurrentExpPercent();
                    endExp += endLv - curLv;
                    BattleHeaderItemController.Create(mPrefabHeader, mMemberContainer.gameObject, PlayerInfo.GetInstance().GetIcon(), endLv, expVal, curExp, endExp, false, true);
                }
                else
                {
                    EidolonInfo eInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId);

                    //if this eidolon is helper, don't add exp for it;
                    List<int> eidIdsOnHelperPos = StoryUIManager.GetInstance().GetAssistList();
                    // Eidolons in the assist list get no experience and no header item.
                    if (eidIdsOnHelperPos.Contains(modelId))
                    {
                        continue;
                    }

                    // AddEidolonExp replaces the stored eidolon info, so curExp and curLv must be
                    // read before it runs.
                    float curExp = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(modelId);
                    int curLv =eInfo.GetLevel();
                    AddEidolonExp(modelId, json,eidolonExp);
                    int endLv = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId).GetLevel();
                    float endExp = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(modelId) + endLv - curLv;
                    // isUpgrade lets RefreshExpBar animate an end value of 1 or more for an
                    // eidolon that gained a level.
                    if (curLv != endLv)
                    {
                        isUpgrade = true;
                    }
                    // This is true only when curExp is NaN, because NaN never equals itself. Both
                    // values then become 1, the bar shows full, and no tween starts.
                    if (curExp != curExp)
                    {
                        curExp = 1;
                        endExp = 1;
                    }
                    BattleHeaderItemController.Create(mPrefabHeader, mMemberContainer.gameObject, modelId, endLv, eidolonExp, curExp, endExp, isUpgrade, false);
                }
            }

            // UIGrid places the new header items only after Reposition is called.
            mMemberContainer.Reposition();
        }

        /// <summary>
        /// Finds the first entry in the result's eidolons array whose eidolonId matches, then
        /// stores a fresh EidolonInfo built from it. With no match, the stored info is unchanged,
        /// so the caller sees equal start and end levels.
        /// </summary>
        protected void AddEidolonExp(int eidolonId, JsonValue json,int addEidolonExp)
        {
            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
            JsonValue es = json.Get("eidolons");
            if (!es.IsNull())
            {
                JsonValue eJson = null;
                for(int i=0;i<es.GetLength();i++)
                {
                    eJson = es.Get(i);
                    if(eJson.Get("eidolonId").GetInt()==eidolonId)
                    {
                        info = new EidolonInfo();
                        info.Init(eJson);
                        EidolonManager.GetInstance().AddEidolonInfo(info);
                        return;
                    }
                }
            }
            
        }

        /// <summary>
        /// A zero reward hides the coin icon and moves the tip label onto its background's
        /// position. The counter still starts, but for 0 it sets no text.
        /// </summary>
        protected void RefreshCoin(int num)
        {
            if (num == 0)
            {
                coinIcon.gameObject.SetActive(false);
                mRewardTip.label.gameObject.transform.position = mRewardTipBg.transform.position;
            }
            mBehaviour.StartCoroutine(coinAdd(num));
        }

        /// <summary>
        /// The step is num / 50 + 1, raised by one when it is a multiple of 5, which keeps the
        /// shown values from all ending in 0 or 5. For num 120 the step is 3, showing +0, +3 … +120
        /// over 41 frames. For num 200 the step 5 becomes 6, and the final 204 is clamped to +200.
        /// </summary>
        IEnumerator coinAdd(int num)
        {
            int frameNum = 50;
            int increaseNum = num / frameNum + 1;
            if (increaseNum == 0 || increaseNum % 10 == 0 || increaseNum % 5 == 0)
            {
                increaseNum += 1;
            }
             
            int textNum = 0;
            for (int i = 0; textNum<num; i++)
            {
                textNum = i * increaseNum;
                if (textNum > num)
                {
                    textNum = num;
                }
                mCoinNum.text = string.Format("+{0}",textNum);
                yield return 1;
            }
        }
        
        protected void OnEnd()
        {
            mRoot.End();
        }

        /// <summary>
        /// mRewardTip is refreshed without a null check, unlike the button entries.
        /// </summary>
        protected void RefreshButtonTips()
        {
            mRewardTip.Refresh();
            foreach (var button in mButtons)
            {
                if (button != null)
                {
                    button.Refresh();
                }
            }
        }

    }

}
