/*
 * Runs a full multi-round battle from a battle JSON and keeps the view model in step with the
 * logic battle. The constructor seeds the shared battle context and random generator, then starts
 * the DoPlayGame coroutine on the model. For each round, that coroutine resets the view members,
 * builds the next logic battle from the previous result, and steps through pre-start, start,
 * begin, update and end phases. Each logic step runs the AI handler, advances the battle and
 * copies agent state into the proxies through PostUpdate. Skill events arrive through DoReceive
 * and are either played at once or queued while an effect is pausing the logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TBDPlayer : TBDBasePlayer
{
    /// <summary>
    /// Singleton is set in the constructor before StartBattle runs, so code reached during start-up
    /// can already find this player through GetInstance.
    /// </summary>
    protected static TBDPlayer sInstance = null;

    protected TBDLogicBattleWrap allBattle_;
    protected TBLogicBattle battle_;
    protected TBAIHandler aiHandler_;

    /// <summary>
    /// Result codes are read bitwise in ResetBattle: bit 1 marks the attack side and bit 2 marks
    /// the defend side.
    /// </summary>
    protected int finalResult_ = 2;
    /// <summary>
    /// Starts at 0 so the first HasNextBattle check and ResetBattle see no finished round, and the
    /// first InitNextBattle builds both sides.
    /// </summary>
    protected int lastResult_ = 0;

    /// <summary>
    /// Starts at -1 because InitNextBattle increments it before use, so the first round gets index
    /// 0.
    /// </summary>
    protected int curBattleCount_ = -1;

    //for GVG
    private bool mAutoCompleteGame = false;
    /// <summary>
    /// Accumulated by DoWaitTime and reset to the current time at the start of DoBeginGame and
    /// DoUpdateImpl.
    /// </summary>
    protected float curRunTime_ = Time.time;
    public TBDPlayer(TBDPlayerModel model) : base(model)
    {
        sInstance = this;
        JsonValue json = model_.GetBattleJson();
        StartBattle(json);
    }

    public static TBDPlayer GetInstance()
    {
        return sInstance;
    }

    /// <summary>
    /// Clears the singleton and tears down the model's GameObject, the battle context and the view
    /// battle data together.
    /// </summary>
    public static void DestroyInstance()
    {
        sInstance = null;
        GameObject.Destroy(TBDPlayerModel.GetInstance().gameObject);
        TBBattleContext.ReleaseContext();
        TBViewBattleData.DestroyInstance();
    }

    public int GetLastResult()
    {
        return lastResult_;
    }

    /********************************敌我对象***********************************/
    public void RemoveAgent(int playerId)
    {
        // The logic agent's own id is what the model tracks, so the player id is first mapped
        // through the battle.
        TBLogicAgent agent = battle_.GetAgent(playerId);
        model_.RemvoeMember(agent.GetId());
    }

    public void AddAgent(int playerId)
    {
        TBLogicAgent agent = battle_.GetAgent(playerId);
        AddAgent(agent);
    }

    public void AddAgent(TBLogicAgent agent)
    {
        if(agent == null)
        {
            return;
        }
        // The proxy bundles the logic agent's id, position, info and side for the view, plus the
        // agent itself.
        AgentProxy proxy = new AgentProxy(agent.GetId(),agent.GetPosIndex(),agent.GetInfo(),agent.IsAttack(),agent);
        proxy.SetHaseDeadSkill(agent.HasDeadSkill());
        proxy.SetSkillIds(agent.GetSkillIds());
        if (agent.GetMainSkill() != null)
        {
            MainSkillProxy mainSkillProxy = new MainSkillProxy(proxy, agent.GetMainSkill().GetSkillInfo());
            proxy.SetMainSkill(mainSkillProxy);
        }

        if(agent.IsHero())
        {
            //英雄私有的东西
            TBLogicHeroAgent hero = (TBLogicHeroAgent)agent;
            TBLogicSkill suitSkill = hero.GetSuitSkill();
            if(suitSkill != null)
            {
                // The trailing true marks this proxy as a suit skill, so RefreshMainSkill reads
                // the hero's suit skill instead of its main skill.
                MainSkillProxy mainSkillProxy = new MainSkillProxy(proxy, suitSkill.GetSkillInfo(),true);
                proxy.SetSuitSkill(mainSkillProxy);
                proxy.SetSuitModelId(hero.GetSuitModelId());
            }
        }
           
        TBDViewAgent viewAgent = TBDViewAgent.Create(proxy);
        model_.AddMember(viewAgent);
    }

    //添加神器
    public void AddArtifactAgent(TBLogicArtifactAgent agent)
    {
        if (agent == null)
        {
            return;
        }
        AgentProxy proxy = new AgentProxy(agent.GetArtifactId(), agent.GetArtifactInfo(), agent.IsAttack(), agent);
        if (agent.GetMainSkill() != null)
        {
            MainSkillProxy mainSkillProxy = new MainSkillProxy(proxy, agent.GetMainSkill().GetSkillInfo());
            proxy.SetMainSkill(mainSkillProxy);
        }
      
        TBDViewAgent viewAgent = TBDViewAgent.Create(proxy);
        model_.SetArtifact(viewAgent);
    }

    protected void InitAgents(List<TBLogicAgent> members, TBLogicArtifactAgent artifact,bool isAttack = true)
    {
        foreach (TBLogicAgent agent in members)
        {
      
            AddAgent(agent);
        }
        AddArtifactAgent(artifact);
        // XOR flips the side when the context is reversed: attack true with reverse true gives
        // false, and defend false with reverse true gives true.
        isAttack ^= TBBattleContext.GetInstance().IsRevert();
        model_.SetViewAgentVisiable(isAttack, false);
    }

    //--------------------------------------------------------------------------
    //  Description:    start battle by json
    //  Parameter:      json
    //  Return:         none
    //--------------------------------------------------------------------------
    private void DoInit(JsonValue json)
    {
        // The context must be built first, because both seeds below are read from it.
        TBBattleContext.GetInstance().Create(json); 
        ulong seed = TBBattleContext.GetInstance().GetBattleSeed();
        ulong aiSeed = TBBattleContext.GetInstance().GetAIBattleSeed();
        // Seeds the shared generator from both values, so a replay built from the same JSON should
        // draw the same sequence.
        TBBattleRandGenerator.CreateInstance(seed, aiSeed);

        allBattle_ = new TBDLogicBattleWrap();

        // Hooks the model's skill-reserve, auto-complete and send-event callbacks back into this
        // player, so UI input reaches OnReserveSkill, OnAutoComplete and DoReceive.
        model_.AddReserveSkillDel(OnReserveSkill);
        model_.onAutoCompleteCallback = OnAutoComplete;
        model_.AddSendEventDel(SendEventDel);
        
    }

    private void StartBattle(JsonValue json)
    {
        DoInit(json);

        CameraManager.GetInstance().AssignCullMask();
        // The game loop runs as a coroutine hosted by the model component, because this class is
        // not itself a component.
        model_.StartCoroutine(DoPlayGame());
    }

    public void SendEventDel(TBSkillEvent skillEvent)
    {
        DoReceive(skillEvent);
    }


    /// <summary>
    /// 很多其逻辑都在的协程中对不同的状态进行不同的走向
    /// 状态对应：TBDPlayerModel.cs的枚举
    /// </summary>
    /// <returns></returns>
    IEnumerator DoPlayGame()
    {
        Shader.SetGlobalInt("_IsPositiveRimLight", 1);

        // Registers the guide wait so that the finish-game sequence can hold until any running
        // guide ends.
        model_.AddFinishGameDel(OnFinishGameForGuide, true, 0);

        if (HTSceneManager.GetInstance() != null)
        {
            while (HTSceneManager.GetInstance().IsLoadingScene())
            {
                yield return 1;
            }
        }

        EventNotificationCenter.GetInstance().Broadcast("battle_init");

        // One pass per round; the previous round's result decides whether another round follows.
        while (allBattle_.HasNextBattle(lastResult_))
        {
            TBBattleContext.GetInstance().SetIsBattleOn(true);
            ResetBattle();

            // In a GVG kill-team round, code 3 makes InitNextBattle rebuild both sides, and the
            // flag is cleared so later rounds use the real result again.
            if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle && allBattle_.IsKillTeam)
            {
                InitNextBattle(3);
                allBattle_.IsKillTeam = false;
            }
            else
            {
                InitNextBattle(lastResult_);
            }

            battle_.SetResetMAgentQueue();

            TBDPlayerModel.GetInstance().ctrlState = BattleCtrlState.preStart;
            yield return model_.StartCoroutine(model_.OnPreStartBattle(curBattleCount_));

            // Waits frame by frame until the skill view factory reports that its loading is done,
            // so no skill view plays before its assets exist.
            while (!TBDSkillViewFactory.GetInstance().IsInitFinish())
            {
                yield return 0;
            }

            EventNotificationCenter.GetInstance().Broadcast<int, int>("battle_state_event", 99, lastResult_);

            TBDPlayerModel.GetInstance().ctrlState = BattleCtrlState.start;
            yield return model_.StartCoroutine(model_.OnStartBattle(curBattleCount_));

            // In GVG each of results 0, 1 and 2 is stored in the context; only result 0 also sends
            // the GVG UI data.
            if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle)
            {
                if(lastResult_ == 1)
                {
                    TBBattleContext.GetInstance().SetLastResult(lastResult_);
                }
                else if(lastResult_ == 2)
                {
                    TBBattleContext.GetInstance().SetLastResult(lastResult_);
                }
                else if(lastResult_ == 0)
                {
                    TBBattleContext.GetInstance().SetLastResult(lastResult_);
                    EventNotificationCenter.GetInstance().Broadcast<JsonValue>("battle_gvg_ui_object", TBBattleContext.GetInstance().GetJsonData());
                }

            }

            EventNotificationCenter.GetInstance().Broadcast<int, int>("battle_state_event", 0, lastResult_);

            battle_.GetQueueAgentsSpeed();
            EventNotificationCenter.GetInstance().Broadcast<string, string>("BATTLE_PK_SPEED_UI_EVENT", string.Format("{0:N2}", BattleParam.GetInt(battle_.GetAttackSpeed()).ToString()), string.Format("{0:F}", BattleParam.GetInt(battle_.GetDefendSpeed()).ToString()));
            // Fixed pause after the speed UI broadcast before the logic begins.
            yield return new WaitForSeconds(3.5f);

            TBDPlayerModel.GetInstance().ctrlState = BattleCtrlState.gameBeginLoop;
            yield return model_.StartCoroutine(DoBeginGame());

            TBDPlayerModel.GetInstance().ctrlState = BattleCtrlState.gameUpdateLoop;

            yield return model_.StartCoroutine(DoUpdateImpl());

            TBDPlayerModel.GetInstance().ctrlState = BattleCtrlState.gameEnd;
            yield return model_.StartCoroutine(DoEndGame());
          
            float startTime = Time.time;

            // Gives remaining skill and view animations up to 2 seconds to finish, then moves on
            // even if they are still playing.
            while (model_.HasSkillPlayer() || model_.HasViewPlaying())
            {
                if(Time.time - startTime > 2f)
                {
                    break;
                }
                yield return 1;
            }

           
            // Win counts and killed agents are collected into the wrapper before OnEndBattle, so
            // the next HasNextBattle check sees this round.
            allBattle_.ChangeWinBattleCount(lastResult_);
            allBattle_.AddKillAgents(battle_.GetKillAgents());

            yield return model_.StartCoroutine(model_.OnEndBattle(lastResult_));

            EventNotificationCenter.GetInstance().Broadcast<int, int>("battle_state_event", 1, lastResult_);
        }

        yield return model_.StartCoroutine(model_.OnFinishGame());


        Shader.SetGlobalInt("_IsPositiveRimLight", -1);
        TBBattleContext.GetInstance().SetIsBattleOn(false);
        // Writes the last round's outcome to a file after the battle flag is turned off.
        RecordResult();

    }


    protected IEnumerator OnFinishGameForGuide()
    {
        EventNotificationCenter.GetInstance().Broadcast<int,int>("battle_state_event", 6, lastResult_);
        yield return 1;
        while(Base.GuideDataManager.GetInstance().IsGuiding())
        {
            yield return 1;
        }

    }


    protected void RecordResult()
    {
       TBLogicBattle battle = battle_;
       string path = "BattleTest/";
       JsonValue json = JsonValue.Object();
       json.Add("randNum", TBBattleContext.GetInstance().GetRandNum());
       // Result 2 records the attack team's HPs with the attack-wins label; any other result
       // records the defend team's HPs with the defend-wins label.
       if (battle.GetBattleResult() == 2)
       {
            json.Add("hps",battle.GetTeam(true).GetTeamHPs());
            json.Add("win", "攻方赢");
        }
        else
        {
            json.Add("win", "守方赢");
            json.Add("hps", battle.GetTeam(false).GetTeamHPs());
        }
        BJUtility.WriteJsonToFile(json, path + "result");
       
    }
    //--------------------------------------------------------------------------
    //  Description:    创建下一场战斗
    //  Parameter:      战斗结果：攻方胜利返回defend ，守方胜利返回attack，平局同事返回
    //  Return:         none
    //--------------------------------------------------------------------------
    //create the battle
    private void InitNextBattle(int battleResult)
    {
        // Moves asset-bundle loading from player priority to normal priority.
        AssetBundleLoad.Instance.ChangePriority(BJABPriority.player, BJABPriority.normal);
        model_.StartCoroutine(TBDSkillViewFactory.GetInstance().PreLoadBuffLoopContainer());
        curBattleCount_++;
        TBBattleContext.GetInstance().SetCurBattleIndex(curBattleCount_);


        // Code 0 or 3 builds both sides, code 1 rebuilds only the attack side and code 2 only the
        // defend side, which matches the sides ResetBattle destroyed.
        battle_ = allBattle_.CreateNextBattle(battleResult);

        JsonValue json = JsonNull.GetInstance();
        // Video playback reads the recorded log for this round index and runs without AI; live
        // battles get an AI handler and start from an empty log.
        if (TBBattleContext.GetInstance().IsVideo())
        {
            aiHandler_ = null;
            json = TBBattleContext.GetInstance().GetBattleLog(curBattleCount_);
        }
        else
        {

            aiHandler_ = TBAIBattleHandlerFactory.GetInstance().Create(battle_, TBBattleContext.GetInstance().GetBattleType());
            BJDebug.Log("finish ");
        }


        battle_.InitLogs(json);
        // The model becomes the event receiver, so logic events reach the view through the model's
        // send-event callback and then DoReceive.
        battle_.SetEventReceiver(model_);

        //根据战斗结果规划初始化战斗
        switch (battleResult)
        {
            case 0:
            case 3:
                InitAgents(battle_.GetAttackMembers(), battle_.GetArtifact(true),true);
                InitAgents(battle_.GetDefendMembers(), battle_.GetArtifact(false),false);
                break;
            case 2:
                InitAgents(battle_.GetDefendMembers(), battle_.GetArtifact(false),false);
                break;
            case 1:
                InitAgents(battle_.GetAttackMembers(), battle_.GetArtifact(true),true);
                break;
        }

        //先化资源
        foreach (TBDViewAgent agent in model_.GetViewAgents())
        {
           // Starts preloading resources for every view agent now present, including survivors
           // kept from the previous round.
           BJABManager.GetInstance().StartCoroutine(agent.PreAgentResource());
        }

      
        AssetBundleUnLoad.Create(BJABPriority.scene);

        EventNotificationCenter.GetInstance().Broadcast("INIT_USER_INTERFACE");


        TBActionPlayer player = battle_.GetActionPlayer();
        TBBattleContext.GetInstance().AddActionPlayer(player);
    }

    private void ResetBattle()
    {
        // Example: a result of 1 destroys only the attack views, 2 only the defend views, 3 both
        // sides and 0 neither, so surviving views stay on stage between rounds.
        bool ackLive = (lastResult_ & 1) > 0;
        bool defLive = (lastResult_ & 2) > 0;

        // A GVG kill-team round clears both sides whatever the result was.
        if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle && allBattle_.IsKillTeam)
        {
            model_.DestroyMembers(true);
            model_.DestroyMembers(false);
            mAutoCompleteGame = false;
            return;
        }

        if (ackLive)
        {
            BJDebug.LogCR("destroy attack ");
            model_.DestroyMembers(true);
        }
        if (defLive)
        {
            BJDebug.LogCR("destroy defend ");
            model_.DestroyMembers(false);
        }

        mAutoCompleteGame = false;
    }


    /// <summary>
    /// Logic must hold while a guide runs, or while effect pausing is on and the battle still has
    /// an effect casting.
    /// </summary>
    private bool IsLogicWaitAnim()
    {
        if (Base.GuideDataManager.GetInstance().IsGuiding())
        {
            return true;
        }
        if (!isEffectPause_)
        {
            return false;
        }
        if (!battle_.IsEffectCasting())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Waits one turn length from the battle params and advances the running clock by that length.
    /// </summary>
    protected IEnumerator DoWaitTime()
    {
        float offsetTime = 0;
        float tempTime = TBBattleContext.GetInstance().GetBattleParam().timePerTurn;

        yield return new WaitForSeconds(tempTime - offsetTime);
        curRunTime_ += tempTime;
        offsetTime = Time.time - curRunTime_;
    }


    protected IEnumerator DoBeginGame()
    {
        curRunTime_ = Time.time;
        CameraManager.GetInstance().SyncPropOfCameras();
       while(Base.GuideDataManager.GetInstance().IsGuiding() )
       {
           yield return 1;
       }
	   
        battle_.OnBattleBegin();
        yield return 1;
        // After OnBattleBegin, turns are spent waiting until no animation holds the logic and no
        // events are queued.
        while (IsLogicWaitAnim() || eventQueue_.Count > 0)
        {
            yield return model_.StartCoroutine(DoWaitTime());
        }

        // The fast start runs one logic step per frame per unit of timeScale. A timeScale below 1
        // still runs one logic step per frame.
        if (GlobalConfig.IsBattleStartSpeedUp)
        {
            // Example: a timeScale of 2.5 gives 2 logic steps between yields, and 0.5 gives 1.
            int passFrame = Mathf.Max(1, (int)Time.timeScale);
            int curCount = 0;
            // Runs logic steps until one of them makes the logic wait on an animation.
            while (!IsLogicWaitAnim())
            {
                if (aiHandler_ != null)
                {
                    aiHandler_.Execute();
                }

                battle_.DoUpdate();
                PostUpdate();
                model_.OnUpdateDel();
                model_.SetRunTurns(battle_.GetTurn());

                curCount++;
                if (curCount % passFrame == 0)
                {
                    yield return 1;
                }
            }
        }
    }


    protected IEnumerator DoUpdateImpl()
    {
        curRunTime_ = Time.time;
        // Normal play: one logic step per turn wait, skipped while the logic is waiting on
        // animation, until the round ends or auto-complete is requested.
        while (!CheckIsOneBattleEnd() && !mAutoCompleteGame)
        {
            if(!IsLogicWaitAnim())
            {
                if (aiHandler_ != null)
                {
                    aiHandler_.Execute();
                }

                battle_.DoUpdate();
                PostUpdate();
                 
                model_.OnUpdateDel();
                model_.SetRunTurns(battle_.GetTurn());  
            }
            
            yield return model_.StartCoroutine(DoWaitTime());
        }

        if (mAutoCompleteGame)
        {
            // Auto-complete runs logic without turn waits and yields only every 50 iterations, so
            // the round finishes within a few frames.
            int passFrame = 50;
            int curCount = 0;
            while(!CheckIsOneBattleEnd())
            {
                if (!IsLogicWaitAnim())
                {
                    if (aiHandler_ != null)
                    {
                        aiHandler_.Execute();
                    }

                    battle_.DoUpdate();
                    PostUpdate();

                    model_.OnUpdateDel();
                    model_.SetRunTurns(battle_.GetTurn());
                }
                

                curCount++;
                if (curCount % passFrame == 0)
                {
                    yield return 1;
                }
            }


            // Views missed the dropped events during auto-complete, so their death and blood are
            // brought up to date from the logic agents.
            DoACRefresh(battle_.GetAttackMembers());
            DoACRefresh(battle_.GetDefendMembers());
        }
    }

    private void DoACRefresh(List<TBLogicAgent> agents)
    {
        foreach (TBLogicAgent agent in agents)
        {
            int agentId = agent.GetId();
            TBDViewAgent viewAgent = TBDPlayerModel.GetInstance().GetViewAgent(agentId);
            if (agent.IsDead())
            {
                // Dead logic agents play their death on the view; all others only have their blood
                // refreshed.
                viewAgent.DoDie(null);
                continue;
            }
            viewAgent.RefreshBlood();
        }

    }

    /// <summary>
    /// for gvg
    /// </summary>
    public void OnAutoComplete()
    {
        BJDebug.Log("---------------------------Battle is " + TBDPlayerModel.GetInstance().ctrlState);
        // Only honoured during the update loop; the queues are emptied so that CheckIsOneBattleEnd
        // is not held up by events that will never play.
        if (TBDPlayerModel.GetInstance().ctrlState == BattleCtrlState.gameUpdateLoop)
        {
            mAutoCompleteGame = true;
            eventQueue_.Clear();
            dropEvents.Clear();
        }
    }

    protected IEnumerator DoEndGame()
    {
        // The result is read before OnBattleEnd, and DoPlayGame's next HasNextBattle and
        // ResetBattle depend on it.
        lastResult_ = battle_.GetBattleResult();
        battle_.OnBattleEnd();
        while (IsLogicWaitAnim())
        {
            yield return 1;
        }
    }


    

    /// <summary>
    /// Runs after every logic step and copies each view agent's AP percent, skill states and debug
    /// text from its logic agent.
    /// </summary>
    private void PostUpdate()
    { 
        foreach (TBDViewAgent viewAgent in model_.GetViewAgents())
        {
            AgentProxy proxy = viewAgent.GetAgentProxy();
            TBLogicAgent agent = battle_.GetAgent(proxy.GetAgentId());
            proxy.SetApPercent(agent.GetApPercent());

            RefreshMainSkill(proxy.GetMainSkill());
            RefreshMainSkill(proxy.GetSuitSkill());

            proxy.SetShowInfo(agent.ToString());
        }
    }

  

    private void RefreshMainSkill(MainSkillProxy mainSkillProxy)
    {
        if (mainSkillProxy == null)
            return;
        TBLogicAgent agent = battle_.GetAgent(mainSkillProxy.GetAgentId());
        TBLogicSkill skill = agent.GetMainSkill();
        // Suit-skill proxies follow the hero's suit skill rather than the main skill.
        if(mainSkillProxy.IsSuitSkill())
        {
            skill = ((TBLogicHeroAgent)agent).GetSuitSkill();
        }
        TBLogicTeam team = agent.GetTeam();

        // Priority is dead, then cooldown, then stun, then silence; only when none applies does
        // the skill's trigger state show, or castRightNow when the agent has no skill.
        if (agent.IsDead())
        {
            mainSkillProxy.SetState(TBSkillStatue.dead);
        }
        else if (skill != null && !skill.IsAvailable())
        {
            mainSkillProxy.SetRemainCD(skill.GetRemainSkillCD());
            mainSkillProxy.SetSkillCD(skill.GetTotalCD());
            mainSkillProxy.SetState(TBSkillStatue.cd);
        }
        else if (agent.IsStun())
        {
            mainSkillProxy.SetState(TBSkillStatue.stun);
        }
        else if (agent.IsSilence())
        {
            mainSkillProxy.SetState(TBSkillStatue.slience);
        }
        else
        {
            TBSkillStatue state = skill == null ? TBSkillStatue.castRightNow: skill.GetTriggerState();
            mainSkillProxy.SetState(state);
        }
    }

    void OnReserveSkill(int skillIndex, TBSkillStatue state)
    {
        // Without an AI handler, as in video playback, reservations are ignored.
        if (aiHandler_ == null)
        {
            return;
        }

        TBLogicSkill skill = battle_.GetMainSkill(skillIndex);
        aiHandler_.SetReservedSkill(skill);
        // A skill that can cast now is executed at once and the reservation is then cleared; other
        // states stay reserved for the AI's next Execute.
        if (state == TBSkillStatue.castRightNow)
        {
            aiHandler_.Execute();
            aiHandler_.SetReservedSkill(null);
        }
    }

    private bool CheckIsOneBattleEnd()
    {
        // A round never counts as ended while an effect is pausing or events are still queued, so
        // the last animations play before DoEndGame.
        if(isEffectPause_ || eventQueue_.Count > 0)
        {
            return false;
        }

        bool isFinish = battle_.IsFinish();
        if (isFinish)
        {
            return true;
        }
        
        return false;
    }
    

    public void DoReceive(TBSkillEvent tbEvent)
    {

        // Demo events always play immediately, ahead of every other rule below.
        if(tbEvent.GetType() == TBEventType.demo)
        {
            model_.StartCoroutine(DoReceiveImpl(tbEvent));
            return;
        }

        // During auto-complete, only suit-skill events are handled, so the model can still change;
        // all other events are dropped.
        if(mAutoCompleteGame)
        {
            if(tbEvent.GetType() == TBEventType.suitSkill)
            {
                PlaySuitSkill(tbEvent);
            }
            return;
        }
        

        if(tbEvent != null && tbEvent.GetType()== TBEventType.kill)
        {
            // Kill events are set aside in dropEvents instead of being played here.
            dropEvents.Enqueue(tbEvent);
            return;
        }

        if(tbEvent != null && tbEvent.IsAttachEvent())
        {
            return;
        }

        // Extra events play directly on their target view and skip the pause queue.
        if (tbEvent.IsExtraEvent())
        {
            string extraEvent = tbEvent.GetExtraKey();
            TBDViewAgent viewAgent = model_.GetViewAgent(tbEvent.GetTarget());
            viewAgent.DoExtraPlay(tbEvent);
            return;
        }

        //如果正在播放的话，等着-先不考虑替换的事件
        if (isEffectPause_ || Base.GuideDataManager.GetInstance().IsGuiding())
        {
           
            // While paused, embodiment death-skill events are queued in order; the first other
            // death-skill event per caster goes to deadSkillEvents, and later ones from the same
            // caster fall through to the normal queue.
            if(tbEvent.IsDeadSkillEvent())
            {
                if (tbEvent.GetType() == TBEventType.embodiment)
                {
                    eventQueue_.Enqueue(tbEvent);
                    return;
                }

                if (!deadSkillEvents.ContainsKey(tbEvent.GetCastId()))
                {
                    deadSkillEvents.Add(tbEvent.GetCastId(), tbEvent);
                    return;
                }
            }

            eventQueue_.Enqueue(tbEvent);
           
        }
        else
        {
            model_.StartCoroutine(DoReceiveImpl(tbEvent));
        }
    }

    protected override void PlaySuitSkill(TBSkillEvent skillEvent)
    {
        int agentId = skillEvent.GetCastId();
        TBDViewAgent viewAgent = model_.GetViewAgent(agentId);
        AgentProxy proxy = viewAgent.GetAgentProxy();
        TBLogicAgent agent = battle_.GetAgent(proxy.GetAgentId());
        // Refreshes the proxy from the logic agent, since the suit skill has changed the agent's
        // info and main skill.
        proxy.SetAgentInfo(agent.GetInfo());
        proxy.SetHaseDeadSkill(agent.HasDeadSkill());
        if (agent.GetMainSkill() != null)
        {
            MainSkillProxy mainSkillProxy = new MainSkillProxy(proxy, agent.GetMainSkill().GetSkillInfo());
            proxy.SetMainSkill(mainSkillProxy);
        }

        if (mAutoCompleteGame)
        {
            // During auto-complete the model change is broadcast here, because the normal event
            // playback is skipped.
            mSuitModelId = proxy.GetModelId();
            EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("change_model_for_suit", skillEvent);
        }
    }

    public TBDLogicBattleWrap GetAllBattle()
    {
        return allBattle_;
    }

    public void SetFinishCurrentBattle()
    {
        // Ends the current battle by passing the result code 2 to the logic battle.
        battle_.SetFinishCurrentBattle(2);
    }

}
