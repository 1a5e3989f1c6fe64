/*
 * Jitters a camera's local position and rotation around its starting pose with an intensity that
 * shrinks each frame. When the intensity reaches zero, it restores that pose and destroys the
 * GameObject the component sits on. Create attaches and configures the component; Execute starts
 * the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public GameObject camera3D = null;
    public Vector3 originPosition;
    public Quaternion originRotation;
    public float shakeIntensity;
    public float shakeDecay = 0.002f;
    public float coefShakeIntensity = 0.3f;

    public static CameraShake Create(GameObject mountObj, GameObject camera3D, float shakeDecay, float coefShakeIntensity)
    {
        CameraShake instance = mountObj.AddComponent<CameraShake>();
        instance.Init(camera3D, shakeDecay, coefShakeIntensity);
        return instance;
    }

    private void Init(GameObject camera3D, float shakeDecay, float coefShakeIntensity)
    {
        this.camera3D = camera3D;
        this.shakeDecay = shakeDecay;
        this.coefShakeIntensity = coefShakeIntensity;
    }

    public void Execute()
    {
        StartCoroutine(ExecuteImpl());
    }

    public IEnumerator ExecuteImpl()
    {
        originPosition = camera3D.transform.localPosition;
        Vector3 localPos = camera3D.transform.localPosition;
        Quaternion localRot = camera3D.transform.localRotation;
        originRotation = camera3D.transform.localRotation;
        shakeIntensity = coefShakeIntensity;

        float frameTime = Time.realtimeSinceStartup;

        // Waits one frame before shaking starts.
        yield return 1;
        while (shakeIntensity > 0)
        {
            // While timeScale is 0, nothing moves and frameTime is not reset, so the first frame
            // after the pause counts the paused time toward decay.
            if (Time.timeScale == 0)
            {
                yield return 0;
                continue;
            }

            if (camera3D == null)
            {
                Destroy(gameObject);
                yield break;
            }
            // Divides by 1000: coefShakeIntensity 0.3 gives an offset radius of 0.0003 units at
            // first.
            float realShake = 1.0f * shakeIntensity / 1000;

            camera3D.transform.localPosition = originPosition + Random.insideUnitSphere * realShake;
            camera3D.transform.localRotation = new Quaternion(originRotation.x + Random.Range(-realShake, realShake) * 0.2f,
                originRotation.y + Random.Range(-realShake, realShake) * 0.2f,
                originRotation.z + Random.Range(-realShake, realShake) * 0.2f,
                originRotation.w + Random.Range(-realShake, realShake) * 0.2f);

            float intervalTime = Time.realtimeSinceStartup - frameTime;
            // Decay is scaled by real frame time against a 1/60 s frame. With shakeDecay 0.002 and
            // a start of 0.3, the shake takes about 150 frames' worth of time, roughly 2.5
            // seconds.
            shakeIntensity -= shakeDecay * (intervalTime / 0.016666668f);
            frameTime = Time.realtimeSinceStartup;
            yield return 0;
        }
        if (camera3D)
        {
            camera3D.transform.localPosition = localPos;
            camera3D.transform.localRotation = localRot;
        }
        Destroy(gameObject);
    }
}
