/*
 * Guild shop building tile. It shows a localized title, shows the lock icon while build module 3
 * is locked, and on entry opens the guild store only if IsUnlockBuild(true) passes. The refresh
 * path asks with false instead.
 */
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildShopBuildView : BaseGuildBuild
{
    public GuildShopBuildView(LSharpBehavior behavior) : base(behavior)
    {
    }

    protected override void InitModel()
    {
        mTitleLab = mBehavior.GetLabel("titleLab");
        mLockIcon = mBehavior.GetCtrl("lockIcon");
    }
    public override void RefreshViewData()
    {
        mTitleLab.text = LanguageManager.GetInstance().GetText("guild_function_3_text");
        mBuildModule = 3;
        mLockIcon.SetActive(!IsUnlockBuild(false));
    }

    protected override void OnEnter(GameObject go)
    {
        if (IsUnlockBuild(true))
        {
            StoreManager.GetInstance().ShowStore(StoreType.GuildStore);
        }
    }
}
}
