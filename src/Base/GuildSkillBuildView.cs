/*
 * Guild skill building tile. It sets the localized title, shows the lock icon while build module 5
 * is locked, and opens the guild skill screen on entry only when IsUnlockBuild(true) passes.
 */
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildSkillBuildView : BaseGuildBuild
{

    public GuildSkillBuildView(LSharpBehavior behavior) : base(behavior)
    {
    }

    protected override void InitModel()
    {
        mTitleLab = mBehavior.GetLabel("titleLab");
        mLockIcon = mBehavior.GetCtrl("lockIcon");
    }
    public override void RefreshViewData()
    {
        mTitleLab.text = LanguageManager.GetInstance().GetText("guild_function_9_text");
        mBuildModule = 5;
        mLockIcon.SetActive(!IsUnlockBuild(false));
    }

    protected override void OnEnter(GameObject go)
    {
        if (IsUnlockBuild(true))
        {
            GuildSkillController.Create();
        }
    }
}
}
