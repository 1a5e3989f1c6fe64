/*
 * Swaps a renderer's materials between a base and a high-detail set, depending on how near and how
 * centred the pivot is in the 3D camera's view. Each frame, unless a load is running, Update
 * fetches the current 3D camera and SwitchLodTex tests closeness. Only a change of state calls
 * LoadLodTex, which sets mIsLoading and starts a coroutine. That coroutine loads the prefab named
 * curLodName, adding "_high" when close, applies its LodTexture materials and, when isRemoved is
 * set, drops the previous one. mIsLoading blocks further switches until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 当前物体是否接近某物体
/// </summary>
public class LodSwitcher : MonoBehaviour
{
    public Renderer lodRenderer;
    public GameObject pivot;
    public float limitDis;
    /// <summary>
    /// Threshold on the cosine between the camera's forward vector and the camera-to-pivot
    /// direction; 0.95 is about 18 degrees off-centre.
    /// </summary>
    public float limitCosValue = 0.95f;
    
    public float curDis;
    public float curCosValue;
    public string curLodName;

    public bool isRemoved;
    LodTexture mCurLodTex;
    bool mIsHighLod;
    Camera mCamera3d;
    bool mIsLoading;

    const string HIGH_SUFFIX = "_high";

    void Start()
    {
        if (pivot == null)
        {
            // With no pivot set, distance and angle are measured from the renderer's own object.
            pivot = lodRenderer.gameObject;
        }
    }

    void Update()
    {
        if (mIsLoading)
        {
            return;
        }

        mCamera3d = UIManager.GetInstance().camera3D;
        SwitchLodTex();
    }

    void SwitchLodTex()
    {
        Renderer render = lodRenderer;
        curDis = Vector3.Distance(mCamera3d.transform.position, pivot.transform.position);
        Vector3 a = pivot.transform.position - mCamera3d.transform.position;
        Vector3 b = mCamera3d.transform.forward;
        float cosValue = Vector3.Dot(a, b) / a.magnitude / b.magnitude;

        // Switching happens only on a change of state: with limitDis 10, moving from 12 to 8 units
        // while centred loads curLodName + "_high", and staying at 8 loads nothing more.
        if (IsClose() && !mIsHighLod)
        {
            string lodName = curLodName;
            lodName += HIGH_SUFFIX;
            LoadLodTex(lodName, render);
            // The flag flips as soon as the load starts, not when it completes.
            mIsHighLod = true;
        }
        else if(!IsClose() && mIsHighLod)
        {
            string lodName = curLodName;
            LoadLodTex(lodName, render);
            mIsHighLod = false;
        }
    }

    bool IsClose()
    {
        curDis = Vector3.Distance(mCamera3d.transform.position, pivot.transform.position);
        Vector3 a = pivot.transform.position - mCamera3d.transform.position;
        Vector3 b = mCamera3d.transform.forward;
        curCosValue = Vector3.Dot(a, b) / a.magnitude / b.magnitude;
        // Both conditions must hold, e.g. 5 units away but 30 degrees off-axis gives a cosine near
        // 0.87 and is not close. If the camera sits exactly on the pivot, the zero vector makes
        // the cosine NaN and the comparison yields false.
        return (curDis < limitDis) && (curCosValue > limitCosValue);
    }

    void LoadLodTex(string lodName, Renderer render)
    {
        BJDebug.Log("switch to " + lodName);
        mIsLoading = true;
        StartCoroutine(LoadTexAsnc(lodName, render));
    }

    IEnumerator LoadTexAsnc(string lodName, Renderer render)
    {
        // Waits for the async load to finish before fetching the cached prefab by the same name.
        yield return StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(lodName));
        GameObject texObj = AssetBundleLoad.Instance.GetPrefab(lodName);
        LodTexture lodTex = texObj.GetComponent<LodTexture>();
        lodTex.SetMaterialToRender(render);
        // The previous set is removed only after the new materials are applied.
        if (mCurLodTex != null && isRemoved)
        {
            StartCoroutine(DelayRemoved(mCurLodTex));
        }
        mIsLoading = false;
        mCurLodTex = lodTex;
        
    }

    IEnumerator DelayRemoved(LodTexture lastLodTex)
    {
        // Yielding a plain value resumes on the next frame, so the removal runs a frame after the
        // swap.
        yield return 1;

        AssetBundleLoad.Instance.RemoveObjInCache(lastLodTex.gameObject.name);
        Resources.UnloadUnusedAssets();
    }
}
