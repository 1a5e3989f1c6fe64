/*
 * Connects a battle character model to its scene objects: inspector fields hold the mount, hit,
 * buff and animation points, and the methods look them up for effects. Awake indexes activePairs
 * by mountKey and makes sure an AgentMaterialController exists, which the death fade and revive
 * methods then drive. ReviveShow sets a revive flag that IsTriggerRevive reads and, by default,
 * clears. Combo callbacks are multicast through OnComboAttack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModel : MonoBehaviour
{
    public GameObject battleUIMountObj;
    public GameObject battleAttackedPoint;
    //飘字/buff挂接点
    public GameObject buffMountPoint;
    //应用到 animator 的 agent
    public GameObject animAgentObj;
    //受击音效
    public AudioClip damageClip;
    //死亡音效
    public AudioClip deathClip;
    public GameObject damageEffect;  

    public bool isSoundForDamage = true;  //是否需要受击声音
    public bool isSoundForDeath = true;   //是否需要死亡声音
    //可能会激活的挂接点
    public EffectMountPair[] activePairs = new EffectMountPair[0];
    private Dictionary<string, EffectMountPair> mActivePairMap = new Dictionary<string, EffectMountPair>();
    //可能会使用到的挂接点
    public EffectMountPair[] mountPairs = new EffectMountPair[0];
    //用于控制淡出
    private AgentMaterialController deadAnimation;

    //ai 连击 委托
    protected SystemDelegate.IntDelegate mComboDelegate;

    //判断是否触发过复活
    protected bool isTriggerRevive;

    void Awake()
    {
        foreach (EffectMountPair pair in activePairs)
        {
            // A later pair with the same mountKey replaces an earlier one in the map.
            mActivePairMap[pair.mountKey] = pair;
        }

        // GetComponentInChildren also searches this object; a controller is added only when none
        // is found, so deadAnimation is set after Awake.
        deadAnimation = GetComponentInChildren<AgentMaterialController>();
        if (deadAnimation == null)
        {
            deadAnimation = gameObject.AddComponent<AgentMaterialController>();
        }
    }

    public GameObject GetActivePair(string mountKey)
    {
        if (!mActivePairMap.ContainsKey(mountKey))
        {
            return null;
        }

        return mActivePairMap[mountKey].effectMountObj;
    }

    public void CloseAllActiveObj()
    {
        foreach (EffectMountPair pair in activePairs)
        {
            // Walks the array, not the map, so pairs whose keys were overwritten in the map are
            // still hidden.
            pair.effectMountObj.SetActive(false);
        }
    }

    /// <summary>
    /// 获得挂接点
    /// </summary>   
    public GameObject GetMountObj(string effectMountID)
    {
        //特殊处理
        if (effectMountID == "self")
        {
            // "self" is handled before the array search, so no mount pair is needed for the
            // model's own object.
            return gameObject;
        }

        foreach (EffectMountPair pair in mountPairs)
        {
            // Empty keys are skipped so they never match. Unlike the active map, the first
            // matching pair wins here.
            if (string.IsNullOrEmpty(pair.mountKey))
            {
                continue;
            }

            if (pair.mountKey == effectMountID.ToString())
            {
                return pair.effectMountObj;
            }
        }

        return null;
    }

    /// <summary>
    /// 获得受击点
    /// </summary>   
    public Vector3 GetAttackPoint()
    {
        Vector3 pos = battleAttackedPoint.transform.position;
        // The hit point is dropped to the model's own height, so only its horizontal position
        // counts.
        pos.y = transform.position.y;
        return pos;
    }

    /// <summary>
    /// 模型身体 到 模型受击点 的距离 z
    /// </summary>   
    public float GetApDisToAgent()
    {
        // A local z offset, measured in the hit point's parent space rather than as a world
        // distance.
        return battleAttackedPoint.transform.localPosition.z;
    }

    /// <summary>
    /// 获得发射点
    /// </summary>   
    public Vector3 GetShotPoint()
    {
        // The shot point is just the model's position; setting y to its own value changes nothing.
        Vector3 pos = transform.position;
        pos.y = transform.position.y;
        return pos;
    }

    public AgentMaterialController GetDeadAnimation()
    {
        return deadAnimation;
    }

    public void DeadFade(bool rightNow)
    {
        deadAnimation.Dead(rightNow);
    }

    public void DeadFade()
    {
        deadAnimation.Dead();
    }

    public void ReviveShow()
    {
        this.deadAnimation.Restore();
        // Only this path sets the revive flag; HandleReviveShow restores the look without marking
        // a revive.
        this.isTriggerRevive = true;
    }

    public void HandleReviveShow()
    {
        this.deadAnimation.Restore();
    }

    public bool IsTriggerRevive(bool isReset = true)
    {
        bool result = this.isTriggerRevive;
        // Passing false reads the flag without consuming it.
        if (isReset)
        {
            this.isTriggerRevive = false;
        }
        return result;
    }

    public void OnComboAttack(int count)
    {
        // The delegate is null when nothing has subscribed.
        if (this.mComboDelegate != null)
        {
            this.mComboDelegate(count);
        }
    }

    public void AddComboDelegate(SystemDelegate.IntDelegate comboDelegate)
    {
        this.mComboDelegate += comboDelegate;
    }

    public void RemoveComboDelegate(SystemDelegate.IntDelegate comboDelegate)
    {
        this.mComboDelegate -= comboDelegate;
    }
}
