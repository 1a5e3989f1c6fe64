/*
 * Scrolls a list so a given item comes into view by setting or tweening the MoveTo value of the
 * required UIScrollViewMoveHelper. Each call measures items per page again, and also item size and
 * row count from the container unless isUseItemSize keeps the set itemSize and listCount_.
 */
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(UIScrollViewMoveHelper))]
public class UIMoveToItemAction : MonoBehaviour {

	public float time = 0.5f;
	
	public GameObject container;

	public bool isUseItemSize;

	public float itemSize;

	public float pageItemCount_;
	
	public int listCount_;

	private float initOffest;

	private UIScrollViewMoveHelper moveHelper_;

	void Init()
	{
		if(isUseItemSize){
			InitPageItemCount();
			return;
		}

		if(container==null)
		{
			container=transform.GetChild(0).gameObject;
		}
		
		itemSize = NGUIUtility.GetItemSize(container);
		
		listCount_ = NGUIUtility.GetListRowCount(container);

		BJDebug.Log("list Count is "+listCount_);
		
		InitPageItemCount();


	}

	void InitPageItemCount()
	{

		moveHelper_= gameObject.GetComponent<UIScrollViewMoveHelper>();
		
		moveHelper_.Init();

		pageItemCount_ = moveHelper_.GetScrollViewSize() / itemSize;

	}

	public void SetInitOffest(float val)
	{
		initOffest=val;
	}

	public void MoveToIndex(int itemIndex,bool isNoAnim=false, int dir = 1)
	{
		Init();

		float offst=0;

		//如果在最上面就不动了.
		if (itemIndex < pageItemCount_ / 2)
		{
			// Items in the first half page leave the list where it is, e.g. index 2 with 5 items
			// per page.
			offst=0;
			return ;
		}

		//如果在最下面也不动了	
		if( itemIndex > listCount_ - pageItemCount_ + 1 )			
		{
			// Clamped so the list does not scroll past its end, e.g. 20 items with 5 per page
			// gives index 16.
			itemIndex = Mathf.Max((int)(listCount_ - pageItemCount_)+1, 1);
		}

		UIScrollView scrollView=moveHelper_.scrollView;
		
		// With itemSize 100 and index 16 this gives 1500, plus initOffest; dir flips the sign.
		offst=itemSize*(itemIndex-1)*dir;
		
		offst+=initOffest;

		if(isNoAnim)
		{
			moveHelper_.MoveTo=offst;
		}else
		{
		    HOTween.To(moveHelper_,time,new TweenParms().Prop("MoveTo",offst)).Play();
		}

	}

}
