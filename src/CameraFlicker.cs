/*
 * Alternates two cameras' enabled flags for a set time, then leaves the normal camera on, the
 * flicker camera off, and destroys the GameObject the component was added to. Create adds the
 * component to an object and sets its fields; Execute then starts the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFlicker : MonoBehaviour
{
    public Camera flickerCamera = null;
    public Camera normalCamera = null;
    public float flickerInterval = 1.0f;
    public float finishTime = 0.25f;

    public static CameraFlicker Create(GameObject mountObj, Camera flickerCamera, Camera normalCamera, float flickerInterval, float finishTime)
    {
        CameraFlicker instance = mountObj.AddComponent<CameraFlicker>();
        instance.Init(flickerCamera, normalCamera, flickerInterval, finishTime);
        return instance;
    }

    private void Init(Camera flickerCamera, Camera normalCamera, float flickerInterval, float finishTime)
    {
        this.flickerCamera = flickerCamera;
        this.normalCamera = normalCamera;
        this.flickerInterval = flickerInterval;
        this.finishTime = finishTime;
    }

    public void Execute()
    {
        StartCoroutine(ExecuteImpl());
    }

    public IEnumerator ExecuteImpl()
    {
        float startTime = Time.time;
        // Each pass toggles both cameras and waits flickerInterval. For example, finishTime 0.25
        // with interval 0.1 toggles at about 0, 0.1 and 0.2 seconds, then exits.
        while (Time.time - startTime <= finishTime)
        {
            normalCamera.enabled = !normalCamera.enabled;
            flickerCamera.enabled = !flickerCamera.enabled;

            yield return new WaitForSeconds(flickerInterval);
        }
        flickerCamera.enabled = false;
        normalCamera.enabled = true;
        Destroy(gameObject);
    }
}
