/*
 * Loads per-character animation rules from the GameConfigCharactorAnimation JSON once, through the
 * lazily created instance that GetConfig returns. It answers two questions: whether a model may
 * play a given animator state, and how long to wait on the current state. The constructor splits
 * the rows it reads. A row with charactorId 0 fills the global settings and the shared state list,
 * and every other row becomes a CharactorAnimationItemConfig keyed by its id. CanPlay combines a
 * model's own list with the shared list, and GetWaitSecond reads layer 0 of a Unity Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactorAnimationConfig
{
    /// <summary>
    /// State names shared by all models, filled only from charactorId 0 rows; a model's row can opt
    /// out with ignoreglobal.
    /// </summary>
    private List<string> mApplyToAll;

    private bool mNoloopUseTime;
    private bool mLoopUseTime;
    private int mLoopTimes;

    /// <summary>
    /// Flips what a list match means in CanPlay: true blocks the listed states, false lets only the
    /// listed states play.
    /// </summary>
    private bool mAddIsNoPlay;

    private Dictionary<int, CharactorAnimationItemConfig> mItemConfig;

    private static CharactorAnimationConfig mCharactorAnimationConfig;

    private readonly string configFileName = "GameConfigCharactorAnimation";

    public CharactorAnimationConfig()
    {
        mApplyToAll = new List<string>();

        // These defaults hold when no charactorId 0 row exists or the root is missing: looping
        // states wait 10 seconds, non-looping states wait their own length, and listed states are
        // blocked.
        mNoloopUseTime = false;
        mLoopUseTime = true;
        mLoopTimes = 10;

        mAddIsNoPlay = true;

        mItemConfig = new Dictionary<int, CharactorAnimationItemConfig>();

        JsonValue jsonValue = BJUtility.LoadJsonConfig(configFileName);
        JsonValue root = jsonValue.Get("root");

        if (root == null || root.IsNull() || !root.IsArray())
        {
            return;
        }

        int len = root.GetLength();

        for (int i = 0; i < len; i++)
        {
            JsonValue item = root.Get(i);
            int charactorId = item.Get("charactorId").GetInt();

            // The animation field holds JSON text, so it is parsed a second time here.
            JsonValue itemData = JsonUtility.ToObjectFromJS(item.Get("animation").GetString());

            if (charactorId == 0)
            {
                ReadGlobalConfig(itemData);
                continue;
            }

            // Dictionary.Add throws if two rows share the same nonzero charactorId.
            mItemConfig.Add(charactorId, new CharactorAnimationItemConfig(itemData));
        }
    }

    private void ReadGlobalConfig(JsonValue data)
    {
        if (data == null || data.IsNull())
        {
            return;
        }

        // Any nonzero integer counts as true; this flag is read from the noloopusecount key.
        mNoloopUseTime = data.Get("noloopusecount").GetInt() != 0;

        mLoopUseTime = data.Get("loopusetime").GetInt() != 0;

        mLoopTimes = data.Get("looptimes").GetInt();

        mAddIsNoPlay = data.Get("addisnoplay").GetInt() != 0;

        JsonValue jsonValue = data.Get("applytoall");

        // Without an applytoall array the flags above still take effect and the shared list stays
        // empty.
        if (jsonValue == null || jsonValue.IsNull() || !jsonValue.IsArray())
        {
            return;
        }

        int applyToAllLen = jsonValue.GetLength();

        // Each charactorId 0 row appends to the shared list rather than replacing it, so two such
        // rows merge their names.
        for (int i = 0; i < applyToAllLen; i++)
        {
            mApplyToAll.Add(jsonValue.Get(i).GetString());
        }
    }

    public bool CanPlay(int modelId, string stateName)
    {
        // With the default mAddIsNoPlay of true, a state found by ContainStateName returns false
        // and any other state returns true; with false the result is reversed.
        return ContainStateName(modelId, stateName) ? !mAddIsNoPlay : mAddIsNoPlay;
    }

    public int GetAnimationLength()
    {
        if (mApplyToAll == null)
        {
            return 0;
        }

        return mApplyToAll.Count;
    }

    // 获取第一个动画名称，如果为空默认返回站立动作
    public string GetFirstAnimationName()
    {
        if (mApplyToAll == null || mApplyToAll.Count == 0)
        {
            return TBBattleAnimTrigger.stand.ToString();
        }
        return mApplyToAll[0];
    }

    public float GetWaitSecond(Animator animator)
    {
        AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        bool isLoop = animatorStateInfo.loop;

        // Example with defaults: a looping state returns mLoopTimes (10), while a non-looping clip
        // of 1.5 seconds returns 1.5.
        if ((isLoop && mLoopUseTime) || (!isLoop && mNoloopUseTime))
        {
            return mLoopTimes;
        }
        return animatorStateInfo.length;
    }

    private bool ContainStateName(int modelId, string stateName)
    {
        CharactorAnimationItemConfig charactorAnimationItemConfig = null;
        mItemConfig.TryGetValue(modelId, out charactorAnimationItemConfig);

        // A model with no row of its own is judged by the shared list alone.
        if (charactorAnimationItemConfig == null)
        {
            return mApplyToAll.Contains(stateName);
        }

        // The model's own names are checked first; the shared list adds to them unless
        // ignoreGlobal is set.
        if (charactorAnimationItemConfig.animationDatas.Contains(stateName))
        {
            return true;
        }

        if (!charactorAnimationItemConfig.ignoreGlobal && mApplyToAll.Contains(stateName))
        {
            return true;
        }

        return false;
    }

    public static CharactorAnimationConfig GetConfig()
    {
        // The config file is read only on the first call; later calls return the same instance, so
        // later file changes are not seen.
        if (mCharactorAnimationConfig == null)
        {
            mCharactorAnimationConfig = new CharactorAnimationConfig();
        }
        return mCharactorAnimationConfig;
    }
}
