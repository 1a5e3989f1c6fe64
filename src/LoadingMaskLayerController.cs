/*
 * Loading overlay: Create instantiates the prefab, and Start hides it and places it at UIManager's
 * maximum z. After lazyShowTime real seconds a coroutine calls ShowIndicator, which reparents the
 * overlay under the UI anchor and restores its alpha. Meanwhile Update cycles the rabbit sprite
 * frames. End detaches and destroys it.
 */
using UnityEngine;
using System.Collections;

public class LoadingMaskLayerController : MonoBehaviour {
    private const string RABBIT_SPR_FORMAT_NAME = "img_{0}";
    public float lazyShowTime;
    public GameObject indicatorObj;
    public UISprite rabbitSpr;

    private float originAlpha;

    public static LoadingMaskLayerController Create()
    {
        GameObject objPrefab =  (GameObject)Resources.Load("Prefab/LoadingMaskLayer");
        GameObject layerObj = Instantiate(objPrefab);
        LoadingMaskLayerController component = layerObj.GetComponent<LoadingMaskLayerController>();
        return component;
    }

    void Start()
    {
        NGUIUtility.SetSprite(string.Format(RABBIT_SPR_FORMAT_NAME, "01"), rabbitSpr.transform);
        panel_ = gameObject.GetComponent<UIPanel>();
        originAlpha = panel_.alpha;
        // The original alpha is stored first so that ShowIndicator can restore it.
        panel_.alpha = 0f;
        indicatorObj.SetActive(false);
        rabbitSpr.gameObject.SetActive(false);
        Vector3 originEuler = transform.localEulerAngles;
        originEuler.x = 0f;
        transform.localEulerAngles = originEuler;
        Vector3 pos = panel_.transform.position;
        pos.z = UIManager.GetInstance().GetMaxWorldZ();
        panel_.transform.position = pos;

        StartCoroutine(DelayFinish());
    }

    private UIPanel panel_;
    private float timeOffset = 0f;
    private int i = 1;
    private float refreshTime = 0.1f;
    // Update is called once per frame
    void Update () {
        // Every refreshTime (0.1 s of scaled time), i steps through the odd numbers 1, 3 … 23 and
        // wraps: 21 becomes 23, then 23 becomes 1; D2 gives names such as "img_03".
        if (timeOffset < refreshTime)
        {
            timeOffset += Time.deltaTime;
        }
        else
        {
            if (i >= 23)
            {
                i = 1;
            }
            else
            {
                i = i + 2;
            }
            NGUIUtility.SetSprite(string.Format(RABBIT_SPR_FORMAT_NAME, i.ToString("D2")), rabbitSpr.transform);
            rabbitSpr.MakePixelPerfect();
            timeOffset = 0f;
        }
	}

    IEnumerator DelayFinish()
    {
        // Real time is used, so the delay ignores Time.timeScale.
        float startTime = Time.realtimeSinceStartup;
        while (true)
        {
            yield return 1;
            if ((Time.realtimeSinceStartup - startTime) > lazyShowTime)
            {
                ShowIndicator();
                break;
            }
        }
    }

    public void ShowIndicator()
    {
        // Without a UIManager or anchor it returns early, and the overlay stays invisible.
        if (UIManager.GetInstance() == null || UIManager.GetInstance().GetUIAnchor() == null)
        {
            return;
        }
        NGUIUtility.SetParent(gameObject, UIManager.GetInstance().GetUIAnchor());
        panel_.alpha = originAlpha;
        indicatorObj.SetActive(true);
        rabbitSpr.gameObject.SetActive(true);
    }

    public void End () 
    {
        // Detached first because Destroy only takes effect at frame end.
        transform.parent = null;
        Destroy(gameObject);
    }
}
