/*
 * Wraps the loaded PreSummon scene object, exposing its BirthSite and Camera001 children and a
 * blur on that camera that can be switched on and off. Create loads the prefab, binds the
 * controller and adds the blur, so OpenBlur works only on instances made through Create.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Base
{
  public class Summon3DController
  {
    private LSharpBehavior mBehavior;
    private const string SUMMON_PATH = "PreSummon";
    public GameObject birthSiteObj;
    public GameObject mCarmareObj;

    public Summon3DController(LSharpBehavior behavior) 
    { 
      mBehavior = behavior;
      InitModel();
    }

    private void InitModel()
    {
      birthSiteObj = mBehavior.GetCtrl("BirthSite");
      mCarmareObj = mBehavior.GetCtrl("Camera001");
    }

    /// <summary>
    /// 创建召唤摄神界面
    /// </summary>
    /// <returns></returns>
    public static Summon3DController Create()
    {
      GameObject go = AssetBundleLoad.Instance.CreateGameObject(SUMMON_PATH);
      Summon3DController controller = BaseBehavior.GetControllerObj<Summon3DController>(go);
      controller.SetBlur();
      return controller;
    }

    public void Init()
    { 
      
    }

    /// <summary>
    /// 给相机添加模糊效果
    /// </summary>
    private void SetBlur()
    {
      // AddComponent then GetComponent, so the instance configured is the first BlurA found on the
      // camera; the shader is looked up by name at runtime.
      mCarmareObj.AddComponent<BlurA>();
      BlurA ba = mCarmareObj.GetComponent<BlurA>();   //#引用模糊脚本
      ba.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
      ba.enabled = true;
    }

    /// <summary>
    /// 单抽的时候开启/关闭模糊, 
    /// </summary>
    /// <param name="isopen"></param>
    public void OpenBlur(bool isopen)
    {
      // Throws NullReferenceException when no BlurA is on the camera, that is, when SetBlur has
      // not run.
      mCarmareObj.GetComponent<BlurA>().enabled = isopen;
    }

    /// <summary>
    /// 销毁自己
    /// </summary>
    public void DestoryMe()
    {
      // Destroys the whole root GameObject with its children, at the end of the frame as Unity's
      // Destroy does.
      if (mBehavior.gameObject != null)
      {
        UnityEngine.Object.Destroy(mBehavior.gameObject);
      }
    }

    /// <summary>
    /// 获取幻兽诞生地
    /// </summary>
    /// <returns></returns>
    public GameObject GetBirthSite()
    {
      if (birthSiteObj != null)
      {
        return birthSiteObj;
      }
      return null;
    }
  }
}
