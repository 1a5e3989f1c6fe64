/*
 * Shows one battle agent (a hero or an artifact) on screen and keeps it in step with battle
 * events. Create builds the GameObject and calls Init, which fills the data fields first and then
 * loads the character model, either at once or as a placeholder that a queued coroutine swaps for
 * the real model. The component keeps its own copy of hp that skill-cast UI events change, and
 * uses it to drive death, revive, the health bar and the hp callback. Buff loop effects are kept
 * per buff id in buffLoopMap_, and each skill player is created here, bound to this agent and run
 * as a coroutine on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TBDViewAgent : MonoBehaviour {

  /// <summary>
  /// One looping buff effect; buffObj can be null when the factory made nothing or after
  /// ClearBuffViews, while the entry itself stays in the map.
  /// </summary>
  protected class BuffViewPair{
    public int buffId;
    public GameObject buffObj;
  }

  /// <summary>
  /// Name given to the mount child created under moveObj; GetMountEffectObj returns suitMount when
  /// asked for exactly this id.
  /// </summary>
  public const string SUIT_MOUNT = "suitMount";

  /// <summary>
  /// Fallback clips, played only when the model has no clip of its own.
  /// </summary>
  private const string common_death_clip = "Audio/soundEffect/common_death";
  private const string common_damage_clip = "Audio/soundEffect/common_damage";

  /// <summary>
  /// Parent of the loaded character model, of suitMount and of any model that GetMountEffectObj
  /// falls back to.
  /// </summary>
  public GameObject moveObj;

  public GameObject barObj;

  public GameObject suitMount;

  public GameObject shadow;

  /// <summary>
  /// Picks the path in InitView: false loads the real model at once, true loads a placeholder and
  /// queues AsyncLoadPlayerObj.
  /// </summary>
  public bool isAsync = false;//是否异步

  protected BattleUIObject barCtrl;

  protected AgentInfo agentInfo_;//英雄信息
  protected ArtifactAgentInfo artifactAgentInfo_;//神器信息
  protected bool isArtifact = false;
  protected bool isAttack_;
  protected bool isLeft_;
  protected bool isAlive_ = true;
  /// <summary>
  /// Set by ChangeLayer; while false, every newly set-up model gets this object's layer applied
  /// again so it stays on the display layer.
  /// </summary>
  protected bool mIsNormalLayer = true;
  protected PlayerModel model_;
  protected GameObject playerObj_;

  /// <summary>
  /// View-side hp, changed by deltas in OnChangeHp; it is capped at maxHP_ but can go below zero
  /// until a death path sets it to 0.
  /// </summary>
  protected int hp_;
  protected int maxHP_;
  /// <summary>
  /// Keyed by buff id, so each buff id has at most one looping effect at a time.
  /// </summary>
  protected Dictionary<int,BuffViewPair> buffLoopMap_ = new Dictionary<int,BuffViewPair>();
  protected AgentProxy agentProxy_;

  public SystemDelegate.BoolDelegate mLayerChangeDel;

  public SystemDelegate.VoidDelegate initDel_;
  /// <summary>
  /// Receives hp_ each time the view hp is set up, refreshed or changed by a skill-cast event.
  /// </summary>
  public SystemDelegate.IntDelegate onHpRefrehDel_;

  protected bool isPlaying = false;//是否行动
  /// <summary>
  /// True once the real model is in place, and false while the async placeholder is showing.
  /// </summary>
  protected bool mIsLoadPlayer = false;

  #region static creation logic
  /// <summary>
  /// The battle data builds the GameObject, which must carry this component; Init runs before the
  /// caller gets the agent back.
  /// </summary>
  public static TBDViewAgent Create(AgentProxy agentProxy){
    GameObject go = TBViewBattleData.GetInstance().CreateAgent(agentProxy);
    TBDViewAgent viewAgent = go.GetComponent<TBDViewAgent>();
    viewAgent.Init(agentProxy);
    return viewAgent;
  }
  #endregion

  #region monobehavir callback
  /// <summary>
  /// Creates suitMount only when the prefab has none; InitData and InitArtifactData repeat the same
  /// check.
  /// </summary>
  private void Awake(){
    if(suitMount == null) {
      suitMount = NGUITools.AddChild(moveObj);
      suitMount.name = SUIT_MOUNT;
    }
  }

  protected void InitData(AgentProxy agentProxy) {
    //for data init
    agentProxy_ = agentProxy;
    // agentProxy_ has to be set before SyncHP below, because SyncHP reads hp from it.
    isAttack_ = agentProxy.IsAttack();
    agentInfo_ = agentProxy_.GetAgentInfo();
    isAlive_ = true;

    // XOR with the revert flag: an attacker shows on the left unless the battle is reverted, and a
    // defender then shows on the left.
    isLeft_ = isAttack_ ^ TBBattleContext.GetInstance().IsRevert();
    SyncHP();
    //for Mounting
    if (suitMount == null) {
      suitMount = NGUITools.AddChild(moveObj);
      suitMount.name = SUIT_MOUNT;
    }
  }

  //初始化aretifact数据
  protected void InitArtifactData(AgentProxy agentProxy){
    //for data init
    agentProxy_ = agentProxy;
    isAttack_ = agentProxy.IsAttack();
  	if (agentProxy.isForEditor){
    	agentInfo_ = agentProxy.GetAgentInfo();
    }else{
  	    artifactAgentInfo_ = agentProxy.GetArtifactAgentInfo();
    }
    
    isAlive_ = true;
    
    isLeft_ = isAttack_ ^ TBBattleContext.GetInstance().IsRevert();

    isArtifact = true;
    //for Mounting
    if (suitMount == null) {
      suitMount = NGUITools.AddChild(moveObj);
      suitMount.name = SUIT_MOUNT;
    }
  }

  private void OnEnable(){
    // Brings the bar back to its own stored visibility rather than always showing it.
    if(barCtrl != null){
      barCtrl.gameObject.SetActive(barCtrl.IsShow());
    }
  }

  private void OnDisable(){
    if(barCtrl != null){
      barCtrl.gameObject.SetActive(false);
    }
  }
  #endregion


  /// <summary>
  /// 销毁
  /// </summary>
  public void Destroy(){
    // Destroys the bar controller first; destroying the GameObject then triggers OnDestroy, which
    // removes the event listener.
    if (barCtrl != null){
      barCtrl.Destory();
    }
    if(gameObject != null){
      GameObject.Destroy(gameObject);
    }
  }

  public void SetIsPlaying(bool flag){
    isPlaying = flag;
  }
  
  public bool IsPlaying(){
    return isPlaying;
  }

  #region init methods
  /// <summary>
  /// Player系统使用,同步初始化player
  /// </summary>
  /// <param name="agentProxy"></param>
  protected void InitView(AgentProxy agentProxy) {


    // Sync path: the real model is loaded now and its setup runs at once, so mIsLoadPlayer becomes
    // true before Init returns.
    if (!isAsync){
      if(!agentProxy.IsArtifact){
        playerObj_ = CharactorFactory.GetInstance().LoadSuitCharactor(agentInfo_, moveObj);
        SetPlayerObj();
      }else{
        if (agentProxy.isForEditor){
          playerObj_ = CharactorFactory.GetInstance().LoadCharactor(agentInfo_.GetModelId(), moveObj);
        }else{
          playerObj_ = CharactorFactory.GetInstance().LoadCharactor(artifactAgentInfo_.GetID(), moveObj);
        }
        SetArtifactObj();
      }
      // The factory must return a model here; a null playerObj_ would fail at .name.
      AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, playerObj_.name);
      mIsLoadPlayer = true;
    }else{
      mIsLoadPlayer = false;
      
      // Async path: model id -1 gives a placeholder, so the bar, facing and layer are usable right
      // away; the queued AsyncLoadPlayerObj replaces it later.
      playerObj_ = CharactorFactory.GetInstance().LoadCharactor(-1, moveObj);
      if (!agentProxy.IsArtifact){
        SetPlayerObj();
        // Heroes get their load priority only after the async load, in AsyncLoadPlayerObj.
        if(!agentInfo_.IsHero()){
          AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, playerObj_.name);
        }
      }else{
        SetArtifactObj();
        AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, playerObj_.name);
      }
      TBDPlayerModel.GetInstance().AddLoadingQueue(AsyncLoadPlayerObj);
    }
  }

  private IEnumerator AsyncLoadPlayerObj(){
    // The placeholder is kept so it can be destroyed last, once the real model is set up, so the
    // agent always has a model.
    GameObject lastPlayerObj = playerObj_;
    if(isArtifact){
      if (agentProxy_.isForEditor){
        // The factory call runs on BJABManager rather than on this object, and its callback writes
        // the loaded model into playerObj_.
        yield return BJABManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadBattleCharactorAsync(agentInfo_, moveObj, (go) => playerObj_ = go));
      }else{
        yield return BJABManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadBattleArtifactAsync(artifactAgentInfo_, moveObj, (go) => playerObj_ = go));
      }
      
    }else{
      yield return BJABManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadBattleCharactorAsync(agentInfo_, moveObj, (go) => playerObj_ = go));
    }
    AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, playerObj_.name);
    // Runs the same setup again on the new model, which also rebuilds the bar controller and the
    // anim agent.
    if(!isArtifact){
      SetPlayerObj();
    }else{
      SetArtifactObj();
    }
    mIsLoadPlayer = true;
    if(lastPlayerObj != null){
      GameObject.Destroy(lastPlayerObj);
    }
  }

  /// <summary>
  /// Sets up a freshly loaded character: scale, anim agent, team facing, health bar, suit mount and
  /// layer.
  /// </summary>
  protected void SetPlayerObj(){
    // Multiplies rather than assigns, so the proxy scale applies to the model's own prefab scale.
    playerObj_.transform.localScale *= agentProxy_.GetScale();
    model_ = playerObj_.GetComponent<PlayerModel>();

    // Puts the UI mount at local height 2.3 so every bar sits at the same height.
    if (TBViewBattleData.GetInstance().isSameHeightBar) {
      Vector3 pos = model_.battleUIMountObj.transform.localPosition;
      pos.y = 2.3f;
      model_.battleUIMountObj.transform.localPosition = pos;
    }
    
    BattleAnimAgent agent = BattleAnimAgent.CreateAnimAgent(model_, playerObj_);
    agent.EnableDeadSkill(agentProxy_.HasDeadSkill());
    TurnToTeam();
    barObj.transform.position = model_.battleUIMountObj.transform.position;
    // Any bar made for the placeholder is destroyed before a new one is made for this model, so
    // there is only one bar per agent.
    if(barCtrl != null){
      barCtrl.Destory();
    }
    barCtrl = TBViewBattleData.GetInstance().CreateMountObj(this);//创建建mount信息

    //suit hot effect
    suitMount.transform.position = playerObj_.transform.position;
    suitMount.transform.localEulerAngles = playerObj_.transform.localEulerAngles;
    suitMount.transform.localScale = playerObj_.transform.localScale;

    if(onHpRefrehDel_ != null){
      onHpRefrehDel_(hp_);
    }
    
    // NGUITools.SetLayer applies the layer to the whole hierarchy, so the newly parented model
    // joins the non-normal display layer.
    if (!mIsNormalLayer) {
      NGUITools.SetLayer(gameObject, gameObject.layer);
      if (mLayerChangeDel != null) {
        mLayerChangeDel(mIsNormalLayer);
      }
    }
  }

  /// <summary>
  /// Lighter setup for artifacts: no extra scale, no health bar and no suit mount alignment.
  /// </summary>
  protected void SetArtifactObj(){
    model_ = playerObj_.GetComponent<PlayerModel>();
    BattleAnimAgent agent = BattleAnimAgent.CreateAnimAgent(model_, playerObj_);
    TurnToTeam();
    
    if (!mIsNormalLayer) {
      NGUITools.SetLayer(gameObject, gameObject.layer);
      if (mLayerChangeDel != null) {
        mLayerChangeDel(mIsNormalLayer);
      }
    }
  }

  /// <summary>
  /// Data must come before view because InitView reads agentInfo_ or artifactAgentInfo_. Only
  /// non-artifacts subscribe to SKILL_CAST_UI_EVENT, which is what moves their hp and triggers
  /// death or revive.
  /// </summary>
  protected void Init(AgentProxy agentProxy) {
    if(!agentProxy.IsArtifact){
      InitData(agentProxy);
      InitView(agentProxy);

      if (initDel_ != null) {
        initDel_();
      }

      if(onHpRefrehDel_ != null){
        onHpRefrehDel_(hp_);
      }

      EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT",OnSkillCastUI);
    }else{
      InitArtifactData(agentProxy);
      InitView(agentProxy);
      shadow.gameObject.SetActive(false);
    }

  }

  /// <summary>
  /// Removes the listener that Init added; the bar is destroyed here only when it sits on the UI
  /// layer.
  /// </summary>
  private void OnDestroy(){
    EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, TBEventInfo>("SKILL_CAST_UI_EVENT",OnSkillCastUI);

    if(barCtrl != null  && barCtrl.isUILayer){
      barCtrl.Destory();
    }

    mLayerChangeDel = null;
  }

  /// <summary>
  /// Reads hp from agentInfo_ rather than from the proxy as SyncHP does.
  /// </summary>
  public void RefreshBlood() {
    hp_ = agentInfo_.GetHp();
    if(onHpRefrehDel_ != null){
      onHpRefrehDel_(hp_);
    }
  }

  public bool IsNormalLayer() {
    return mIsNormalLayer;
  }

  public void ChangeLayer(string displayLayer, bool isRecvoery) {
    mIsNormalLayer = isRecvoery;
    // In a nightmare battle the layer is not changed, but the flag is still stored and listeners
    // are still told.
    if (TBBattleContext.GetInstance().GetBattleType() != TBBattleType.nightmareBattle) {
      BJUtility.ChangeLayer(gameObject, displayLayer, true);
    }

    if (mLayerChangeDel != null) {
      mLayerChangeDel(mIsNormalLayer);
    }
  }
  #endregion

  /// <summary>
  /// Swaps the model for another model id; a modelId of 0 or less keeps the current id and only
  /// reloads. Unlike SetPlayerObj, it does not rescale, rebuild the bar or realign suitMount.
  /// </summary>
  public void ChangePlayerObj(int modelId) {
    agentInfo_ = agentProxy_.GetAgentInfo();
    SyncHP();
    BJDebug.Log("onchange model..real hp: " + hp_ + agentInfo_.GetHp());
      int layer = playerObj_.layer;
      if (modelId > 0) {
        agentInfo_.SetModelId(modelId);
      }
      // The old model is destroyed at once, so nothing reaches it in the same frame; its layer was
      // read first so the new model can take it over.
      GameObject.DestroyImmediate(playerObj_);
      playerObj_ = CharactorFactory.GetInstance().LoadSuitCharactor(agentInfo_,moveObj);
      BJUtility.ChangeLayer(playerObj_, layer, true);
      if (mLayerChangeDel != null) {
            mLayerChangeDel(mIsNormalLayer);
      }
      model_ = playerObj_.GetComponent<PlayerModel>();
      BattleAnimAgent.CreateAnimAgent(model_, playerObj_);
      TurnToTeam();
  }

  public int GetCurrentViewHp(){
    return hp_;
  }

  public bool GetIsFront(){
    // Position index 2 or less counts as front.
    return agentProxy_.GetAgentPosIndex() <=2 ? true : false;
  }

  #region skillevents
  /// <summary>
  /// In the skill editor the event alone decides; elsewhere a left-side agent whose event has no
  /// camera animation falls back to the default camera setting.
  /// </summary>
  private bool IsCameraAnim(TBSkillEvent skillEvent){
    if (PlatformMetaData.Instance.isSkillEditor){
      return skillEvent.IsCameraAnim();
    }
    bool anim = skillEvent.IsCameraAnim();
    if (!anim && isLeft_) {
      anim = TBDPlayerModel.GetInstance().IsDefaultCameraAnim();
    }
    return anim;
  }

  /// <summary>
  /// Like IsCameraAnim, but the left-side fallback applies only to model ids above 70000: for
  /// example, a left agent with model 70001 and an event without camera animation uses the default,
  /// while model 50000 gets false.
  /// </summary>
  private bool IsSuitCameraAnim(TBSkillEvent skillEvent){
    if (PlatformMetaData.Instance.isSkillEditor){
      return skillEvent.IsCameraAnim();
    }
    bool anim = skillEvent.IsCameraAnim();
    if (!anim && isLeft_) {
      if(agentProxy_.GetModelId() > 70000){
        anim = TBDPlayerModel.GetInstance().IsDefaultCameraAnim();
      }else{
        anim = false;
      }
    }
    return anim;
  }

  public TBDSkillPlayer DoAttack(TBSkillEvent skillEvent, TBDSkillPlayer skillPlayer = null){
    // The broadcast goes out before the player is built, even when the factory then returns null.
    EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("CAST_SKILL_EVENT", skillEvent);
    skillPlayer = (skillPlayer == null) ? TBDSkillViewFactory.GetInstance().CreateSkillPlayer(skillEvent.GetEventId(), gameObject, IsCameraAnim(skillEvent)) : skillPlayer;

    if(skillPlayer != null){
      int removeBuffId = skillEvent.GetRemoveBuffId();
      // -1 means the skill removes no buff; otherwise that buff's effect is removed and
      // special_end is set on the animator.
      if (removeBuffId != -1){
        HandlerBuff(removeBuffId, true);
        GetAnimAgent().SetBool("special_end", true);
      }else{
        GetAnimAgent().SetBool("special_end", false);
      }
      skillPlayer.Init(this, skillEvent);
      // The completion callback runs the death or bar restore check in OnSkillPlayerComplete.
      skillPlayer.AddCompleteCallBack(OnSkillPlayerComplete);
      
      // Unity cannot start a coroutine on an inactive GameObject, so the agent is activated first.
      if (!gameObject.activeInHierarchy) {
        gameObject.SetActive(true);
      }

      StartCoroutine(skillPlayer.Play());
    }

    return skillPlayer;
  }

  /// <summary>
  /// No completion callback is added, so a suit skill does not run the death check that DoAttack
  /// sets up.
  /// </summary>
  public TBDSkillPlayer DoSuitSkill(TBSkillEvent skillEvent){
    TBDSkillPlayer skillPlayer = TBDSkillViewFactory.GetInstance().CreateSuitSkillPlayer(skillEvent.GetEventId(), gameObject, IsSuitCameraAnim(skillEvent));
    if(skillPlayer != null){
      skillPlayer.Init(this, skillEvent);
      StartCoroutine(skillPlayer.Play());
    }
    return skillPlayer;
  }

  public TBDSkillPlayer DoDemo(TBSkillEvent skillEvent){
    // Camera animation is always off for demos.
    TBDSkillPlayer skillPlayer = TBDSkillViewFactory.GetInstance().CreateSkillPlayer(skillEvent.GetEventId(), gameObject, false);
    if (skillPlayer != null){
      skillPlayer.Init(this, skillEvent);
      StartCoroutine(skillPlayer.Play());
    }
    return skillPlayer;
  }

  public TBDSkillPlayer DoBuffPlay(TBSkillEvent skillEvent){
    // A dead agent ignores buff plays unless the event revives it; the event id is passed to the
    // factory as a string.
    if(!isAlive_ && !skillEvent.IsRevive()){
      return null;
    }
    TBDSkillPlayer skillPlayer = TBDSkillViewFactory.GetInstance().CreateBuffPlayPlayer(skillEvent.GetEventId() + "", gameObject);
    if(skillPlayer != null){
      skillPlayer.Init(this, skillEvent);
      StartCoroutine(skillPlayer.Play());
    }
    return skillPlayer;
  }

  public void HandlerDropEvent(BattleDrop drop){
    // Each drop is shown once; it is marked handled before the box is spawned, so later calls for
    // it return early.
    if(drop == null || drop.IsHandler()){
      return ;
    }
    drop.SetIsHandler(true);
    GameObject dropObj = TBDSkillViewFactory.GetInstance().CreateBox();
    dropObj.transform.parent = suitMount.transform;
    dropObj.transform.localPosition = Vector3.zero;
    dropObj.transform.localRotation = Quaternion.identity;
    // The box sits at the suit mount's origin at half scale and on its layer.
    dropObj.transform.localScale = Vector3.one * 0.5f;
    dropObj.layer = suitMount.layer;
    DropBoxController controller = dropObj.GetComponent<DropBoxController>();
    controller.SetViewAgent(this);
    controller.Play();
  }


  public TBDSkillPlayer DoExtraPlay(TBSkillEvent skillEvent){
    TBDSkillPlayer skillPlayer = TBDSkillViewFactory.GetInstance().CreateExtraSkillPlayer(skillEvent.GetEventId(), gameObject);
    if(skillPlayer != null){
      skillPlayer.Init(this, skillEvent);
      StartCoroutine(skillPlayer.Play());
    }
    return skillPlayer;
  }

  /// <summary>
  /// Buff id 3 switches the animation to dizzy on mount and back to stand on unmount, only while
  /// alive.
  /// </summary>
  private void DoExtraForSpecialBuff(int buffId, TBEventType eventType){
    if (buffId == 3){
      if (eventType == TBEventType.buffMount && isAlive_){
          GetAnimAgent().Triggle(TBBattleAnimTrigger.dizzy.ToString());
      }else if(eventType == TBEventType.buffUnmount && isAlive_){
        GetAnimAgent().Triggle(TBBattleAnimTrigger.stand.ToString());
      }
    }
  }
  /// <summary>
  /// 重置agent到刚出现时的状态
  /// </summary>
  public void ResetState(){
    // Effects are destroyed before the map is emptied; after this, ResetAnimation finds no buff id
    // 3 entry.
    ClearBuffViews();
    buffLoopMap_.Clear();
    GetAnimAgent().Triggle(TBBattleAnimTrigger.stand.ToString());
  }

  /// <summary>
  /// 回到战场使用
  /// </summary>
  public void ResetAnimation(){
    // Checks only the map entry, so dizzy plays again even if the effect object itself was
    // cleared.
    if(buffLoopMap_.ContainsKey(3)){
      GetAnimAgent().Triggle(TBBattleAnimTrigger.dizzy.ToString());
    }
  }

  public void DoBuffMount(int buffId, TBEventType eventType){
    // The animation side is handled before the effect side. Mounts are shown only while alive,
    // unmounts run even when dead, and immunity shows the effect for buff id 140 through the same
    // map, where it stays until id 140 is unmounted.
    DoExtraForSpecialBuff(buffId, eventType);
    if (isAlive_ && (eventType == TBEventType.buffMount || eventType == TBEventType.haloMount)){
      HandlerBuff(buffId, false);
    }else if(eventType == TBEventType.buffUnmount || eventType == TBEventType.haloUnmount){
      HandlerBuff(buffId, true);
      HandleSpeicalBuff(buffId, false);
    }else if (eventType == TBEventType.buffImmune){
      HandlerBuff(140, false);
    }
  }

  public void DoBuffMount(TBSkillEvent skillEvent){
    int buffId = skillEvent.GetEventId();
    // The event id serves as the buff id.
    TBEventType eventType = skillEvent.GetType();

    DoBuffMount(buffId, eventType);
  }

  public void DoSpeicalBuffMount(TBSkillEvent skillEvent) {
    int buffId = skillEvent.GetEventId();
    // Plays skill1 only while alive and only for the speical event type.
    if (isAlive_ && skillEvent.GetType() == TBEventType.speical) {
      GetAnimAgent().Triggle(TBBattleAnimTrigger.skill1.ToString());
    }
  }

  /// <summary>
  /// 现在处理受击特效,将来把所有buff受击特效都整合到这里
  /// </summary>
  public void OnAnimAttacked(){
    // The damage effect is spawned under suitMount, which the death path in OnSkillCastUI clears.
    if(model_.damageEffect != null){
      GameObject damageObj = NGUITools.AddChild(suitMount, model_.damageEffect);
    }

    if(model_.damageClip == null){
      AudioManager.GetInstance().PlaySoundEffect(common_damage_clip);
    }else{
      AudioManager.GetInstance().PlaySound(model_.damageClip);
    }
  }

  /// <summary>
  /// A buff counts as present only when its entry has a live object. Nothing happens unless
  /// presence matches the request: mounting an id that is already shown is ignored, and unmounting
  /// an id that is absent is ignored. An entry whose object is null counts as absent, so a later
  /// mount makes it again.
  /// </summary>
  protected void HandlerBuff(int buffId, bool isUnmount){
    bool exist = buffLoopMap_.ContainsKey(buffId);
    if(exist){
      BuffViewPair vPair = buffLoopMap_[buffId];
      exist = vPair.buffObj != null;
    }
    if(exist == isUnmount){
      if(isUnmount) {
        BuffViewPair vPair = buffLoopMap_[buffId];
        if(vPair.buffObj != null) {
          GameObject.DestroyImmediate(vPair.buffObj);
          vPair.buffObj = null;
        }
        buffLoopMap_.Remove(buffId);
      }else {
        BuffViewPair vPair = new BuffViewPair();
        vPair.buffId = buffId;
        buffLoopMap_[buffId] = vPair;

        // The entry is stored before the factory call, so it stays in the map even if the factory
        // returns null.
        GameObject buffObj = TBDSkillViewFactory.GetInstance().CreateBuffLoopGo(buffId, suitMount);
        vPair.buffObj = buffObj;
        if (buffObj != null) {
          NGUITools.SetLayer(buffObj, suitMount.layer);

        // The offsets below are fixed world-space positions relative to the health bar mount.
        if(buffId == 2) {
          buffObj.transform.position = model_.battleUIMountObj.transform.position + new Vector3(-1.19f, -0.11f, 0f);
        }else if (buffId == 3) {//sp buff
          buffObj.transform.position = model_.battleUIMountObj.transform.position + new Vector3(-0.55f, -0.09f, 0f);
        }else if (buffId == 18) {//恐惧buff
          buffObj.transform.position = model_.battleUIMountObj.transform.position + new Vector3(-0.55f, -0.09f, 0f);
        }
        }
      }
    }
  }

  /// <summary>
  /// The model's scale after the proxy scale from SetPlayerObj.
  /// </summary>
  public Vector3 GetScaleVec() {
    return playerObj_.transform.localScale;
  }

  /// <summary>
  /// Only toggles effects that exist; map entries are left alone.
  /// </summary>
  public void ShowBuff(bool isShow) {
    foreach (BuffViewPair vPair in buffLoopMap_.Values) {
        if (vPair.buffObj != null)
        {
            vPair.buffObj.SetActive(isShow);
        }
    }
  }

  /// <summary>
  /// Destroys the effect objects but keeps the map entries, so later code can still see which buffs
  /// were on.
  /// </summary>
  private void ClearBuffViews(){
    foreach(BuffViewPair vPair in buffLoopMap_.Values){
      if(vPair.buffObj != null){
        GameObject.DestroyImmediate(vPair.buffObj);
        vPair.buffObj = null;
      }
    }
  }

  private void RevertBuffViews(){
    foreach(BuffViewPair vPair in buffLoopMap_.Values){
      // Makes each entry's effect again under moveObj, without the layer change or offsets that
      // HandlerBuff applies.
      GameObject buffObj = TBDSkillViewFactory.GetInstance().CreateBuffLoopGo(vPair.buffId, moveObj);
      vPair.buffObj = buffObj;
    }
  }

  private void OnSkillCastUI(TBSkillEvent skillEvent, TBEventInfo eventInfo){
    // Every agent receives every event, so it acts only on its own id.
    if(eventInfo.target != GetId()){
      return;
    }
    OnChangeHp(eventInfo.hp);
    if(eventInfo.isFinal){
      // A final hit also adds the skill's armor hp. For example, with hp 100 and a delta of -120,
      // a non-final event leaves -20 with no death yet; the final event then triggers death.
      OnChangeHp(skillEvent.GetHpArmor());
    }

    if(hp_ <= 0 && eventInfo.isFinal){
      isAlive_ = false;
      hp_ = 0;
      GetAnimAgent().ResetAllTrigger();
      bool rebound = skillEvent.IsReboundDead();
      // A rebound death skips the die animation and sound.
      if(!rebound){
        GetAnimAgent().Triggle(TBBattleAnimTrigger.die.ToString());
        PlayDieClip();
      }

      barCtrl.SetShow(false);
      shadow.SetActive(false);
      hp_ = 0;
      // Clears everything mounted on suitMount, including damage effects and drop boxes; buff
      // entries stay in the map.
      BJUtility.ClearChild(suitMount);
      ClearBuffViews();
      EventNotificationCenter.GetInstance().Broadcast<int>("battle_dead_event", agentProxy_.GetAgentId());
    }else if(hp_ > 0 && !isAlive_){
      isAlive_ = true;
      gameObject.SetActive(true);
      Debug.Log("<color=green>revive</color>");
      barCtrl.SetShow(true);
      shadow.SetActive(true);
      model_.HandleReviveShow();
      GetAnimAgent().ResetAllTrigger();
      GetAnimAgent().Triggle(TBBattleAnimTrigger.revive.ToString());
      ClearBuffViews();
    }
    if(onHpRefrehDel_ != null){
      onHpRefrehDel_(hp_);
    }
  }

  public void PlayDieClip(){
    // Plays nothing unless the model opts into a death sound.
    if(model_.isSoundForDeath){
      AudioClip clip = model_.deathClip;
      if(clip == null){
        AudioManager.GetInstance().PlaySoundEffect(common_death_clip);
      }else{
        AudioManager.GetInstance().PlaySound(clip);
      }
    }
  }

  public void DoDie(TBSkillEvent skillEvent){
    // Guarded by isAlive_, so a second call does nothing; unlike OnSkillCastUI it checks the anim
    // agent, bar and shadow for null.
    if(isAlive_){
      isAlive_ = false;
      if(GetAnimAgent() != null) {
        GetAnimAgent().ResetAllTrigger();
        GetAnimAgent().Triggle(TBBattleAnimTrigger.die.ToString());
      }
      PlayDieClip();
      if(barCtrl != null){
        barCtrl.SetShow(false);
      }
      if(shadow != null){
        shadow.SetActive(false);
      }
      hp_ = 0;
      ClearBuffViews();
      EventNotificationCenter.GetInstance().Broadcast<int>("battle_dead_event", agentProxy_.GetAgentId());
    }
  }

  public GameObject GetMountEffectObj(string effectMountID){
    // Other ids are looked up on the model, with moveObj as the fallback when the model has no
    // such mount.
    if(effectMountID == SUIT_MOUNT && suitMount != null){
      return suitMount;
    }

    GameObject mountObj = model_.GetMountObj(effectMountID);
    if(mountObj == null){
      return moveObj;
    }
    return mountObj;

  }

  public Vector2i GetLogicPos(){
    return agentProxy_.GetAgentPos();
  }

  public bool IsAttack(){
    return isAttack_;
  }

  public bool IsLeft(){
    return isLeft_;
  }

  public virtual void TurnToTeam(){
    // Left-side agents face -Z and right-side agents face +Z.
    playerObj_.transform.forward = (isLeft_) ? -Vector3.forward : Vector3.forward;
  }

  public Vector3 GetCurPoint(){
    return playerObj_.transform.position;
  }

  public Vector3 GetAttackPoint(){
    float apToAgent = model_.GetApDisToAgent();
    // Offset along this object's transform, not the model's; attackers use the backward direction.
    // For example, at the origin facing +Z with distance 2, an attacker gets (0,0,-2).
    Vector3 ap = transform.position + transform.forward * (isAttack_ ? -1 : 1) * apToAgent;
    return ap;
  }

  public void SetForward(Vector3 toTarget){
    // A zero vector is ignored, since it cannot set a facing.
    if (toTarget != Vector3.zero) {
      playerObj_.transform.forward = toTarget;
    }
  }

  public Vector3 GetForward(bool isCurrent = true) {
    if (isCurrent){
      return playerObj_.transform.forward;
    }
    //实际上第一次面向是不能注册到逻辑层的由逻辑层决定的
    return (isLeft_) ? -Vector3.forward : Vector3.forward;
  }

  public int GetId(){
    return agentProxy_.GetAgentId();
  }

  public AgentInfo GetAgentInfo() {
    return agentInfo_;
  }

  public AgentProxy GetAgentProxy() {
    return agentProxy_;
  }

  public BattleAnimAgent GetAnimAgent(){
    // Looked up on each call from the current model, so after a model swap it returns the new
    // model's agent.
    return playerObj_.GetComponent<BattleAnimAgent>();
  }

  public PlayerModel GetModel(){
    return model_;
  }

  public GameObject GetPlayerObj(){
    return playerObj_;
  }

  public void SyncHP(){
    hp_ = agentProxy_.GetCurHP();
    maxHP_ = agentProxy_.GetMaxHP();
  }

  /// <summary>
  /// Heals are capped: hp 90, max 100 and +30 gives 100. Damage is not floored here.
  /// </summary>
  public void OnChangeHp(int hp){
    hp_ += hp;
    if (hp_>= maxHP_){
      hp_ = maxHP_;
    }
  }

  /// <summary>
  /// skill执行完毕之后回调
  /// </summary>
  /// <param name="skillEvent"></param>
  private void OnSkillPlayerComplete(TBSkillEvent skillEvent){
    // Artifacts skip the death and bar check.
    if(isArtifact){
      return;
    }
    // hp of 0 or less plays the death and broadcasts it; otherwise triggers are reset, the bar is
    // shown and the team facing is restored after the skill.
    if (hp_ <= 0){
      GetAnimAgent().ResetAllTrigger();
      GetAnimAgent().Triggle(TBBattleAnimTrigger.die.ToString());
      PlayDieClip();
      barCtrl.SetShow(false);
      EventNotificationCenter.GetInstance().Broadcast<int>("battle_dead_event", agentProxy_.GetAgentId());
    }else{
      GetAnimAgent().ResetAllTrigger();
      barCtrl.SetShow(true);
      TurnToTeam();
    }
  }

  public Vector3 GetScreenPos(){
    return CameraManager.GetInstance().camera3D.WorldToScreenPoint(playerObj_.transform.position);
  }

  #endregion

  public void SetBarShow(bool isShow){
    if(isShow && mIsLoadPlayer){
      return;
    }
  }

  protected void HandleSpeicalBuff(int buffId, bool mount = false) {
    // For buff ids 90 to 93, an unmount while hp is positive resets the animator to stand.
    if (buffId == 90 || buffId == 91 || 
        buffId == 92 || buffId == 93) {
      if (!mount && hp_ > 0) {
        GetAnimAgent().ResetAllTrigger();
        GetAnimAgent().Triggle(TBBattleAnimTrigger.stand.ToString());
      }
    }
  }
  
  public IEnumerator PreAgentResource()
  {
    // Waits one frame, then queues the suit model preload and then the skill preload on the shared
    // loading queue.
    yield return 1;//下一帧
    TBDPlayerModel.GetInstance().AddLoadingQueue(PreLoadSuitAgent);
    TBDPlayerModel.GetInstance().AddLoadingQueue(PreLoadAgentSkill);
  }
  
  protected IEnumerator PreLoadSuitAgent()
  {
    // -1 means no suit; otherwise the asset name is built from the id, for example 12 gives
    // "player12".
    int suitModelId = agentProxy_.GetSuitModelId();
    if(suitModelId != -1){
      string playerName = "player" + suitModelId;
      yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(playerName));
    }
  }

  protected IEnumerator PreLoadAgentSkill()
  {
    int[] skillIds = agentProxy_.GetSkills();
    if (skillIds != null){
      foreach(int skillId in skillIds){
        // -1 entries in the skill list are skipped.
        if (skillId != -1){
          yield return TBDSkillViewFactory.GetInstance().PreLoadSkillObject(skillId, false);
        }
      }
    }
    int suitId = agentProxy_.GetSuitSkillId();
    if(suitId != -1){
      yield return TBDSkillViewFactory.GetInstance().PreLoadSkillObject(suitId, true);
      // The extra preload id is 71000 plus the last digit of the suit id, so suit 123 gives 71003.
      yield return TBDSkillViewFactory.GetInstance().PreLoadSkillObject(71000 + suitId % 10, false);
    }
  }
  
  #region go field animation
  /// <summary>
  /// Local offset the run-in starts from, and the tween time in seconds.
  /// </summary>
  public Vector3 runInitOffset = new Vector3(0, 0, 20);
  public float runTime = 1.5f;
  protected bool inField = true;
  
  
  
  public void GoFieldAnimation(){
    // inField stays false until the tween ends; the start point is the current position shifted by
    // runInitOffset, and the tween runs back to where the agent stood.
    inField = false;
    Vector3 targetPos = transform.localPosition;
    
    transform.localPosition += runInitOffset;
    
    gameObject.SetActive(true);
    GetAnimAgent().Triggle(TBBattleAnimTrigger.run.ToString());
    HOTween.To(transform, runTime, new TweenParms().Prop("localPosition", targetPos).OnComplete(GoFinishCallback)).Play();
  }
  
  protected void GoFinishCallback()
  {
    // Called by HOTween when the run-in ends; it marks the agent as in the field and switches to
    // stand.
    inField = true;
    GetAnimAgent().Triggle(TBBattleAnimTrigger.stand.ToString());
  }
  
  public bool IsInField(){
    return inField;
  }
  #endregion

  public bool IsArtifact(){
    return isArtifact;
  }

  public ArtifactAgentInfo GetArtifactInfo(){
    return artifactAgentInfo_;
  }
}
