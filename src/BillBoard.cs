/*
 * In every LateUpdate, copies a camera's rotation onto this object so it faces the view. When no
 * camera is set, it takes one from CameraManager, or else from UIManager.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour {

    public Camera targetCamera;
    void LateUpdate() {
        if (targetCamera == null)
        {
            if (CameraManager.GetInstance() != null)
            {
                targetCamera = CameraManager.GetInstance().camera3D;
            }
            else if (UIManager.GetInstance() != null)
            {
                targetCamera = UIManager.GetInstance().camera3D;
            }
        }

        transform.rotation = targetCamera.transform.rotation;
    }



}
