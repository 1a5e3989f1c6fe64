/*
 * Spins this object about the up axis each frame by rotateSpeed_ scaled by frame time;
 * SetRotateSpeed changes the rate.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour
{
    public float rotateSpeed_ = 10.0f;
    void Start()
    {
    }
    
    void Update()
    {
        transform.RotateAround(Vector3.up, Time.deltaTime * rotateSpeed_);
    }

    public void SetRotateSpeed(float val)
    {
        rotateSpeed_ = val;
    }
}
