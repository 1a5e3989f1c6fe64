/*
 * Wraps one row of the guild rights menu. Create clones the hidden template under a parent,
 * activates the clone, and sets its text pair key, which chooses the shown text and later tells
 * the menu which action was clicked.
 */
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildRightItemController
{
	private LSharpBehavior behavior_;

	private BJLanguageTextPair presidentRightLabel_;

	public GuildRightItemController(LSharpBehavior behaivor)
	{
		behavior_ = behaivor;

		presidentRightLabel_ = behavior_.GetTextPair("guild_rightitemright_label");
	}

	public static GuildRightItemController Create(GameObject parent, GameObject preBuildItem, string key)
	{
		GameObject clone = NGUITools.AddChild(parent, preBuildItem);
		clone.SetActive(true);

		GuildRightItemController research = BaseBehavior.GetControllerObj<GuildRightItemController>(clone);
		research.Reflesh(key);
		return research;
	}

	public GameObject gameObject
	{
		get { return behavior_.gameObject;}
	}

	public BJLanguageTextPair presidentRightLabel
	{
		get { return presidentRightLabel_; }
	}

	public void Reflesh(string key)
	{
		// The key is set before Refresh so that the label redraws for the new key.
		presidentRightLabel_.key = key;
		presidentRightLabel_.Refresh();
	}
}
}
