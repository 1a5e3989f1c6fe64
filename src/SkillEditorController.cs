/*
 * Runs a skill editor scene. It asks a socket server for one role's agent info, starts a battle
 * from a local JSON file, adds that role as an attacking agent beside defenders built from the
 * file, and fills popup lists with the role's skill, buff and suit ids. OnPlay picks an event type
 * from the chosen category and asks the server for the matching event. The reply, or a locally
 * built default when the reply is empty, is broadcast as EVENT_CAST_SKILL. OnRefresh tears the
 * battle down and repeats the request for the ids typed into the inputs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class SkillEditorController : MonoBehaviour {
    /// <summary>
    /// The category keys are also the popup item text, and CategoryPopupChange and OnPlay compare
    /// the popup value against them.
    /// </summary>
    const string skill_category_key = "skill";
    const string buff_category_key = "buff";
    const string halo_category_key = "halo";
    const string suit_category_key = "suit_change";
    const string demo_category_key = "demo";

    /// <summary>
    /// These action items appear only for the buff category: play selects buffPlay, and anything
    /// else selects buffMount.
    /// </summary>
    const string buff_action_mount_key = "mount";
    const string buff_action_play_key = "play";

    /// <summary>
    /// Each broadcast here uses this name, whether the event came from the server, was built
    /// locally or is a demo event.
    /// </summary>
    public const string EVENT_CAST_SKILL = "event_skilleditor_cast_skill";
    const string battleJsonName = "SkillEditorConfig/SkillEditorBattle";

    public UIPopupList categoryPopupList;
    public UIPopupList actionPopupList;
    public UIPopupList idPopupList;

    public UIInput inputRoleId;
    public UIInput inputArtifactId;

    public UIToggle isArtifactAttackToggle;
    public UIToggle isRevertToggle;
    public UIToggle isTimeToggle;
    public UIToggle isHorizontal;
    public UIToggle isForward;

    public SkillEditorTimer editorTimer;
	
	string mHost = "192.168.2.15";
	int mPort = 2234;
	
    /// <summary>
    /// Suffixes added to a suit prefix: with prefix 1500 they give the ids 1501 to 1506.
    /// </summary>
    int[] suitSkillIds = new int[] {
        1,
        2,
        3,
        4,
        5,
        6
    };

    public int roleId = 70001;
    public int artifactId = 1;

    /// <summary>
    /// Toggle states copied in by the UIToggle callbacks and applied to events before broadcast.
    /// </summary>
    bool mIsCamera;
    private bool mIsCrit = true;
    private bool mIsGuide = true;

    AgentInfo mAgentInfo;
    TBDPlayerModel player;
    TBDViewAgent hero;
    TBDViewAgent firstEnemy;

    /// <summary>
    /// Set by the Switch methods. OnPlay does nothing while it is false.
    /// </summary>
    bool canPlayer;
    /// <summary>
    /// Filled by Init from the hero's agent info and emptied by OnRefresh before the next request.
    /// </summary>
    List<int> mSkillList = new List<int>();
    List<int> mBuffList = new List<int>();

    /// <summary>
    /// Chosen by OnPlay and read by RequestEvents and GetDefaultEvent.
    /// </summary>
    TBEventType mCurEventType;


    bool enableLog = true;

    /// <summary>
    /// The camera pose saved on the first SetHorizontal call, restored when neither view toggle is
    /// on.
    /// </summary>
    Quaternion formerRotation;
    Vector3 formerPosition = Vector3.zero;

    /// <summary>
    /// A suit skill id is prefix plus suffix: role 2 uses 1600, and every other role in range uses
    /// 1500.
    /// </summary>
    const int ROLE_1_SUIT_PREFIX = 1500;
    const int ROLE_2_SUIT_PREFIX = 1600;

    const string KAIFAFU_HOST = "192.168.2.19";
    const string CEHUAFU_HOST = "192.168.2.33";
    const string KAIFAFU_IOS_HOST = "192.168.2.20";
    const string BENJIEKAIFAFU_HOST = "192.168.2.35";
    const int CEHUAFU_PORT = 1234;
      
    #region artifact
    const string artifact_format = "artifact_{0}";
    public GameObject attackArtifactParent;
    public GameObject defendArtifactParent;
    GameObject artifactObj = null;
    float alpha = 0.0f;
    public GameObject SkillParent;
    
    #endregion
    /// <summary>
    /// Points socket commands at a fixed host and port before the first request, then seeds the
    /// inputs from roleId and artifactId.
    /// </summary>
    void Start() {
		mHost = BENJIEKAIFAFU_HOST;
		mPort = CEHUAFU_PORT;
        BJDebug.Log("======================== host ,port"+ mHost+","+mPort);
        Application.targetFrameRate = 30;
        BJDebug.EnableDebug = enableLog;
        inputRoleId.value = roleId.ToString();
        inputArtifactId.value = artifactId.ToString();
        isArtifactAttackToggle.value = true;

        RequestRoleInfo();
    }

    void RequestRoleInfo() {
        Debug.Log("request role info ");
		// Requests agent info for roleId alone. RequestFail simply calls this again, so failures
		// resend the request.
		SocketNetCommand cmd = new SocketNetCommand(this, 44, RequestSuccess, RequestFail);
        // The command is sent without GID and MAC fields and without blocking, to the host and
        // port chosen in Start.
        cmd.UnAddGID();
        cmd.UnAddMac();
        cmd.SetIsBlock(false);
        cmd.SetHost(mHost);
        cmd.SetPort(mPort);
        JsonValue ids = JsonValue.Array();
        ids.Add(roleId);
        cmd.AddField("charactorIds", ids);
        SocketManager.GetInstance().Send(cmd);
    }

    void RequestSuccess(JsonValue json) {
        // An empty agentInfos array returns here, so neither a battle nor skill lists are built.
        if (json.Get("agentInfos").GetLength() <= 0) {
            return;
        }
        JsonValue agentInfo = json.Get("agentInfos").Get(0);
        TestPlayer(agentInfo);

        AddSkillsPrefab();
    }

    void RequestFail(JsonValue json) {
        RequestRoleInfo();
    }

    void TestPlayer(JsonValue attackJson) {
        // The battle layout comes from a local file, and only the attacking role comes from the
        // server.
        JsonValue battleData = BJUtility.ReadJsonFromFile(battleJsonName).Get("root");
        player = TBViewBattleData.GetInstance().playerModel;
        player.StartBattle(battleData);
        TBBattleContext.GetInstance().SetIsRevert(isRevertToggle.value);

        List<TBDViewAgent> defends = new List<TBDViewAgent>();
        JsonValue enemies = battleData.Get("defends");
        // Defenders get ids 100 plus their index, in file order, and each is added to the player
        // as it is built.
        for (int i = 0; i < enemies.GetLength(); i++) {
            int id = 100;
            defends.Add(CreateViewAgent(id + i, enemies.Get(i), false));
            player.AddMember(defends[i]);
        }

        // The file must list at least one defender. The first one becomes the default target for
        // locally built events, and the hero gets id 0.
        firstEnemy = defends[0];
        hero = CreateViewAgent(0, attackJson, true);
        player.AddMember(hero);

        // Init fills the skill and buff lists from the hero's agent info and resets the category
        // popup.
        Init(hero.GetAgentInfo());
        // The time toggle selects a 1.2 time scale with speedup 0; otherwise the scale is 2.5 with
        // speedup 2.
        if (isTimeToggle.isChecked) {
            Time.timeScale = 1.2f;
            TBBattleContext.GetInstance().SetSpeedup(0);
        } else {
            Time.timeScale = 2.5f;
            TBBattleContext.GetInstance().SetSpeedup(2);
        }
        // 关闭默认镜头节目播放
        TBDPlayerModel.GetInstance ().SetIsDefaultCameraAnim (false);
    }

    public void Init(AgentInfo agentInfo) {
        mAgentInfo = agentInfo;
        // The id charactorId × 1000 is added first when the skill map lacks it, so character 70001
        // gives 70001000.
        int skillId = mAgentInfo.GetCharactorId() * 1000;
        if (!mAgentInfo.GetSkillMap().ContainsKey(skillId)) {
            mSkillList.Add(skillId);
        }

        // The normal skill is added unless it has that same id.
        if (mAgentInfo.GetNormalSkill().GetId() != skillId) {
            mSkillList.Add(mAgentInfo.GetNormalSkill().GetId());
        }

        // Each mapped skill is added. A skill with a buff also adds its buff_kind to the buff
        // list, and a special buff adds the skill id nested under extraData.skillData.
        foreach(SkillInfo skillInfo in mAgentInfo.GetSkillMap().Values) {
            mSkillList.Add(skillInfo.GetId());
            if (skillInfo.GetBuffType() != BuffType.none) {
                JsonValue buffData = skillInfo.GetBuffData();
                int buffKind = buffData.Get("buff_kind").GetInt();
                mBuffList.Add(buffKind);
                if(skillInfo.GetBuffType() == BuffType.special) {
                    JsonValue extraData = buffData.Get("extraData");
                    extraData = extraData.Get("skillData");
                    SkillInfo skillData = new SkillInfo(extraData);
                    mSkillList.Add(skillData.GetId());
                }
            }
        }

        // The character id itself is appended last as a further entry.
        mSkillList.Add(mAgentInfo.GetCharactorId());

        categoryPopupList.Clear();
        categoryPopupList.AddItem(skill_category_key);
        categoryPopupList.AddItem(buff_category_key);
        categoryPopupList.AddItem(halo_category_key);
        categoryPopupList.AddItem(suit_category_key);
        categoryPopupList.AddItem(demo_category_key);

        // Starts on the skill category and fills the id popup to match it.
        categoryPopupList.value = skill_category_key;
        SwitchToSkillOrHalo();
    }

    /// <summary>
    /// Shared by the skill and halo categories, which both list mSkillList. The first id is
    /// preselected and the action list is emptied.
    /// </summary>
    void SwitchToSkillOrHalo() {
        idPopupList.Clear();
        foreach(int skillId in mSkillList) {
            idPopupList.AddItem(skillId.ToString());
        }
        if (mSkillList.Count > 0) {
            idPopupList.value = mSkillList[0].ToString();
            canPlayer = true;
        } else {
            canPlayer = false;
        }

        actionPopupList.Clear();
    }

    void SwitchToSuitSkill() {
        // Role ids outside 1 to 100, the default 70001 among them, leave the popups unchanged.
        // Role 2 lists 1601 to 1606, and role 5 lists 1501 to 1506.
        if (roleId < 1 || roleId > 100) {
            return;
        }
        int fragment_prefix = ROLE_1_SUIT_PREFIX;
        if(roleId == 2) {
            fragment_prefix = ROLE_2_SUIT_PREFIX;
        }

        idPopupList.Clear();
        foreach(int skill_suffix in suitSkillIds) {
            idPopupList.AddItem((fragment_prefix + skill_suffix).ToString());
        }
        if (suitSkillIds.Length > 0) {
            idPopupList.value = (fragment_prefix + suitSkillIds[0]).ToString();
            canPlayer = true;
        } else {
            canPlayer = false;
        }

        actionPopupList.Clear();
    }

    void SwitchToBuff() {
        idPopupList.Clear();
        foreach(int buffId in mBuffList) {
            idPopupList.AddItem(buffId.ToString());
        }
        if (mBuffList.Count > 0) {
            idPopupList.value = mBuffList[0].ToString();
            canPlayer = true;
        } else {
            canPlayer = false;
            // With no buffs, the popup shows a placeholder and play stays disabled.
            idPopupList.value = "none buff";
        }

        actionPopupList.Clear();
        actionPopupList.AddItem(buff_action_mount_key);
        actionPopupList.AddItem(buff_action_play_key);
    }

    void SwitchToDemo() {
        actionPopupList.Clear();
        idPopupList.Clear();
    }
    #region UI events

    /// <summary>
    /// Rebuilds the id and action lists for the category just picked.
    /// </summary>
    public void CategoryPopupChange() {
        if (categoryPopupList.value == skill_category_key) {
            SwitchToSkillOrHalo();
        }else if(categoryPopupList.value == buff_category_key) {
            SwitchToBuff();
        }else if(categoryPopupList.value == halo_category_key) {
            SwitchToSkillOrHalo();
        } else if(categoryPopupList.value == suit_category_key) {
            SwitchToSuitSkill();
		} else if(categoryPopupList.value == demo_category_key) {
			SwitchToSuitSkill();
		}
    }

    public void OnCameraChange() {
        // UIToggle.current is the toggle whose change triggered this callback.
        mIsCamera = UIToggle.current.value;
        BJDebug.Log("is camera " + mIsCamera);
    }

    public void OnCritChange() {
        mIsCrit = UIToggle.current.value;
        BJDebug.Log("crit " + mIsCrit);
        BJDebug.Log("mIsGuide " + mIsGuide);
    }

    public void OnGuideChange() {
        mIsGuide = UIToggle.current.value;
        BJDebug.Log("crit " + mIsCrit);
        BJDebug.Log("mIsGuide " + mIsGuide);
    }
    #endregion

    void RequestEvents() {
		// The event key joins the numeric event type and the selected id, so type value 3 with id
		// 1501 gives 3_1501.
		string skillEvent = (int)mCurEventType + "_" + int.Parse(idPopupList.value);
		SocketNetCommand cmd = new SocketNetCommand(this, 43, RequestEventSuccess, RequestEventSuccess);
		cmd.UnAddGID();
		cmd.UnAddMac();
		cmd.SetIsBlock(false);
		cmd.SetHost(mHost);
		cmd.SetPort(mPort);
		JsonValue eventIds = JsonValue.Array();
		eventIds.Add(skillEvent);
		cmd.AddField("ids", eventIds);
		SocketManager.GetInstance().Send(cmd);
    }

    void RequestEventSuccess(JsonValue json) {
        JsonValue skillEvents = json.Get("skillEventInfos");
        // A missing, empty or null first entry falls back to GetDefaultEvent.
        if (!skillEvents.IsNull() && skillEvents.GetLength() > 0 && !skillEvents.Get(0).IsNull()) {
            JsonValue skillevent = skillEvents.Get(0);
            TBSkillEvent tBskillEvent = TBSkillEvent.GetSkillEventByJson(skillevent);

            tBskillEvent.SetCameraAnim(mIsCamera);
            tBskillEvent.SetGuide(mIsGuide);
            // Target entries whose agents are not in the current battle are dropped before
            // broadcasting.
            RefineEvent(tBskillEvent);

            if(tBskillEvent.GetType() == TBEventType.suitSkill) {
                // 变身
                AgentProxy agentProxy = hero.GetAgentProxy();
                // The model id is 71000 plus the event id's last digit, so event 1503 switches the
                // hero to model 71003.
                int id = tBskillEvent.GetEventId() % 10 + 71000;
                agentProxy.GetAgentInfo().SetModelId(id);
            }

            if (tBskillEvent.GetType() == TBEventType.embodiment) {
                AgentProxy agentProxy = hero.GetAgentProxy();
                int id = 79044;
                // Each embodiment event switches the hero's model between the two ids.
                if (agentProxy.GetAgentInfo().GetModelId() == 79044) {
                    id = 70044;
                } else {
                    id = 79044;
                }
                agentProxy.GetAgentInfo().SetModelId(id);
            }

            EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>(EVENT_CAST_SKILL, tBskillEvent);
        } else {
            TBSkillEvent skillEvent = GetDefaultEvent();
            EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>(EVENT_CAST_SKILL, skillEvent);
        }
    }

    void RefineEvent(TBSkillEvent skillEvent) {
        // Missing targets are collected first and removed in a second loop, so the target
        // collection does not change while it is enumerated.
        List<TBSkillEvent> lostTargetDatas = new List<TBSkillEvent>();
        foreach(TBSkillEvent data in skillEvent.GetTargetDatas()) {
            int targetId = data.GetTarget();
            player = TBViewBattleData.GetInstance().playerModel;
            TBDViewAgent targetAgent = player.GetViewAgent(targetId);
            if (targetAgent == null) {
                lostTargetDatas.Add(data);
            }
        }

        foreach(TBSkillEvent data in lostTargetDatas) {
            skillEvent.RemoveTargetData(data);
        }
    }

    /// <summary>
    /// Builds an event locally in which the hero casts the popup's id on the first enemy. Skill
    /// events also carry the crit, camera and guide flags. Suit skills target the hero instead and
    /// change its model the same way the server path does.
    /// </summary>
    TBSkillEvent GetDefaultEvent() {
        string category = categoryPopupList.value;
        TBSkillEvent skillEvent = null;
        BJDebug.Log("agent id is " + hero.GetAgentProxy().GetAgentId());
        BJDebug.Log("agent id is " + firstEnemy.GetAgentProxy().GetAgentId());
        switch(mCurEventType) {
            case TBEventType.skill:
                skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), mCurEventType, int.Parse(idPopupList.value));
                skillEvent.SetTarget(firstEnemy.GetAgentProxy().GetAgentId());
                skillEvent.SetCrit(mIsCrit);
                skillEvent.SetCameraAnim(mIsCamera);
                skillEvent.SetGuide(mIsGuide);
                break;
            case TBEventType.buffMount:
                skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), mCurEventType, int.Parse(idPopupList.value));               
                skillEvent.SetTarget(firstEnemy.GetAgentProxy().GetAgentId());
                break;
            case TBEventType.buffPlay:
                skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), mCurEventType, int.Parse(idPopupList.value));               
                skillEvent.SetTarget(firstEnemy.GetAgentProxy().GetAgentId());
                break;
            case TBEventType.haloMount:
                skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), mCurEventType, int.Parse(idPopupList.value));               
                skillEvent.SetTarget(firstEnemy.GetAgentProxy().GetAgentId());
                break;
            case TBEventType.suitSkill:
                skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), mCurEventType, int.Parse(idPopupList.value));
                skillEvent.SetTarget(hero.GetAgentProxy().GetAgentId());
                AgentProxy agentProxy = hero.GetAgentProxy();

                int id = skillEvent.GetEventId() % 10 + 71000;
                Debug.Log("change to "+id);
                skillEvent.SetCameraAnim(mIsCamera);
                agentProxy.GetAgentInfo().SetModelId(id);
                break;
        }
        // Every default event gets an HP offset of -1000.
        skillEvent.SetHpOffset(-1000);
        return skillEvent;
    }

    public void OnPlay() {
        if (!canPlayer) {
            BJDebug.Log("current can't play");
            return;
        }

        // Demo skips the server and broadcasts a demo event at once.
        string category = categoryPopupList.value;
        if(category == demo_category_key) {
            OnSendDemoEvent();
            return;
        }
        if (category == skill_category_key) {
            mCurEventType = TBEventType.skill;
        }else if(category == buff_category_key) {
            mCurEventType = TBEventType.buffMount;
            if(actionPopupList.value == buff_action_play_key) {
                mCurEventType = TBEventType.buffPlay;
            }
        }else if(category == halo_category_key) {
            mCurEventType = TBEventType.haloMount;
        }else if(category == suit_category_key) {
            mCurEventType = TBEventType.suitSkill;
        }
        RequestEvents();
    }

    void OnSendDemoEvent() {
        // The demo event carries roleId as its event id.
        TBSkillEvent skillEvent = new TBSkillEvent(hero.GetAgentProxy().GetAgentId(), TBEventType.demo, roleId);
        EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>(EVENT_CAST_SKILL, skillEvent);
    }

    public void OnRefresh() {
        if (hero != null) {
            // Teardown runs only once a hero exists, that is after a successful first request.
            // Both sides' members are destroyed, and the timer and time record re-add their
            // listeners after the event center cleanup.
            mSkillList.Clear();
            mBuffList.Clear();
            player.DestroyMembers(true);
            player.DestroyMembers(false);

            EventNotificationCenter.GetInstance().Cleanup();
        }

        // Convert.ToInt32 throws FormatException for non-numeric text, so the request below runs
        // only when both inputs hold integers.
        roleId = Convert.ToInt32(inputRoleId.value);
        artifactId = Convert.ToInt32(inputArtifactId.value);

        editorTimer.AddListener();
        SkillTimeRecord.GetInstance().AddListener();

        RequestRoleInfo();
        // The camera is set right after the request is sent, without waiting for the reply.
        SetHorizontal();
    }

    void AddSkillsPrefab() {
        // The prefab name is TBDSkillSet plus the role id, for example TBDSkillSet70001. The skill
        // list goes to EditorSkillOnPlaying only when that prefab loads.
        string battleObj = ("TBDSkillSet" + roleId);
        GameObject battleObject = AssetBundleLoad.Instance.LoadObject<GameObject>(battleObj, ".prefab");

        if (battleObject != null) {
            GoContainer containerTest = battleObject.GetComponent<GoContainer>();
            EditorSkillOnPlaying.instance.AddSkillObj(mSkillList.ToArray(), roleId);
        }
    }

    TBDViewAgent CreateViewAgent(int id, JsonValue roleJsonData, bool isAttack) {
        AgentProxy agentProxy = null;
        AgentInfo agentInfo = new AgentInfo(roleJsonData);
        // The pos field gives the agent's position, and the last argument is true only for
        // character ids above 880000.
        agentProxy = new AgentProxy(id, roleJsonData.Get("pos").GetInt(), agentInfo, isAttack, agentInfo.GetCharactorId() > 880000);
        
        return TBDViewAgent.Create(agentProxy);
    }
    
    #region 以玩家的角度播放动作
    void SetHorizontal () {
        Camera camera = CameraManager.GetInstance().camera3D;

        // A zero position means no pose has been saved yet, so the pose is captured on the first
        // call only.
        if(formerPosition == Vector3.zero) {
            formerPosition = camera.transform.localPosition;
            formerRotation = camera.transform.localRotation;
        }

        // Horizontal takes precedence over forward. With neither toggle on, the saved pose is
        // restored.
        if (isHorizontal.value) {
            camera.transform.localPosition = new Vector3(-61.91f, 3.66f, 13.23f);

            Vector3 rotateVector = new Vector3(30,90,0);
            Quaternion effectRotation = Quaternion.Euler(rotateVector);
            camera.transform.localRotation = effectRotation;
        } else if(isForward.value) {
            camera.transform.localPosition = new Vector3(-38.31186f, -0.98f, -3.2f);

            Vector3 rotateVector = new Vector3(10.427f, 179.978f, 0.119f);
            Quaternion effectRotation = Quaternion.Euler(rotateVector);
            camera.transform.localRotation = effectRotation;
        } else {
            camera.transform.localPosition = formerPosition;
            camera.transform.localRotation = formerRotation;
        }
    }
    #endregion
    
    void RefreshArtifact () {
        NGUIUtility.ClearChildren(attackArtifactParent);
        NGUIUtility.ClearChildren(defendArtifactParent);

        // Loads artifact_{id}, for example artifact_1, and keeps it inactive while it is parented
        // and made fully transparent, before fading it in.
        artifactObj = AssetBundleLoad.Instance.CreateGameObject(string.Format(artifact_format, artifactId));
        artifactObj.SetActive(false);
        
        IsArtifactAttack = isArtifactAttackToggle.value;
        if(IsArtifactAttack){
            NGUIUtility.SetParent(artifactObj, attackArtifactParent);
            // Only the attacking artifact is turned 180 degrees around y.
            artifactObj.transform.localRotation = Quaternion.Euler(0,180,0);
        }else{
            NGUIUtility.SetParent(artifactObj, defendArtifactParent);
        }
        alpha = 0;
        artifactObj.GetComponentInChildren<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, alpha));
        artifactObj.SetActive(true);
        // TweenColorToOne runs every 0.1 s, starting now, until alpha passes 1, which takes about
        // two seconds.
        InvokeRepeating("TweenColorToOne",0,0.1f);
    }
    
    bool IsArtifactAttack = true;
    
    public void ArtifactAttack() {
        Animator anim = null;
        // The animator comes from whichever parent RefreshArtifact last used.
        if(IsArtifactAttack){
            anim = attackArtifactParent.GetComponentInChildren<Animator>();
        }else{
            anim = defendArtifactParent.GetComponentInChildren<Animator>();
        }
        anim.SetBool("IsAttack", true);
        AnimationClip[] clips=anim.runtimeAnimatorController.animationClips;
        // Uses the length of the clip named Attack, or 0 if there is none, plus 0.5 s before the
        // fade-out starts.
        float animationLength = 0;
        for(var i=0;i<clips.Length;i++)
         {
             if(clips[i].name.Equals("Attack")){
                animationLength = clips[i].length;
             }
         }
         animationLength = animationLength + 0.5f;
         alpha = 1;
         Debug.Log("--------------------------AttackLength:"+animationLength);
         InvokeRepeating("TweenColorToZero", animationLength, 0.1f);
    }
    
    /// <summary>
    /// Works like ArtifactAttack but sets IsSkill and waits for the Skill clip's length.
    /// </summary>
    public void ArtifactSkill() {
        Animator anim = null;
        if(IsArtifactAttack){
            anim = attackArtifactParent.GetComponentInChildren<Animator>();
        }else{
            anim = defendArtifactParent.GetComponentInChildren<Animator>();
        }
        anim.SetBool("IsSkill", true);
        AnimationClip[] clips = anim.runtimeAnimatorController.animationClips;
        float animationLength = 0;
        for(var i = 0; i < clips.Length; i++){
            if(clips[i].name.Equals("Skill")){
                    animationLength = clips[i].length;
            }
        }
        animationLength = animationLength + 0.5f;
        alpha = 1;
        Debug.Log("--------------------------SkillLength:" + animationLength);
        InvokeRepeating("TweenColorToZero", animationLength, 0.1f);
    }
    
    /// <summary>
    /// Adds 0.05 per tick. Once alpha exceeds 1, CancelInvoke with no arguments cancels every
    /// pending invoke on this behaviour.
    /// </summary>
    void TweenColorToOne() {
        if(alpha <= 1f){
            alpha += 0.05f;
        } else {
            CancelInvoke();
        }
        artifactObj.GetComponentInChildren<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, alpha));
    }
    
    /// <summary>
    /// Subtracts 0.2 per tick, so from 1 alpha falls through 0.8, 0.6, 0.4 and 0.2 to about 0, then
    /// below 0, and the next tick cancels.
    /// </summary>
    void TweenColorToZero() {
        if(alpha >= 0){
            alpha -= 0.2f;
        } else {
            CancelInvoke();
        }
        artifactObj.GetComponentInChildren<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, alpha));
    }
}
