/*
 * Sets up two TweenPosition components that slide two objects apart along x in opposite
 * directions. Each moves by a quarter of the two sprites' combined width. Awake reads the widths
 * once and builds the ranges. RefreshTarget can rebuild them from the objects' current y, and
 * PlayTween starts both.
 */
using UnityEngine;

public class TweenAnimationController : MonoBehaviour {

    //测试 要偏移的元素
    public GameObject targetObj_;

    public GameObject anOtherObj_;

    public UISprite targetSprite_;

    public UISprite anOtherSprite_;

    private float targetWide_;

    private float anOtherWide_;

    private TweenPosition targetTween_;

    private TweenPosition anOtherTween_;

    void Awake()
    {
        // Widths are read only here, so later sprite resizes are not reflected by RefreshTarget.
        targetWide_ = targetSprite_.width;
        anOtherWide_ = anOtherSprite_.width;

        targetTween_ = targetObj_.GetComponent<TweenPosition>();
        anOtherTween_ = anOtherObj_.GetComponent<TweenPosition>();
        RefreshTarget();
    }

    public void RefreshTarget()
    {
        // X starts at 0 and y keeps the current local y, matching the tween's local space.
        targetTween_.from = new Vector3(0f, targetObj_.transform.localPosition.y, 0f);
        // Example: widths 200 and 120 give 320 / 4 = 80, so this object ends at x 80 and the other
        // at x -80.
        targetTween_.to = new Vector3((targetWide_ + anOtherWide_) / 4f, targetObj_.transform.localPosition.y, 0f);

        anOtherTween_.from = new Vector3(0f, anOtherObj_.transform.localPosition.y, 0f);
        anOtherTween_.to = new Vector3(-(targetWide_ + anOtherWide_) / 4f, anOtherObj_.transform.localPosition.y, 0f);
      
    }

    public void PlayTween()
    {
        targetTween_.PlayForward();
        anOtherTween_.PlayForward();
    }
}
