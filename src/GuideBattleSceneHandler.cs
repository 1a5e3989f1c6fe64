/*
 * Replaces the guide battle's end request with a local hand-off to role creation; no request is
 * sent. Unity runs a coroutine up to its first yield on StartCoroutine, so every step in DelayBack
 * takes effect at once.
 */
using UnityEngine;
using System.Collections;
using BattleUI;
using Base;

public class GuideBattleSceneHandler : BaseBattleSceneHandler
{
    public GuideBattleSceneHandler(LSharpBehavior behavior)
        : base(behavior)
    { }

    protected override void SendBattleEndRequest(bool isNormal = true)
    {
        // mBeh is the behaviour inherited from the base class, which hosts the coroutine.
        mBeh.StartCoroutine(DelayBack());
    }

    IEnumerator DelayBack()
    {
        GuideView.Instance.GetGameObject().SetActive(false);
        BJDebug.Log("open create role panel");
        AssetBundleLoad.Instance.CreateGameObject("ProfileCreatePanel");
        AssetBundleLoad.Instance.CreateGameObject("GuideStoryBlackPanel1");
        CameraManager.GetInstance().GetCurCamera3D().enabled = false;
        GuideManager.Instance.SetIsGuiding(true);
        GuideManager.Instance.isJumpGuideBattle = true;
        yield return 1;
    }
}
