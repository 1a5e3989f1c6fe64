/*
 * Shows a list of realCount items made from preBuildObj. A UIGrid holds all items when they fit
 * within buildCount; otherwise a UIWrapContent recycles buildCount items. Init stores the per-item
 * callback and the count, then calls RepositionNow, which clears the container, builds the items
 * for one mode and enables only that container. In wrap mode OnInitItem turns the wrap content's
 * realIndex into a list index for the callback; vertical lists count downward, so item n has
 * realIndex -n. Reposition and SetRealCount change the count later and rebuild only when the mode
 * must change.
 */
using UnityEngine;

public class UIEndlessList : MonoBehaviour
{
    //init info
    public int itemSize = 0;
    /// <summary>
    /// Number of reusable items in wrap mode; a list of at most this many items uses the grid.
    /// </summary>
    public int buildCount = 0;
    public UIScrollView scrollView;
    public GameObject containerObj; // the container of Grid and Wrap
    public UIWrapContent moreContainer;
    public UIGrid fewContainer;
    public GameObject preBuildObj;

    //param record
    SystemDelegate.InitItemDelegate onInitItemImpl_;
    int realCount_ = 0;

    //temp var
    public bool isGrid_ = false;
    /// <summary>
    /// Set from the scroll view in InitContainer; it picks the index sign used for wrap mode.
    /// </summary>
    bool isHorizontal_ = false;


    public void Init(SystemDelegate.InitItemDelegate onInitItem, int realCount, GameObject preBuildObj)
    {
        this.preBuildObj = preBuildObj;
        Init(onInitItem, realCount);
    }

    public void Init(SystemDelegate.InitItemDelegate onInitItem, int realCount)
    {
        onInitItemImpl_ = onInitItem;
        this.realCount_ = realCount;
        // The template stays hidden; CreateItem activates each copy.
        this.preBuildObj.SetActive(false);

        RepositionNow();
    }

    public void Reposition(int realCount)
    {
        this.realCount_ = realCount;
        // Example with buildCount 10: going from 5 to 20 or from 30 to 8 rebuilds, while going
        // from 20 to 30 only updates the wrap index range.
        if (realCount_ > buildCount && isGrid_)
        {
            RepositionNow();
        }
        else if (realCount_ <= buildCount)
        {
            RepositionNow();
        }
        else
        {
            if (isHorizontal_)
            {
                moreContainer.minIndex = 0;
                moreContainer.maxIndex = realCount_ - 1;
            }
            else
            {
                // Vertical wrap indices run from -(n-1) to 0, so n = 5 gives -4 to 0.
                moreContainer.minIndex = -(realCount_ - 1);
                moreContainer.maxIndex = 0;
            }
            moreContainer.SortAlphabetically();
            scrollView.ResetPosition();
        }
    }

    private void RepositionNow()
    {
        // Existing children are purged first, so both modes start from an empty container.
        InitContainer();

        if (realCount_ > buildCount)
        {
            CreateWrapItems();

            if (isHorizontal_)
            {
                moreContainer.minIndex = 0;
                moreContainer.maxIndex = realCount_ - 1;
            }
            else
            {
                moreContainer.minIndex = -(realCount_ - 1);
                moreContainer.maxIndex = 0;
            }
            fewContainer.enabled = false;
            moreContainer.enabled = true;
            moreContainer.onInitializeItem = OnInitItem;
            moreContainer.SortAlphabetically();
            // The clip callback calls WrapContent as the panel scrolls, which recycles the wrap
            // items.
            scrollView.GetComponent<UIPanel>().onClipMove = WrapContent;
            scrollView.ResetPosition();
            isGrid_ = false;
        }
        else
        {
            // Grid mode creates one item per entry and calls the callback once with each 0-based
            // index.
            for (int i = 0; i < realCount_; i++)
            {
                var item = CreateItem();

                if (onInitItemImpl_ != null)
                {
                    onInitItemImpl_(item, i);
                }
            }
            fewContainer.enabled = true;
            moreContainer.enabled = false;
            // Clears the clip callback so an earlier wrap-mode handler stops firing.
            scrollView.GetComponent<UIPanel>().onClipMove = null;
            scrollView.restrictWithinPanel = true;
            isGrid_ = true;
            fewContainer.Reposition();
        }
        scrollView.ResetPosition();
    }

