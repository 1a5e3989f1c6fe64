/*
 * Confirm dialog shown for a guild skill. Create loads the panel, and Init stores the skill id and
 * callback and fills the texts from that skill's config. The confirm button saves the toggle state
 * through setIsTipSkill and calls the callback with true. The close and cancel buttons call it
 * with false without saving the toggle. Both paths end the panel.
 */
using SystemDelegate;
using UnityEngine;
namespace Base
{
public class GuildSkillConfirmController
{
	private const string GUI_PATH = "GuildSkillConfirmPanel";
	private LSharpBehavior mBehavior;
	private UIComponent mRoot;

	private UILabel mGuildSkillConfirmTitleLabel;
	private UILabel mGuildSkillConfirmIntroduceLabel;
	private UILabel mGuildSkillConfirmNeverLabel;
	private UILabel mGuildSkillConfirmBtnLabel;
	private GameObject mGuildSkillConfirmClose;
	private GameObject mCancleBtn;
    private GameObject mGuildSkillConfirmBtn;
    private GameObject mGuildSkillConfirmCrossToggle;

	/// <summary>
	/// Flipped by each click on the cross background. It starts false and reaches GuildManager only
	/// on confirm.
	/// </summary>
	private bool isTipSkillConfirm;
	/// <summary>
	/// Skill id used to look up the displayed name. It is 1 until Init sets it.
	/// </summary>
	private int skillNowItem = 1;

	private BoolDelegate funOk;

	public GuildSkillConfirmController(LSharpBehavior behavior)
	{
		mBehavior = behavior;
		mRoot = mBehavior.GetComponent<UIComponent>();

		mGuildSkillConfirmTitleLabel = mBehavior.GetLabel("guild_skill_confirm_title_label");
		mGuildSkillConfirmIntroduceLabel = mBehavior.GetLabel("guild_skill_confirm_introduce_label");
		mGuildSkillConfirmNeverLabel	 = mBehavior.GetLabel("guild_skill_confirm_never_label");
		mGuildSkillConfirmBtnLabel	 = mBehavior.GetLabel("guild_skill_confirm_btn_label");

		mGuildSkillConfirmCrossToggle = mBehavior.GetCtrl("guild_skill_confirm_cross_bg");
		UIEventListener.Get(mGuildSkillConfirmCrossToggle).onClick = OnGuildSkillCrossToggle;

		mGuildSkillConfirmClose = mBehavior.GetCtrl("guild_skill_confirm_close");
		UIEventListener.Get(mGuildSkillConfirmClose).onClick = OnGuildSkillClose;

		mCancleBtn = mBehavior.GetCtrl("cancle_btn");
		// Cancel shares the close handler, so both buttons report false.
		UIEventListener.Get(mCancleBtn).onClick = OnGuildSkillClose;

		mGuildSkillConfirmBtn = mBehavior.GetCtrl("guild_skill_confirm_btn");
		UIEventListener.Get(mGuildSkillConfirmBtn).onClick = OnGuildSkillConfirmBtn;
	}
	public static GuildSkillConfirmController Create(int skillNow,BoolDelegate fun = null)
	{
		GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
		GuildSkillConfirmController behavior = BaseBehavior.GetControllerObj<GuildSkillConfirmController>(go);
		behavior.Init(skillNow, fun);
		return behavior;
	}

	public void Init(int skill,BoolDelegate fun = null)
	{
		skillNowItem = skill;
		funOk = fun;
		RefreshAll();
	}

	private void RefreshAll()
	{
		// The config is used without a null check, so skillNowItem must name an existing config.
		GuildSkillFiveConfig confing = GuildManager.GetInstance().GetGuildSkillFiveConfigById(skillNowItem);
		mGuildSkillConfirmTitleLabel.text = LanguageManager.GetInstance().GetText("guild_skill_confirm_title_label");
		// The introduce text is a format string. Its {0} receives the localized skill name.
		mGuildSkillConfirmIntroduceLabel.text = string.Format(LanguageManager.GetInstance().GetText("guild_skill_confirm_introduce_label"),
			LanguageManager.GetInstance().GetText(confing.GetSocietySkillName()));
		mGuildSkillConfirmNeverLabel.text	 = LanguageManager.GetInstance().GetText("guild_skill_confirm_never_label");
		mGuildSkillConfirmBtnLabel.text	 = LanguageManager.GetInstance().GetText("guild_skill_confirm_btn_label");
	}

    void OnGuildSkillConfirmBtn(GameObject go)
	{
		GuildManager.GetInstance().setIsTipSkill(isTipSkillConfirm);
		// The callback is optional. Without one, the dialog only saves the toggle and closes.
		if (funOk != null)
		{
			funOk(true);
		}
		mRoot.End();
	}
    void OnGuildSkillCrossToggle(GameObject go)
	{
		// Flips the flag: false becomes true, and true becomes false.
		if(!isTipSkillConfirm)
		{
			isTipSkillConfirm = true;
		}else if(isTipSkillConfirm)
		{
			isTipSkillConfirm = false;
		}
	}
	void OnGuildSkillClose(GameObject go)
	{
		if (funOk != null)
		{
			funOk(false);
		}
		mRoot.End();
	}
}
}
