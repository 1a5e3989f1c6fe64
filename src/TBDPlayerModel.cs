/*
 * Runs the battle view as a scene singleton. It keeps the view agents of both sides and registered
 * callback lists, and runs those callbacks as coroutines in each battle phase. Phase methods
 * (pre-start, start, end, finish) start every registered delegate through a wrapper that counts
 * running coroutines in curYieldCount_, then wait until the count drops back to zero. Blocking
 * delegates run one after another instead. A controller object created through RefEnv from objName
 * receives events, agent additions and the finish request by method name. A separate loading queue
 * runs queued loader coroutines one at a time for the object's whole life.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Time = UnityEngine.Time;


public class TBDPlayerModel : MonoBehaviour 
	, ITBEventReceiver
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInstance returns whichever instance woke last,
	/// or null after it is destroyed.
	/// </summary>
	static protected TBDPlayerModel sInstance = null;
	public string objName;
    public SystemDelegate.VoidDelegate onAutoCompleteCallback;

    /// <summary>
    /// Multicast handlers: the Add methods combine with += and ReserveSkill, OnUpdateDel and
    /// SendEvent invoke every combined handler.
    /// </summary>
    private TBDDelegate.ReserveSkillDelegate reserveSkillDel_;
	private TBDDelegate.UpdateDelegate updateDel_;
	private TBDDelegate.OnSkillEventDel sendEventDel_;
	private object controllerInst_;

	/// <summary>
	/// Keyed by each agent's GetId. AddMember also puts every agent into exactly one of attackList_
	/// or defendList_, chosen by IsAttack. The two artifact agents are kept outside the map.
	/// </summary>
	protected Dictionary<int, TBDViewAgent> agentsMap_ = new Dictionary<int,TBDViewAgent>();
	protected List<TBDViewAgent> attackList_ = new List<TBDViewAgent>();	
	protected List<TBDViewAgent> defendList_ = new List<TBDViewAgent>();	
	protected TBDViewAgent attackArtifactAgent_;
	protected TBDViewAgent defendArtifactAgent_;

	private List<TBDDelegate.StartGameDelegate> preStartGameDels_ = new List<TBDDelegate.StartGameDelegate>();
	private List<TBDDelegate.StartGameDelegate> startGameDels_ = new List<TBDDelegate.StartGameDelegate>();
	private List<TBDDelegate.StartGameDelegate> mBlockStartGameDels = new List<TBDDelegate.StartGameDelegate>();
	/// <summary>
	/// A linked list so AddFinishGameDel can put a delegate at the front as well as the back.
	/// </summary>
	private LinkedList<TBDDelegate.FinishGameDelegate> mBlockFinishGameDels = new LinkedList<TBDDelegate.FinishGameDelegate>();
	private List<TBDDelegate.FinishGameDelegate> finishGameDels_ = new List<TBDDelegate.FinishGameDelegate>();
	private List<TBDDelegate.ExitBattleSceneDelegate> mExitBattleSceneDels = new List<TBDDelegate.ExitBattleSceneDelegate>();
	private List<TBDDelegate.EndBattleDelegate> mEndBattleDels = new List<TBDDelegate.EndBattleDelegate>();
	private JsonValue battleJson_ = null;
	private int battleIndex_ = 0;

	/// <summary>
	/// Number of wrapped delegate coroutines still running in the current phase. Each Call*Del
	/// wrapper raises it before its delegate starts and lowers it after the delegate finishes.
	/// </summary>
	private int curYieldCount_ = 0;	

	protected int runTurns_ = 0;
	protected float gameStartRunTime_ = 0;

	/// <summary>
	/// Reset to zero by OnPreStartBattle and OnEndBattle, and adjusted by AddSkillPlayerCount and
	/// SubSkillPlayerCount. HasSkillPlayer tests it.
	/// </summary>
	protected int skillPlayerCounter = 0;

	public int defaultAttackAgentId = -1;
	public int defaultDefendAgentId = -1;
	public GameObject battlePanelGo;

	public BattleCtrlState ctrlState;

	protected const string FINISH_METHOD_NAME = "SetFinishCurrentBattle";

    private bool mIsDefaultCameraAnim = true;

	public static TBDPlayerModel GetInstance()
	{
		return sInstance;
	}	

	private void Awake()
	{
		// The loading loop is started here, so queued loaders run only while this object exists.
		sInstance = this;
        
		StartCoroutine(LoadQueueImpl());
	}

	private void OnDestroy()
	{
		// Exit handlers run before any agent is destroyed, so they can still reach the agents.
		foreach(var del in mExitBattleSceneDels)
		{
			if (del != null)
			{
				del();
			}
		}

		// Defenders are destroyed first, then attackers.
		DestroyMembers(false);
		DestroyMembers(true);

        onAutoCompleteCallback = null;

		preStartGameDels_ = null;
		startGameDels_ = null;
		mBlockStartGameDels = null;
		mBlockFinishGameDels = null;
		finishGameDels_ = null;
		mExitBattleSceneDels = null;
		mEndBattleDels = null;

		reserveSkillDel_ = null;
		updateDel_ = null;
		sendEventDel_ = null;

		mLoadDelQueue = null;

		sInstance = null;
	}

	private Queue<TBDDelegate.FinishGameDelegate> mLoadDelQueue = new Queue<TBDDelegate.FinishGameDelegate>();
	public void AddLoadingQueue(TBDDelegate.FinishGameDelegate loadDel)
	{
		mLoadDelQueue.Enqueue(loadDel);
	}
	
	/// <summary>
	/// Runs the queued loaders in FIFO order. Each one must finish before the next is dequeued, and
	/// an empty queue waits one frame before checking again.
	/// </summary>
	private IEnumerator LoadQueueImpl()
	{
		while(true)
		{
			if (mLoadDelQueue.Count > 0)
			{
				var del = mLoadDelQueue.Dequeue();
				yield return StartCoroutine(del());
			}
			else
			{
				yield return 1;
			}
		}
	}

	public bool StartBattle()
	{	
		// Without stored battle JSON no controller is built and false is returned. The JSON
		// overload always stores its argument and builds.
		bool ret = false;		
		if(battleJson_ != null)
		{
			BuildController();
			ret = true;
		}
		return ret;
	}

	public void StartBattle(JsonValue json)
	{
		battleJson_ = json;
		BuildController();
	}

	public void SendEvent(TBSkillEvent skillEvent)
	{
		if(sendEventDel_ != null)
		{
			sendEventDel_(skillEvent);
		}
	}

	public IEnumerator OnPreStartBattle(int battleIndex)
	{
		curYieldCount_ = 0;
		skillPlayerCounter = 0;
		// StartCoroutine runs each wrapper up to its first yield at once, so curYieldCount_ is
		// already raised before the wait loop checks it.
		foreach(var del in preStartGameDels_)
		{	
			StartCoroutine(CallStartDel(del, battleIndex));
		}
		while(curYieldCount_ > 0)
		{
			yield return 1;			
		}
	}

	public IEnumerator OnStartBattle(int battleIndex)
	{
		curYieldCount_ = 0;
		battleIndex_ = battleIndex;
		foreach(var del in startGameDels_)
		{			
			StartCoroutine(CallStartDel(del, battleIndex));			
		}


		while(curYieldCount_ > 0)
		{
			yield return 1;			
		}

		// Blocking start delegates run only after all parallel ones finish, and each waits for the
		// previous one. OnFinishGame uses the opposite order.
		foreach(var startGameDel in mBlockStartGameDels)
		{
			yield return StartCoroutine(CallStartDel(startGameDel, battleIndex));
		}

		//中途出现的怪物将会在OnStartBattle之后加人，因此需要在startgamedel之后重新全部显示一遍
		yield return StartCoroutine(OnSetAllViewAgentVisiable());
	}

	private IEnumerator OnSetAllViewAgentVisiable()
	{
		SetAllViewAgentVisiable();
		yield return 1;
	}

	// 当改变回合数的时候，结束上一回合的战斗。
	public IEnumerator OnEndBattle(int battleResult)
	{		
		curYieldCount_ = 0;

		skillPlayerCounter = 0;

		foreach(var del in mEndBattleDels)
		{	
			StartCoroutine(CallEndDel(del, battleResult));
		}
		while(curYieldCount_ > 0)
		{
			yield return 1;			
		}
	}

	public IEnumerator OnFinishGame()
	{
		// Blocking finish delegates run one at a time before the parallel batch. They pass through
		// the counting wrapper too, which is why the counter is reset after them.
		foreach(var finishGameDel in mBlockFinishGameDels)
		{
			yield return StartCoroutine(CallFinishDel(finishGameDel));
		}

		curYieldCount_ = 0;
		foreach(var del in finishGameDels_)
		{	
			StartCoroutine(CallFinishDel(del));
		}
		
		while(curYieldCount_ > 0)
		{
			yield return 1;			
		}
	}

	public void OnUpdateDel()
	{
		if(updateDel_ != null)
		{
			updateDel_();
		}
	}

	// Methods	
	public void ReserveSkill(int skillIndex, TBSkillStatue skillResState)
	{
		// Invokes every handler combined through AddReserveSkillDel.
		reserveSkillDel_(skillIndex, skillResState);
	}

	public void AddReserveSkillDel(TBDDelegate.ReserveSkillDelegate reserveSkillDel)
	{
		reserveSkillDel_ += reserveSkillDel;
	}

	public void AddUpdateDel(TBDDelegate.UpdateDelegate updateDel)
	{
		updateDel_ += updateDel;
	}

	public void RemoveUpdateDel(TBDDelegate.UpdateDelegate updateDel)
	{
		updateDel_ -= updateDel;
	}

	public void AddSendEventDel(TBDDelegate.OnSkillEventDel sendEventDel)
	{
		sendEventDel_ += sendEventDel;
	}

	public void AddPreStartBattleDel(TBDDelegate.StartGameDelegate preStartGameDel)
	{
		preStartGameDels_.Add(preStartGameDel);
	}

	public void AddStartBattleDel(TBDDelegate.StartGameDelegate startGameDel, bool isBlock = false)
	{
		if (isBlock)
		{
			mBlockStartGameDels.Add(startGameDel);
			return;
		}
		
		startGameDels_.Add(startGameDel);	
	}

	public void AddEndBattleDel(TBDDelegate.EndBattleDelegate endBattleDel)
	{
		mEndBattleDels.Add(endBattleDel);
	}

	public void AddFinishGameDel(TBDDelegate.FinishGameDelegate finishDel, bool isBlock = false, int priorityMode = 0)
	{
		if (isBlock)
		{
			// A priorityMode of 1 puts the delegate ahead of all blocking finish delegates
			// registered so far. Any other value appends it.
			if (priorityMode == 1)
			{
				mBlockFinishGameDels.AddFirst(finishDel);
			}
			else
			{
				mBlockFinishGameDels.AddLast(finishDel);
			}

			return;
		}

		finishGameDels_.Add(finishDel);	
	}

	public void AddExitBattleSceneDel(TBDDelegate.ExitBattleSceneDelegate exitDel)
	{
		mExitBattleSceneDels.Add(exitDel);
	}

	public void ShowAssistViewAgents(bool isEnable, SystemDelegate.VoidDelegate callback = null)
	{
		bool isResultSet = false;
		// Disabling only deactivates the GameObjects of assist agents. Enabling plays their
		// go-field animation instead.
		foreach(var viewAgent in agentsMap_.Values)
		{
			if (viewAgent.GetAgentInfo().IsAssist())
			{
				if (!isEnable)
				{
					viewAgent.gameObject.SetActive(isEnable);
					continue;
				}

				isResultSet = true;
				viewAgent.GoFieldAnimation();
			}
		}
		
		// The callback runs only when enabling finds at least one assist agent. It fires once
		// every assist agent reports IsInField.
		if( isEnable && isResultSet )
		{
			StartCoroutine( ListernAllInField( callback ) );
		}
	}
	
	//监听战场所有角色是不是全部上场
	protected IEnumerator ListernAllInField( SystemDelegate.VoidDelegate callback )
	{
		while (true)
		{
			if( IsAllInFieldFiled() == true )
			{
				if( callback != null )
				{
					callback();
				}
				yield break;
			}
			yield return null;
		}
	}
	
	public bool IsAllInFieldFiled()
	{
		// With no assist agents this stays true. The loop returns false at the first assist agent
		// not yet in field.
		bool result = true;
		foreach(var viewAgent in agentsMap_.Values)
		{
			if (viewAgent.GetAgentInfo().IsAssist())
			{
				result = viewAgent.IsInField();
				if (!result)
				{
					return result;
				}						
			}
		}
		
		return result;
	}
	

	public TBDViewAgent GetViewAgent(int id)
	{
		// The two fixed ids return the attack and defend artifact agents, which are not in
		// agentsMap_. Example: id 205 is missing and defaultDefendAgentId is 201 and present, so
		// 205 > 100 picks 201 and the recursive call returns agent 201.
		if(id == 880000)
			return attackArtifactAgent_;
		if(id == 880001)
			return defendArtifactAgent_;
		if(agentsMap_.ContainsKey(id))
			return agentsMap_[id];
		else
		{
			BJDebug.LogCG(id + " the agent is null" + agentsMap_.Count);
			// An unknown id falls back to the side's default agent, with ids over 100 treated as
			// defenders; a negative default gives null. If the default id is itself missing, null
			// is returned.
			int defaultId = defaultAttackAgentId;
			if(id > 100)
				defaultId = defaultDefendAgentId;
			
			if(defaultId < 0 || (defaultId != 880000 && defaultId != 880001 && !agentsMap_.ContainsKey(defaultId)))
				return null;
			else
				return GetViewAgent(defaultId);
		}
	}

	public List<TBDViewAgent> GetAllViewAgent(bool isAttack)
	{
		return isAttack ? attackList_ : defendList_ ;
	}

	public List<TBDViewAgent> GetVictoryAgents()
	{
		// The defenders are returned as soon as one of them is not dead. When all defenders are
		// dead, or there are none, the attackers are returned.
		foreach(var viewAgent in defendList_)
		{
			if (!viewAgent.GetAgentInfo().IsDead())
			{
				return defendList_;
			}
		}

		return attackList_;
	}

	public void DoReceive(TBSkillEvent tbEvent)
	{
		// Forwards the event to the controller's DoReceive method, looked up by name through
		// RefEnv.
		RefEnv.Instance.Call(controllerInst_, objName, "DoReceive", new Type[]{typeof(TBSkillEvent)}, new System.Object[]{tbEvent});
	}

	public void AddMember(int playerId)
	{
		RefEnv.Instance.Call(controllerInst_, objName, "AddAgent", new Type[]{typeof(int)}, new System.Object[]{playerId});
	}

	/// <summary>
	/// A second agent with the same id destroys the old view agent and replaces it in the map, and
	/// the old one is removed from its side list.
	/// </summary>
	public void AddMember(TBDViewAgent viewAgent)
	{
		var id = viewAgent.GetId();

		if (agentsMap_.ContainsKey(id))
		{
			agentsMap_[id].Destroy();
			RemvoeMember(id);
		}

		// The indexer either adds the id or overwrites the entry that RemvoeMember has just
		// cleared.
		agentsMap_[id] = viewAgent;
		var list = viewAgent.IsAttack() ? attackList_ : defendList_;
		list.Add(viewAgent);
	}

	public void SetArtifact(TBDViewAgent viewAgent)
	{
		// Each side holds one artifact agent, so a later call for the same side replaces the
		// earlier one.
		if(viewAgent.IsAttack())
			attackArtifactAgent_ = viewAgent;
		else
			defendArtifactAgent_ = viewAgent;
	}

	public void RemvoeMember(int playerId)
	{		
		// An unknown id is ignored. The agent is removed from its side list by reference.
		if(agentsMap_.ContainsKey(playerId))
		{
			var viewAgent = agentsMap_[playerId];
			agentsMap_.Remove(playerId);
			var list = viewAgent.IsAttack() ? attackList_ : defendList_;
			list.Remove(viewAgent);
		}
	}

	public void RemvoeMember(TBDViewAgent viewAgent)
	{		
		var id = viewAgent.GetId();
		if(agentsMap_.ContainsKey(id))
		{
			agentsMap_.Remove(id);
			var list = viewAgent.IsAttack() ? attackList_ : defendList_;
			list.Remove(viewAgent);
		}
	}

	public void DestroyMembers(bool isAttack)
	{		
		var list = isAttack ? attackList_ : defendList_;
		foreach(var viewAgent in list)
		{		
			// A null entry, or one whose GameObject is gone, is skipped and stays in agentsMap_.
			// The list is still cleared afterwards.
			if(viewAgent==null||viewAgent.gameObject == null) continue;
			viewAgent.Destroy();
			DestroyImmediate(viewAgent.gameObject);
			agentsMap_.Remove(viewAgent.GetId());	
		}
		list.Clear();
	}

	public ICollection<TBDViewAgent> GetViewAgents()
	{
		// Returns the dictionary's live value collection, so later adds and removals show through
		// it.
		return agentsMap_.Values;
	}

	public MainSkillProxy GetMainSkillProxy(int agentId)
	{
		if(agentsMap_.ContainsKey(agentId))
		{
			return agentsMap_[agentId].GetAgentProxy().GetMainSkill();
		}
		return null;
	}

	public AgentProxy GetAgentProxy(int agentId)
	{
		if(agentsMap_.ContainsKey(agentId))
		{
			return agentsMap_[agentId].GetAgentProxy();
		}
		return null;
	}

	public MainSkillProxy GetSuitSkillProxy(int agentId)
	{
		if(agentsMap_.ContainsKey(agentId))
		{
			return agentsMap_[agentId].GetAgentProxy().GetSuitSkill();
		}
		return null;
	}

	private IEnumerator CallStartDel(TBDDelegate.StartGameDelegate del, int battleIndex)
	{
		++curYieldCount_;
		yield return StartCoroutine(del(battleIndex));
		--curYieldCount_;
	}

	private IEnumerator CallEndDel(TBDDelegate.EndBattleDelegate del, int battleResult)
	{
		++curYieldCount_;
		yield return StartCoroutine(del(battleResult));
		--curYieldCount_;
	}

	private IEnumerator CallFinishDel(TBDDelegate.FinishGameDelegate del)
	{
		++curYieldCount_;
		yield return StartCoroutine(del());
		--curYieldCount_;
	}

	public JsonValue GetBattleJson()
	{
		return battleJson_;
	}

	public void SetBattleJson(JsonValue json)
	{
		battleJson_ = json;
	}

	public float GetGameRunTime()
	{
		// Elapsed game time is turns times the configured time per turn. For example, 3 turns at a
		// timePerTurn of 2.5 give 7.5.
		return runTurns_ * TBBattleContext.GetInstance().GetBattleParam().timePerTurn;
	}

	public void SetRunTurns(int runTurns)
	{
		runTurns_ = runTurns;
	}

	// Internal
	protected void BuildController()
	{
		// Asks RefEnv to create the object named by objName, passing this model as its single
		// TBDPlayerModel-typed argument. Every call replaces the previous controller reference.
		var controllerInst = RefEnv.Instance.Create(objName, new Type[]{typeof(TBDPlayerModel)}, new System.Object[]{this});
		controllerInst_ = controllerInst;
		CameraManager.GetInstance().AssignCullMask();
	}

	public void SetAllViewAgentVisiable(bool visiable = true)
	{
		SetViewAgentVisiable(true, visiable);
		SetViewAgentVisiable(false, visiable);
	}

	public void SetViewAgentVisiable(bool attack, bool visiable)
	{
		// The whole side's anchor is toggled. Health bars are toggled only for agents that have
		// info and are not dead.
		var anchor = attack ? TBViewBattleData.GetInstance().attackAnchor : TBViewBattleData.GetInstance().defendAnchor;
		anchor.SetActive(visiable);
		var list = attack ? attackList_ : defendList_;
		foreach(var viewAgent in list)
		{
			if(viewAgent.GetAgentInfo() != null && !viewAgent.GetAgentInfo().IsDead())
				viewAgent.SetBarShow(visiable);
		}
	}

	public void SetPosition()
	{
		foreach(var viewAgent in attackList_)
		{
			bool isSet = false;
			// Positions are reassigned only when battleType is 23 and either animIndex is present
			// and equal to 2, or the current battle index is 2. A present animIndex of another
			// value falls through to the battle-index test.
			if (!battleJson_.Get("animIndex").IsNull() && battleJson_.Get("animIndex").GetInt() == 2
			    && battleJson_.Get("battleType").GetInt() == 23)
			{
				isSet = true;
			}
			else if(battleIndex_ == 2
					&& battleJson_.Get("battleType").GetInt() == 23)
			{
				isSet = true;
			}
			
			if(isSet)
			{
				// Each position index maps to a fixed local x offset. For example, index 3 moves
				// the agent to x = 4.5, and indexes outside 0 to 5 leave it where it is.
				switch (viewAgent.GetAgentProxy().GetAgentPosIndex())
				{
					case 0:
						viewAgent.gameObject.transform.localPosition = new Vector3(7.5f, 0, 0);
						break;
					case 1:
						viewAgent.gameObject.transform.localPosition = new Vector3(1.5f, 0, 0);
						break;
					case 2:
						viewAgent.gameObject.transform.localPosition = new Vector3(-4.5f, 0, 0);
						break;
					case 3:
						viewAgent.gameObject.transform.localPosition = new Vector3(4.5f, 0, 0);
						break;
					case 4:
						viewAgent.gameObject.transform.localPosition = new Vector3(-1.5f, 0, 0);
						break;
					case 5:
						viewAgent.gameObject.transform.localPosition = new Vector3(-7.5f, 0, 0);
						break;
					default:
						break;
				}	
			}
		}
	}

	public void AddSkillPlayerCount()
	{
		++skillPlayerCounter;
	}

	public void SubSkillPlayerCount()
	{
		--skillPlayerCounter;
	}

	public bool HasSkillPlayer()
	{
		return skillPlayerCounter > 0;
	}

	public bool HasViewPlaying()
	{
		foreach(var viewAgent in agentsMap_.Values)
		{
			// True as soon as any non-null agent reports it is playing. An empty map gives false.
			if(viewAgent != null && viewAgent.IsPlaying())
				return true;
		}
		return false;
	}

	public void SetFinishCurrentBattle()
	{
		// Calls the controller method named by FINISH_METHOD_NAME through RefEnv, passing no
		// arguments.
		RefEnv.Instance.Call(controllerInst_, objName, FINISH_METHOD_NAME);
	}

	public void SetIsDefaultCameraAnim(bool isDefaultCameraAnim)
	{
		mIsDefaultCameraAnim = isDefaultCameraAnim;
	}

	public bool IsDefaultCameraAnim()
	{
		return mIsDefaultCameraAnim;
	}
}
