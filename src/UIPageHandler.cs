/*
 * Pages a scroll view one page of whole items forward or back by tweening the helper's MoveTo
 * offset with HOTween over `time` seconds. Each call first re-reads the helper, the item size and
 * the items per page, so layout changes between calls are picked up. The current page comes from
 * MoveTo divided by the page length, and moves before the first or past the last page are ignored.
 */
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(UIScrollViewMoveHelper))]
public class UIPageHandler : MonoBehaviour {

    public GameObject container;
    public float time = 0.5f;//切页动画时间

    private UIScrollViewMoveHelper moveHelper_;//切页动画助手

    private int pageItemCount_;
    private float itemSize_;

    void InitPageItemCount()
    {
        moveHelper_ = gameObject.GetComponent<UIScrollViewMoveHelper>();
        moveHelper_.Init();
        itemSize_ = NGUIUtility.GetItemSize(container);
        // The count is truncated: a 500-wide view with 120-wide items holds 4 items per page.
        pageItemCount_ = (int)(moveHelper_.GetScrollViewSize() / itemSize_);
    }

    /// <summary>
    /// 上一副
    /// </summary>
    public void OnPrePage()
    {
        InitPageItemCount();
        // Example: MoveTo 960, item size 120 and 4 per page give page 2, so the target is page 1.
        int startPage = (int)(moveHelper_.MoveTo / itemSize_ / pageItemCount_);
        int targetPage = startPage - 1;
        if (targetPage < 0)
            return;

        MoveToPage(targetPage);
    }

    /// <summary>
    /// 下一副
    /// </summary>
    public void OnNextPage()
    {
        InitPageItemCount();

        int startPage = (int)(moveHelper_.MoveTo / itemSize_ / pageItemCount_);
        float count = NGUIUtility.GetListRowCount(container);

        int targetPage = startPage + 1;
        // Rounded up less one: 9 rows with 4 per page give 3 pages, so the last index is 2.
        int totalPage = Mathf.CeilToInt(count / pageItemCount_) - 1;
        if (targetPage > totalPage)
            return;

        MoveToPage(targetPage);
    }

    /// <summary>
    /// 跳到指定页
    /// targetPage从0开始
    /// </summary>
    /// <param name="targetPage">Target page.</param>
    private void MoveToPage(int targetPage)
    {
        // Page 2 with 4 items of size 120 gives an offset of 2 * 4 * 120 = 960.
        float value = targetPage * pageItemCount_ * itemSize_;
        HOTween.To(moveHelper_, time, new TweenParms().Prop("MoveTo", value)).Play();
    }
}
