/*
 * In Awake, letterboxes the camera to a 16:9 viewport. When GamePlatform reports IsIndonesia, the
 * screen is not 16:9 and the UI Root parent has no BgCameraCtrl yet, it also adds a background
 * camera there.
 */
using UnityEngine;
using System;

public class CameraFixedAspect : MonoBehaviour
{
    void Awake()
    {
        Camera cam = gameObject.GetComponent<Camera>();
        // For 1920x1080, zoom is 1 and margin 0, so the rect is full; for 2160x1080, zoom 1.125
        // gives margin -0.0625.
        float zoom = (9 * (Screen.width * 1f / Screen.height)) / 16;
        float margin = (1 - zoom) / 2;

        cam.rect = new Rect(0, margin, 1, 1 - 2 * margin);

        if (GamePlatform.GetInstance().IsIndonesia() &&
            ((Screen.height / 9f / (Screen.width / 16f)) != 1f) &&
            transform.parent != null && transform.parent.name.Equals("UI Root") &&
            transform.parent.GetComponentInChildren<BgCameraCtrl>() == null)
        {
            GameObject bgCameraObj = AssetBundleLoad.Instance.CreateGameObject("BgCamera");
            NGUIUtility.SetParent(bgCameraObj, transform.parent.gameObject);
            bgCameraObj.GetComponent<Camera>().orthographicSize = Screen.height / 9f / (Screen.width / 16f);
        }
    }
}
