/*
 * Drives a spirit model's idle behaviour on a land. RandomAction runs every three seconds after a
 * two-second delay and picks a weighted random action from the GlobalConfig rate table. It then
 * starts the coroutine whose name matches that action. refreshState works as a lock: it goes false
 * when an action starts and true when its coroutine ends, so actions never overlap. Init must
 * supply the position and land before a MoveAction runs. The NavMeshAgent, Animator and rate table
 * are set up lazily on the first RandomAction tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// 精灵跟随控制类
/// </summary>
public class EidolonAIController : MonoBehaviour
{
    private EidolonPos mPos;
    private LandController mLand;
    private GameObject mNodeObj;
    private NavMeshAgent mAgent;
    private Animator mAnimator;

    /// <summary>
    /// Array of entries with "rate" and "action". Each action string must equal the name of one of
    /// this class's coroutine methods, because it goes to StartCoroutine by name.
    /// </summary>
    private JsonValue mRateJson;

    private bool mIsInit;

    const int MAX_FRAME = 50; //最大帧数
    public long bugRefreshTime = 20;
    public float mAgentSpeed = 1.5f;

    /// <summary>
    /// Name of the coroutine started by StartCoroutine(string). If no rate entry matches a roll,
    /// the previous value is reused.
    /// </summary>
    private string mState = "StandAction";

    private bool refreshState = true;

    /// <summary>
    /// Seconds StandAction waits before reopening the lock.
    /// </summary>
    private float mAnimatorLength = 2f;

    /// <summary>
    /// Exclusive upper bound of the random roll. InitModel replaces it with the configured total.
    /// </summary>
    private int mRateCount = 100;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(EidolonPos pos, LandController land)
    {
        mPos = pos;
        mLand = land;
    }

    private void OnEnable()
    {
        refreshState = true;
        // OnEnable reopens the lock, so an action that never reached its end before disabling
        // cannot keep new actions blocked.
        InvokeRepeating("RandomAction", 2f, 3f);
    }

    private void OnDisable()
    {
        // Stops the repeating RandomAction schedule started in OnEnable.
        CancelInvoke();
    }

    //加载
    private void InitModel()
    {
        mAgent = BJUtility.AddComponentIfNull<NavMeshAgent>(gameObject);
        mAgent.autoTraverseOffMeshLink = false;	    //不允许跳过OffMeshLink
        // A zero radius keeps spirits from pushing each other while they move.
        mAgent.radius = 0;  					    //防止AI和AI彼此之间影响	
        mAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

        mAnimator = GetComponent<Animator>();
        // The Animator can sit on a child model. If none is found, mAnimator stays null and
        // Trigger does nothing.
        if (mAnimator == null)
        {
            mAnimator = GetComponentInChildren<Animator>();
        }

        // Removes any BoxCollider on the spirit.
        if (this.GetComponent<BoxCollider>() != null)
        {
            Destroy(this.GetComponent<BoxCollider>());
        }

        mRateJson = GlobalConfig.GetInstance().GetEidolonAIRate();
        mRateCount = GlobalConfig.GetInstance().GetEidolonAIRateCount();
    }

    ///随机状态方法
    void RandomAction()
    {
        if (!mIsInit)
        {
            InitModel();
            mIsInit = true;
        }
        if (!refreshState)
        {
            return;
        }
        //随机刷新
        int rand = UnityEngine.Random.Range(0, mRateCount);
        int rateCount = 0;
        for (int i = 0; i < mRateJson.GetLength(); i++)
        {
            // Cumulative weights. With rates 30, 50, 20 and a roll of 45: 30 >= 45 fails and the
            // running total becomes 30; 30 + 50 = 80 >= 45, so the second action wins. Because the
            // test is >=, a roll of exactly 30 picks the first.
            if (mRateJson.Get(i).Get("rate").GetInt() + rateCount >= rand)
            {
                mState = mRateJson.Get(i).Get("action").GetString();
                break;
            }
            else
            {
                rateCount += mRateJson.Get(i).Get("rate").GetInt();
            }
        }
        // The lock closes before the coroutine starts, so later ticks return early until the
        // action reopens it.
        refreshState = false;
        StartCoroutine(mState);
    }

    //模型的待机动画
    IEnumerator StandAction()
    {
        yield return new WaitForSeconds(mAnimatorLength);
        refreshState = true;
    }

    /// <summary>
    /// 刷新目标节点
    /// </summary>
    void RefreshAgentTarget()
    {
        // Needs mPos and mLand from Init. The destination is a random node of the spirit's land.
        int nodeId = UnitViewManager.GetInstance().RandomCreateNode(mPos.GetLandId());
        mAgent.destination = mLand.GetNode(nodeId).transform.position;
    }

    //模型的移动动画
    IEnumerator MoveAction()
    {
        RefreshAgentTarget();
        Trigger(TBBattleAnimTrigger.run.ToString());
        mAgent.speed = mAgentSpeed;
        // The distance check starts only after one second, so the agent has had time to plan the
        // path to its new destination.
        yield return new WaitForSeconds(1f);
        // Polls every frame until the agent is within 0.3 units of its target, then switches back
        // to stand.
        while (mAgent.remainingDistance > 0.3f)
        {
            yield return 0;
        }
        Trigger(TBBattleAnimTrigger.stand.ToString());
        refreshState = true;
    }

    //模型的攻击动画
    IEnumerator AttackAction()
    {
        string tirggerBeforeName = mAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name;

        Trigger(TBBattleAnimTrigger.attack.ToString());
        yield return new WaitForSeconds(1f);
        // Waits the length of whatever state is playing one second after the trigger, normally the
        // attack clip.
        yield return new WaitForSeconds(mAnimator.GetCurrentAnimatorStateInfo(0).length);

        refreshState = true;
    }

    //模型的技能动画
    IEnumerator SkillAction()
    {
        string tirggerBeforeName = mAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        string animName;
        // Models with a "skills" trigger parameter use it; all others fall back to skill1.
        if (HasAnimatorState("skills", mAnimator))
        {
            Trigger("skills");
            animName = "skills";
        }
        else
        {
            Trigger(TBBattleAnimTrigger.skill1.ToString());
            animName = TBBattleAnimTrigger.skill1.ToString();
        }

        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(mAnimator.GetCurrentAnimatorStateInfo(0).length);

        refreshState = true;
    }

    //触发
    void Trigger(string TriggerName)
    {
        if (mAnimator != null)
        {
            // Clears pending triggers first, so a trigger left from an earlier action cannot fire
            // alongside the new one.
            ResetAllTrigger();
            // A trigger the controller does not define is skipped silently.
            if (HasAnimatorState(TriggerName, mAnimator))
            {
                mAnimator.SetTrigger(TriggerName);
            }
        }
    }

    //重制所有触发
    void ResetAllTrigger()
    {
        if (mAnimator == null)
        {
            return;
        }
        mAnimator.ResetTrigger(TBBattleAnimTrigger.attack.ToString());
        if (HasAnimatorState("skills", mAnimator))
        {
            mAnimator.ResetTrigger("skills");
        }
        else
        {
            mAnimator.ResetTrigger(TBBattleAnimTrigger.skill1.ToString());
        }
        mAnimator.ResetTrigger(TBBattleAnimTrigger.run.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.stand.ToString());
    }

    //检测状态是否存在
    public static bool HasAnimatorState(string animatorName, Animator mAnimator)
    {
        // Matches by Animator parameter name, not by state name. Trigger and ResetAllTrigger use
        // this to test for trigger parameters.
        foreach (AnimatorControllerParameter parameter in mAnimator.parameters)
        {
            if (parameter.name == animatorName)
            {
                return true;
            }
        }
        return false;
    }
}
