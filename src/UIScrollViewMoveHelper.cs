/*
 * Exposes a scroll view's offset along its movement axis as one float, MoveTo, which can be read,
 * set and tweened. Setting it moves the scroll view's transform and sets the panel's clipOffset to
 * the negated position, so that reading it back returns the same value. Init fills scrollView and
 * panel from this object when they are unset, and MoveTo calls it on each get and set.
 */
using UnityEngine;

public class UIScrollViewMoveHelper : MonoBehaviour {

    public UIScrollView scrollView;
    public UIPanel panel;
    private Vector3 initPos;

    public void Init()
    {
        if(scrollView == null)
        {
            scrollView = gameObject.GetComponent<UIScrollView>();
        }
        if(panel == null)
        {
            panel = gameObject.GetComponent<UIPanel>();
        }
    }

    public float MoveTo
    {
        get
        {
            Init();
            // Any movement other than Horizontal reads the y axis.
            if (scrollView.movement == UIScrollView.Movement.Horizontal)
                return -panel.clipOffset.x;
            else
                return -panel.clipOffset.y;
        }
        set
        {
            Init();
            scrollView.ResetPosition();
            float moveValue = value;
            Vector3 localPos = new Vector3();//移动到的位置+panel的位置
            if (scrollView.movement == UIScrollView.Movement.Horizontal)
            {
                localPos.x = moveValue;
                localPos.y = scrollView.transform.localPosition.y;
            }
            else if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                localPos.y = moveValue;
                localPos.x = scrollView.transform.localPosition.x;
            }
            localPos.z = scrollView.transform.localPosition.z;
            scrollView.transform.localPosition = localPos + initPos;

            Vector2 clipPos = panel.clipOffset;//移动到的位置
            // Example: setting 960 on a horizontal view puts x at 960 and clipOffset.x at -960,
            // which the getter reads back as 960.
            clipPos.x = -localPos.x;
            clipPos.y = -localPos.y;
            panel.clipOffset = clipPos;

            scrollView.UpdateScrollbars(false);

        }
    }

    /// <summary>
    /// Returns the clip region's width (z) for horizontal views and its height (w) for all others.
    /// </summary>
    public float GetScrollViewSize()
    {
        Vector4 finalClipRegion = panel.finalClipRegion;
        if (scrollView.movement == UIScrollView.Movement.Horizontal)
        {
            return finalClipRegion.z;
        }
        else
        {
            return finalClipRegion.w;
        }
    }
}
