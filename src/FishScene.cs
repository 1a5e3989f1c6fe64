/*
 * Scene named "Fish" that sets up the fish game once loading has finished. Create and
 * CreateContinue build it the same way and differ only in isContinue_. After load, the stored JSON
 * either starts a new game or continues an existing one. On unload, every running HOTween tween is
 * killed.
 */
using Holoville.HOTween;
using UnityEngine;

public class FishScene: HTScene
{
    bool isContinue_;

    JsonValue json_;
    int fishSceneId_;

    Vector3 originUIPos = new Vector3(37.31f, 4847, 0);

    public FishScene()
        : base()
    {

    }

    public static FishScene Create(int fishSceneId, JsonValue json)
    {
        FishScene scene = new FishScene();
        scene.Init(fishSceneId, json);
        return scene;
    }

    public static FishScene CreateContinue(int fishSceneId, JsonValue json)
    {
        FishScene scene = new FishScene();
        scene.InitContinue(fishSceneId, json);
        return scene;
    }

    public void Init(int fishSceneId, JsonValue json)
    {
        base.Init( "Fish" );
        fishSceneId_ = fishSceneId;
        json_ = json;
        isContinue_ = false;
    }

    public void InitContinue(int fishSceneId, JsonValue json)
    {
        base.Init( "Fish" );
        fishSceneId_ = fishSceneId;
        isContinue_ = true;
        json_ = json;
    }

    public override void OnPreLoad()
    {
    }

    public override void OnPostLoad(HTScene lastScene)
    {
        // FishManager is initialised with this scene id and the player's id before StartGame or
        // ContinueGame runs, so both see the configured game.
        FishManager.GetInstance().Init( fishSceneId_, PlayerInfo.GetInstance().GetGpId() );
        UIManager.GetInstance().DelayEnable2DCamera();

        if (isContinue_)
        {
            FishManager.GetInstance().ContinueGame( json_ );
        }
        else
        {
            FishManager.GetInstance().StartGame( json_ );
        }
    }

    public override void OnPreUnLoad(HTScene nextScene)
    {
        // HOTween.Kill with no arguments stops all tweens, so none keep animating objects of the
        // unloaded scene.
        HOTween.Kill();
    }

    public override void OnPostUnLoad()
    {
    }
}
