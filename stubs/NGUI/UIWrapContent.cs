// Stand-in for NGUI (UIWrapContent): reuses its children as rows of an endless list, renaming and placing them by index.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	List<Transform> mChildren = new List<Transform>();

	public void SortAlphabetically()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public void WrapContent()
	{
		// This only runs the callback again for each child where it stands; NGUI's WrapContent
		// also moves children that scroll out of view to the far end of the list.
		for (int i = 0; i < mChildren.Count; ++i) UpdateItem(mChildren[i], i);
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
		if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
			onInitializeItem(item.gameObject, index, realIndex);
	}
}
