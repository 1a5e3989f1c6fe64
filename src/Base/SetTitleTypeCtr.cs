/*
 * Runs the title-type panel where the player picks which title to show: none, marriage or guild.
 * The constructor caches widgets and binds the three options to one click handler, then Init greys
 * out the options the player can't use, fills their labels and marks the current choice. A choice
 * sends REQ_TITLE_TYPE with the type kept in mRequestedType, and only the success reply commits it
 * to mTitleType and PlayerInfo. OnFail redraws the check marks from mTitleType, so a failed
 * request leaves the old mark; the same redraw also serves Init and OnSuccess.
 */
using System;
using UnityEngine;

namespace Base
{
	public class SetTitleTypeCtr
	{
		private const string PATH = "SelectTitleTypePanel";
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		//title
		private GameObject mCloseBtn;
		private UILabel mUpTitleLab;
		//setTitle
		private GameObject mSelectTitleMarriage;
		private GameObject mSelectTitleMarriageOK;
		private UILabel mSelectTitleMarriageLab;
		
		private GameObject mSelectTitleGuild;
		private GameObject mSelectTitleGuildOK;
		private UILabel mSelectTitleGuildLab;

		private GameObject mSelectTitleNull;
		private GameObject mSelectTitleNullOK;
		private UILabel mSelectTitleNullLab;

		private bool isMarriage = false;

		/// <summary>
		/// The type confirmed by the server; mRequestedType holds the requested type until the reply
		/// arrives.
		/// </summary>
		private int mTitleType;//已选择
		private int mRequestedType;
		public SetTitleTypeCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mCloseBtn = mBehavior.GetCtrl("CloseBtn");
			mUpTitleLab = mBehavior.GetLabel("info_title_label");
			mSelectTitleGuild = mBehavior.GetCtrl("titleTypeGuild");
			mSelectTitleGuildLab = mBehavior.GetLabel("titleTypeGuildLab");
			mSelectTitleGuildOK = mBehavior.GetCtrl("titleTypeGuildOK");
			mSelectTitleMarriage = mBehavior.GetCtrl("titleTypeMarriage");
			mSelectTitleMarriageLab = mBehavior.GetLabel("titleTypeMarriageLab");
			mSelectTitleMarriageOK = mBehavior.GetCtrl("titleTypeMarriageOK");
			mSelectTitleNull = mBehavior.GetCtrl("titleTypeNull");
			mSelectTitleNullOK = mBehavior.GetCtrl("titleTypeNullOK");
			mSelectTitleNullLab = mBehavior.GetLabel("titleTypeNullLab");
			mSelectTitleNullLab.text = LanguageManager.GetInstance().GetText("none_desc");
			UIEventListener.Get(mSelectTitleNull).onClick = OnClickOne;
			UIEventListener.Get(mSelectTitleGuild).onClick = OnClickOne;
			UIEventListener.Get(mSelectTitleMarriage).onClick = OnClickOne;
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
			Init();
		}

