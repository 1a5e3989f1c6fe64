/*
 * Gives a map item parallax: while the manager reports the camera moving, its x offset from its
 * start position is the camera x times moveRate.
 */
using UnityEngine;

public class InterludeMapItemController : MonoBehaviour {

    public float moveRate;

    public Vector3 originPos;

	// Use this for initialization
	void Start () {
        originPos = transform.localPosition;
	}
	
	void FixedUpdate () {
        if (InterludeManager.Instance != null && InterludeManager.Instance.isCameraMoving) 
        {
            transform.localPosition = originPos + new Vector3(InterludeManager.Instance.cameraTrans.localPosition.x * moveRate, 0, 0);
        }
	}
}
