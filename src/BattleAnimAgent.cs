/*
 * Wraps a character's Animator so battle code can fire animation triggers by name. CreateAnimAgent
 * attaches the component to a mount object. It then binds the Animator on the model's
 * animAgentObj, or on the mount object itself when that is null. Triggle is the main entry point.
 * Before any die trigger it passes the dead-skill flag to the Animator. It also runs spawn and
 * hide effects for certain model names. SetAnimationEvent can add a DeadFade event at the end of
 * the first die clip.
 */
using UnityEngine;
using System.Collections;
public class BattleAnimAgent : MonoBehaviour {
   public const string ENABLE_DEAD_SKILL = "deadSkill";
   public const string SPECIAL_END = "special_end";
   private Animator mAnimator = null;
   private PlayerModel mPlayerModel = null;
   public GameObject bullet;
   /// <summary>
   /// Copied into the Animator's "deadSkill" bool only when the die trigger fires, so changes made
   /// between deaths take effect at the next death.
   /// </summary>
   protected bool hasDeadSkill = false;
   public static BattleAnimAgent CreateAnimAgent(PlayerModel playerModel,GameObject mountObj)
   {
       GameObject animatorObj = playerModel.animAgentObj;
       BattleAnimAgent battleAnimAgent = mountObj.AddComponent<BattleAnimAgent>();
       battleAnimAgent.Init(playerModel,animatorObj);
       return battleAnimAgent;
   }
   
   /// <summary>
   /// Only the first clip whose name contains "die" gets the event. Animation events are added to
   /// the clip asset itself, so calling this again adds another event.
   /// </summary>
   protected void SetAnimationEvent()
   {
       AnimationClip[] clips = mAnimator.runtimeAnimatorController.animationClips;
       foreach(AnimationClip clip in clips)
       {
           if(clip.name.Contains("die"))
           {
               AddAnimationEvent(clip);
               break;
           }
       }
   }
   
   protected void AddAnimationEvent(AnimationClip clip)
   {
       AnimationEvent ae = new AnimationEvent();
       ae.functionName = "DeadFade";
       // Placing the event at the clip's length makes DeadFade fire on the die clip's last frame.
       ae.time = clip.length;
       clip.AddEvent(ae);
   }
   // Use this for initialization
   
   private void Init(PlayerModel playerModel,GameObject animatorObj)
   {
       mPlayerModel = playerModel;
       if(animatorObj == null ){
           animatorObj = gameObject;
       }
       mAnimator = animatorObj.GetComponent<Animator>();
   }
   
   void Start () {
   
   }
   
   public void EnableDeadSkill(bool flag)
   {
       BJDebug.Log("enable dead skill "+flag);
       hasDeadSkill = flag;
   }
   public void Triggle(string triggleName)
   {
       if(triggleName ==TBBattleAnimTrigger.die.ToString())
       {
           // The bool is set before SetTrigger runs at the end of this method, so the transition
           // out of die can read it.
           mAnimator.SetBool(ENABLE_DEAD_SKILL,hasDeadSkill);
           BJDebug.Log(mAnimator.name+"**********************trigger now die**********************"+mAnimator.GetBool(ENABLE_DEAD_SKILL) +"---"+ hasDeadSkill);
       }
       BJDebug.Log(mAnimator.name+"---"+triggleName);
        // For this model, skill1 spawns two copies under the parent, 2.5 units to each side and
        // turned 180 degrees about Y.
        if(mAnimator.name.Equals("player880005") && triggleName.Equals ("skill1"))
        {
            GameObject target = gameObject.transform.parent.gameObject;
            GameObject gb = AssetBundleLoad.Instance.CreateGameObject("player880005_copy");
            NGUIUtility.SetParent(gb,target);
            gb.transform.localPosition = new Vector3(-2.5f,0f,0f);
            gb.transform.localEulerAngles = new Vector3(0,180,0);
            GameObject gb1 = AssetBundleLoad.Instance.CreateGameObject("player880005_copy");
            NGUIUtility.SetParent(gb1,target);
            gb1.transform.localPosition = new Vector3(2.5f,0f,0f);
            gb1.transform.localEulerAngles = new Vector3(0,180,0);
            Destroy(gb, 1.5f);//一次攻击时间1.5秒
            Destroy(gb1, 1.5f);
        }
        // A coroutine cannot start on an inactive object, so it is activated first. The object is
        // hidden again 3.5 s later.
        if (mAnimator.name.Contains("player88000")) 
        {
            if (gameObject.activeInHierarchy) 
            {
                StartCoroutine(DelayHideArtifact());
            } else 
            {
                gameObject.SetActive(true);
                StartCoroutine(DelayHideArtifact());
            }
       }
       
       mAnimator.SetTrigger(triggleName);
   }

    private IEnumerator DelayHideArtifact()
    {
        yield return new WaitForSeconds(3.5f);
        gameObject.SetActive(false);        
    }
    
    public void SetBool(string name, bool flag)
    {
        mAnimator.SetBool(name,flag);
    }
   
   public void ResetTriggle(string triggleName)
   {
       mAnimator.ResetTrigger(triggleName);
   }
   
   /// <summary>
   /// Clears eight triggers left queued by earlier calls. Die is not among them.
   /// </summary>
   public void ResetAllTrigger()
   {
        mAnimator.ResetTrigger(TBBattleAnimTrigger.attack.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.skill1.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.skill2.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.skill3.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.run.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.stand.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.attacked.ToString());
        mAnimator.ResetTrigger(TBBattleAnimTrigger.revive.ToString());
   }

   public void SetDieState()
   {
		// A normalized time of 1 on layer 0 jumps straight to the die state's final pose without
		// playing it.
		mAnimator.Play(TBBattleAnimTrigger.die.ToString(), 0, 1);
   }
   public void Resume()
   {
       mAnimator.speed = 1f;
   }
   
   public Animator GetAnimator()
   {
       return mAnimator;
   }
}
