/*
 * Shows a popup with a title and a description. One Create overload picks localized keys by
 * introduction mode through Init. Two overloads write given strings straight into the labels,
 * either in the default prefab or in a prefab at a given path.
 */
using UnityEngine;

namespace Base
{
	/// <summary>
	/// 竞技场说明界面
	/// </summary>
	public class ArenaExplainController
	{
		private const string GUI_PATH = "ArenaExplainPanel";
		private BJLanguageTextPair mTitleName;
		private BJLanguageTextPair mDesc;
		private LSharpBehavior mBehavior;
		
		public ArenaExplainController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mTitleName = mBehavior.GetTextPair("arena_explain_name_label");
			mDesc = mBehavior.GetTextPair("arena_explain_desc_label");
		}
		
		public static ArenaExplainController Create(INTRODUCE_MOD isArenaOrEidolon)
		{
			GameObject box = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			ArenaExplainController controller = BaseBehavior.GetControllerObj<ArenaExplainController>(box);
			controller.Init(isArenaOrEidolon);
			return controller;
		}
		
		public static ArenaExplainController Create(string title, string desc)
		{
			GameObject box = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			ArenaExplainController controller = BaseBehavior.GetControllerObj<ArenaExplainController>(box);
			controller.RefreshAll(title, desc);
			return controller;
		}

		public static ArenaExplainController Create(string title, string desc,string path)
		{
			GameObject box = AssetBundleLoad.Instance.CreateGameObject(path);
			ArenaExplainController controller = BaseBehavior.GetControllerObj<ArenaExplainController>(box);
			controller.RefreshAll(title, desc);
			return controller;
		}
		
		public void RefreshAll(string title, string desc)
		{
			// Writes the label text directly instead of going through the text pair's key.
			this.mTitleName.label.text = title;
			this.mDesc.label.text = desc;
		}
		
		public void Init(INTRODUCE_MOD isAreOrEid)
		{
			// Arena keeps the prefab's own key, eidolon takes a key from ArenaLanguageString, rob
			// uses a fixed key, and any other mode just refreshes the prefab's keys.
			switch (isAreOrEid)
			{
			case INTRODUCE_MOD.ARENA_INTRODUCE:
				mDesc = mBehavior.GetTextPair("arena_explain_desc_label");
				break;
			case INTRODUCE_MOD.EIDOLON_INTRODUCE:
				mDesc = mBehavior.GetTextPair("arena_explain_desc_label");
				mDesc.key = ArenaLanguageString.GetInstance().eidolon_explain_desc_label;
				break;
			case INTRODUCE_MOD.ROB_INTRODUCE:
				mDesc = mBehavior.GetTextPair("arena_explain_desc_label");
				mDesc.key = "rob_explain_desc_label";
				break;
			default:
				break;
			}
			mTitleName.Refresh();
			mDesc.Refresh();
		}
	}
}
