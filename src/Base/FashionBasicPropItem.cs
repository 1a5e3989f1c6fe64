/*
 * Binds one fashion property row to four labels and fills them from a FashionProp. Create clones a
 * template under a parent, activates it and fetches its controller. Refresh writes the name,
 * current value, level-up gain and max value, while RefreshOnlyVal writes only the name and value
 * and leaves the other two labels as they were.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Base{
public class FashionBasicPropItem
{
	/// <summary>
	/// Starts as an empty prop and is replaced on each Refresh or RefreshOnlyVal call before the
	/// view methods read it.
	/// </summary>
	private FashionProp mProp = new FashionProp();
	private UILabel mName;
	private UILabel mVal;
	private UILabel mUpVal;
	private UILabel mMaxVal;

	private LSharpBehavior mBehavior;
	public FashionBasicPropItem(LSharpBehavior behavior)
	{
		mBehavior = behavior;
		InitModel();
	}

	private void InitModel ()
	{
		mName = mBehavior.GetLabel("fashion_basic_prop_name");
		mVal = mBehavior.GetLabel("fashion_basic_prop_val");
		mUpVal = mBehavior.GetLabel("fashion_basic_prop_upval");
		mMaxVal = mBehavior.GetLabel("fashion_basic_prop_maxval");
	}

	public static FashionBasicPropItem Create(GameObject obj, GameObject parent)
	{
		GameObject go = NGUITools.AddChild(parent, obj);
		go.SetActive(true);
		FashionBasicPropItem behavior = BaseBehavior.GetControllerObj<FashionBasicPropItem>(go);
		return behavior;
	}

	public void Refresh(FashionProp prop)
	{
		mProp = prop;
		RefreshView();
	}
	/// <summary>
	/// 刷新显示
	/// </summary>
	private void RefreshView()
	{
		mName.text = LanguageManager.GetInstance().GetText("battle_prop_" + mProp.GetPropKey());
		mVal.text = "+" + BattleExtraProp.JudgeRate(mProp.GetPropVal(),mProp.GetPropKey(),1000);
		// A level-up difference of zero hides the gain label instead of showing a zero.
		if(mProp.GetLvUpDiffVal() == 0)
		{
			mUpVal.gameObject.SetActive(false);
		}
		else
		{
			mUpVal.gameObject.SetActive(true);
			mUpVal.text = BattleExtraProp.JudgeRate(mProp.GetLvUpDiffVal().ToString(),mProp.GetPropKey(),1000);
		}
		// The localized "fashion_basic_prop_max" template receives the converted max value as its
		// only format argument.
		mMaxVal.text = string.Format(LanguageManager.GetInstance().GetText("fashion_basic_prop_max"),BattleExtraProp.JudgeRate(mProp.GetPropMaxVal(),mProp.GetPropKey(),1000));
	}

	public void RefreshOnlyVal(FashionProp prop)
	{
		mProp = prop;
		RefreshViewOnlyVal();
	}
	/// <summary>
	/// 刷新显示
	/// </summary>
	private void RefreshViewOnlyVal()
	{
		mName.text = LanguageManager.GetInstance().GetText("battle_prop_" + mProp.GetPropKey());
		mVal.text = "+" + BattleExtraProp.JudgeRate(mProp.GetPropVal(),mProp.GetPropKey(),1000);
	}
}
}
