/*
 * Plays this object's animation once and, when the clip's length has passed, puts the current 3D
 * camera back to the local position and rotation it had on Awake and destroys itself. The camera's
 * original transform is captured before the animation starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBDCameraBattleCameraMove : MonoBehaviour
{
    public GameObject eventContainer;
    public float percentage;
    public float defaultPercentage;
    public Animation animation;
    private GameObject cameraObj = null;
    private Camera mCemara = null;
    private Camera mThisCemara = null;
    private Vector3 originPosition;
    private Quaternion originRotation;
    private Vector3 thisOriginPosition;
    private Quaternion thisOriginRotation;
    private float orgCameraFieldView;
    private float cameraFieldView;
    private Vector3 euOriginPosition;
    private Vector3 euThisOriginPosition;

    public float sensertive = 0.001f;

    void Awake()
    {
        // Takes the current 3D camera from CameraManager as both the object to restore and the
        // camera.
        if (cameraObj == null)
        {
            cameraObj = CameraManager.GetInstance().GetCurCamera3D().gameObject;
            mCemara = CameraManager.GetInstance().GetCurCamera3D();
        }
        // Saved before the animation plays, so the saved values are the pose from before any
        // animated change.
        originPosition = cameraObj.transform.localPosition;
        originRotation = cameraObj.transform.localRotation;
        thisOriginPosition = this.gameObject.transform.localPosition;        
        thisOriginRotation = this.gameObject.transform.localRotation;
        orgCameraFieldView = mCemara.fieldOfView;
        euThisOriginPosition = this.gameObject.transform.localEulerAngles;
        animation.Play();
        StartCoroutine(AnimationTimeUp());
    }

    IEnumerator AnimationTimeUp()
    {
        // Waits the full clip length in scaled time before restoring.
        yield return new WaitForSeconds(animation.clip.length);
        DestroyMe();
    }


    void Update()
    {
    }

    public void DestroyMe()
    {
        // Only local position and rotation are restored.
        cameraObj.transform.localPosition = originPosition;
        cameraObj.transform.localRotation = originRotation;
        Object.Destroy(gameObject);
    }
}
