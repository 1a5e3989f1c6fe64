// Stand-in for NGUI (UICenterOnChild): springs its scroll view so a chosen child sits at the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || target == null) return;
		Transform panelTrans = panel.transform;
		Vector4 clip = panel.finalClipRegion;
		Vector3 panelCenter = panelTrans.TransformPoint(new Vector3(clip.x, clip.y, 0f));
		Vector3 cp = panelTrans.InverseTransformPoint(target.position);
		Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
		Vector3 localOffset = cp - cc;
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null)
		{
			if (sv.movement == UIScrollView.Movement.Horizontal) localOffset.y = 0f;
			else localOffset.x = 0f;
		}
		localOffset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}
}
