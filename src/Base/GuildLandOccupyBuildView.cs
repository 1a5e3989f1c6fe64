/*
 * Drives one guild building tile: it sets the title, shows the lock icon while the building is
 * locked, bobs the tile up and down, and opens the land occupation screen on entry once the
 * building is unlocked. RefreshViewData relies on the label and icon that InitModel fetched.
 */
using SystemDelegate;
using UnityEngine;
using Holoville.HOTween;
namespace Base
{
public class GuildLandOccupyBuildView : BaseGuildBuild
{
    public GuildLandOccupyBuildView(LSharpBehavior behavior) : base(behavior)
    {
    }

    protected override void InitModel()
    {
        mTitleLab = mBehavior.GetLabel("titleLab");
        mLockIcon = mBehavior.GetCtrl("lockIcon");
    }
    public override void RefreshViewData()
    {
        mTitleLab.text = LanguageManager.GetInstance().GetText("guild_function_4_text");
        mBuildModule = 5;
        mLockIcon.SetActive(!IsUnlockBuild(false));

        // The target is 20 units above the tile's current local position. Loops(-1) with Yoyo
        // makes HOTween move the tile up and back without end, one leg every 2.5 seconds.
        TweenParms tp = new TweenParms().Prop("localPosition",mBehavior.gameObject.transform.localPosition + new Vector3(0, 20, 0))
            .Loops(-1, LoopType.Yoyo);
        HOTween.To(mBehavior.gameObject.transform, 2.5f, tp);
    }

    protected override void OnEnter(GameObject go)
    {
        if (IsUnlockBuild(true))
        {
            GuildLandOccupyController.Create();
        }
    }
}
}