		/// <summary>
		/// Instantiates the panel prefab named by PATH through AssetBundleLoad.
		/// </summary>
		public static void Create()
		{
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PATH);
		}

		void OnClose(GameObject go)
		{
			mRoot.End();
		}

		/// <summary>
		/// One handler for all three options, told apart by which object was clicked. No request
		/// goes out when the option is already the confirmed type, and the marriage or guild option
		/// shows a tip instead when the player is not married or not in a guild.
		/// </summary>
		private void OnClickOne(GameObject go)
		{
			if(go.Equals(mSelectTitleNull))
			{
				if(mTitleType!=(int)TITLE_TYPE.TYPE_NULL)
				{
					SetTitleType((int)TITLE_TYPE.TYPE_NULL);
				}
			}else if(go.Equals(mSelectTitleMarriage))
			{
				if(isMarriage)
				{
					if(mTitleType!=(int)TITLE_TYPE.TYPE_MARRIAGE)
					{
						SetTitleType((int)TITLE_TYPE.TYPE_MARRIAGE);
					}
				}else{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("no_marriaged_tip"),true);
				}
			}else if(go.Equals(mSelectTitleGuild))
			{
				if(GuildManager.GetInstance().GetIsInGuild())
				{
					if(mTitleType!=(int)TITLE_TYPE.TYPE_GUILD)
					{
					    SetTitleType((int)TITLE_TYPE.TYPE_GUILD);
					}
				}else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_not_social"),true);
				}
			}
		}

		private void Init()
		{
			mUpTitleLab.text = LanguageManager.GetInstance().GetText("head_set_title_type_lab");
			// Read once here, and later clicks use this cached value, while guild membership is
			// read from GuildManager on each click.
			isMarriage = MarriageManager.GetInstance().isMarried;
			if(!isMarriage)
			{
				// Unusable options are tinted gray (103/255 on each color channel, full alpha) on
				// both the sprite and the label.
				mSelectTitleMarriage.GetComponent<UISprite>().color = new Color(103f/255,103f/255,103f/255,255f/255);
				mSelectTitleMarriageLab.color = new Color(103f/255,103f/255,103f/255,255f/255);
				mSelectTitleMarriageLab.text = LanguageManager.GetInstance().GetText("show_marriage_type");
			}else{
				mSelectTitleMarriage.GetComponent<UISprite>().color = Color.white;
				mSelectTitleMarriageLab.color = Color.white;
				mSelectTitleMarriageLab.text = LanguageManager.GetInstance().GetText("show_marriage_type");
				// Character id 1 selects the coupleName_1 format and any other id selects
				// coupleName_2; both put the couple's name into the label in parentheses.
				if(HeroManager.GetInstance().GetHeroInfo().GetCharactorId() == 1)
				{
					mSelectTitleMarriageLab.text += "("+string.Format(LanguageManager.GetInstance().GetText("coupleName_1"),PlayerInfo.GetInstance().CoupleName_)+")";
				}else{
					mSelectTitleMarriageLab.text += "("+string.Format(LanguageManager.GetInstance().GetText("coupleName_2"),PlayerInfo.GetInstance().CoupleName_)+")";
				}
			}
			if(GuildManager.GetInstance().GetIsInGuild())
			{
				mSelectTitleGuild.GetComponent<UISprite>().color = Color.white;
				mSelectTitleGuildLab.color = Color.white;
				mSelectTitleGuildLab.text = LanguageManager.GetInstance().GetText("show_guild_type");

				// Builds "(" + guild name + the localized text for "guildDuty_" plus the duty
				// value + ")".
				mSelectTitleGuildLab.text += "("+SessionManager.GetInstance().GuildName;
				mSelectTitleGuildLab.text += LanguageManager.GetInstance().GetText("guildDuty_"+SessionManager.GetInstance().GuildDuty)+")";
			}else
			{
				mSelectTitleGuild.GetComponent<UISprite>().color = new Color(103f/255,103f/255,103f/255,255f/255);
				mSelectTitleGuildLab.color = new Color(103f/255,103f/255,103f/255,255f/255);
				mSelectTitleGuildLab.text = LanguageManager.GetInstance().GetText("show_guild_type");
			}

			mTitleType = PlayerInfo.GetInstance().TitleType_;
			// A stored marriage title is not valid when the player is not married, so the local
			// type becomes 0 and a guild request is sent, whose success would commit guild.
			if(!isMarriage&&mTitleType == (int)TITLE_TYPE.TYPE_MARRIAGE)
			{
				mTitleType = 0;
				SetTitleType((int)TITLE_TYPE.TYPE_GUILD);
			}
			// A stored guild title without a guild is shown as none locally; no request is sent
			// for this case.
			if(!GuildManager.GetInstance().GetIsInGuild()&&mTitleType == (int)TITLE_TYPE.TYPE_GUILD)
			{
				mTitleType = (int)TITLE_TYPE.TYPE_NULL;
			}
			// Called with null only to draw the check marks.
			OnFail(null);
		}

		private void SetTitleType(int t)
		{
			mRequestedType = t;
			SocketNetCommand command = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_TITLE_TYPE,
			                                                OnSuccess,
			                                                OnFail);
			command.AddField("type",t);
			SocketManager.GetInstance().Send(command);

		}

		private void OnFail(JsonValue json)
		{
			mSelectTitleGuildOK.SetActive(mTitleType==(int)TITLE_TYPE.TYPE_GUILD);
			mSelectTitleMarriageOK.SetActive(mTitleType==(int)TITLE_TYPE.TYPE_MARRIAGE);
			mSelectTitleNullOK.SetActive(mTitleType==(int)TITLE_TYPE.TYPE_NULL);
		}

		private void OnSuccess(JsonValue json)
		{
			// The pending type becomes the confirmed one only here, so a failed request never
			// changes what is shown.
			mTitleType = mRequestedType;
			PlayerInfo.GetInstance().TitleType_ = mTitleType;
			OnFail(null);
		}
	}
}