    public void SrcollWithIndex(int index)
    {
        scrollView.ResetPosition();
        Vector3 target = scrollView.transform.localPosition;
        if(scrollView.movement == UIScrollView.Movement.Horizontal)
        {
            // Example: itemSize 100 and index 3 move the target x by -300 for a horizontal list,
            // or y by +300 for a vertical one.
            target.x = -itemSize * index + target.x;
        }
        else
        {
            target.y = itemSize * index + target.y;
        }
        // SpringPanel moves the scroll view toward the target over several frames.
        var spring = BJUtility.AddComponentIfNull<SpringPanel>(scrollView.gameObject);
        spring.target = target;
        spring.enabled = true;
    }

    private void InitContainer()
    {
        isHorizontal_ = scrollView.movement == UIScrollView.Movement.Horizontal;
        if (moreContainer == null)
        {
            // Falls back to components on containerObj when the fields are not set in the
            // Inspector.
            moreContainer = containerObj.GetComponent<UIWrapContent>();
        }
        if (fewContainer == null)
        {
            fewContainer = containerObj.GetComponent<UIGrid>();
        }


        moreContainer.itemSize = itemSize;
        if(isHorizontal_)
        {
            fewContainer.cellWidth = itemSize;
        }
        else
        {
            fewContainer.cellHeight = itemSize;
        }
 
        BJUtility.PurgeChildren(moreContainer.gameObject, true, true);
    }

    private void CreateWrapItems()
    {
        for (int i = 0; i < buildCount; ++i)
        {
            var item = CreateItem();
            // Items are named by creation index before SortAlphabetically orders them.
            item.name = i.ToString();
        }
        moreContainer.SortAlphabetically();
    }

    private GameObject CreateItem()
    {
        // Copies go under moreContainer's object in both modes.
        var prefab = NGUITools.AddChild(moreContainer.gameObject, preBuildObj);

        prefab.SetActive(true);
        return prefab;
    }

    private void OnInitItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (onInitItemImpl_ != null)
        {
            if (isHorizontal_)
            {
                onInitItemImpl_(go, realIndex);
            }
            else
            {
                // Vertical realIndex is 0 or below, so negating it gives the list index; realIndex
                // -3 becomes item 3.
                onInitItemImpl_(go, -realIndex);
            }
        }
    }

    public void WrapContent(UIPanel panel = null)
    {
        moreContainer.WrapContent();
    }

    public int GetItemIndex(Transform item)
    {
        // Example: y = -300 with itemSize 100 rounds to -3, and the absolute value gives index 3.
        int pos = scrollView.movement == UIScrollView.Movement.Vertical ?
            Mathf.RoundToInt(item.localPosition.y / itemSize) :
            Mathf.RoundToInt(item.localPosition.x / itemSize);
        return Mathf.Abs(pos);
    }

    public int GetItemIndex(Vector3 localPosition)
    {
        // Same rule as the Transform overload, applied to a raw local position.
        int pos = scrollView.movement == UIScrollView.Movement.Vertical ?
            Mathf.RoundToInt(localPosition.y / itemSize) :
            Mathf.RoundToInt(localPosition.x / itemSize);
        return Mathf.Abs(pos);
    }

    public void UpdateItem()
    {
        // Calls the callback again for every child at its position-based index, for example after
        // the data changes.
        foreach (Transform item in moreContainer.transform)
        {
            int index = GetItemIndex(item);
            if (onInitItemImpl_ != null)
            {
                onInitItemImpl_(item.gameObject, index);
            }
        }
    }

    public void SetRealCount(int realCount)
    {
        // Only the wrap index range is updated and nothing is rebuilt, so crossing buildCount
        // needs Reposition instead.
        this.realCount_ = realCount;

        if (isHorizontal_)
        {
            moreContainer.minIndex = 0;
            moreContainer.maxIndex = realCount_ - 1;
        }
        else
        {
            moreContainer.minIndex = -(realCount_ - 1);
            moreContainer.maxIndex = 0;
        }
    }
}
