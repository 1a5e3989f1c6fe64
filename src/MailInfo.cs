/*
 * Builds a mail record from a server JSON object and writes it back under the same keys, plus a
 * rewardInfo array. The numeric type picks the category: 1–1000 is personal, 1001–3000 is system
 * mail and 3001–5000 is pushed news. Only 1001–2000 loads reward attachments, through RewardInfo.
 * ToJson writes each attachment as a type/num pair. isRead and isRecv are the only fields that
 * callers can change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailInfo
{
	public MailInfo.MailType mailType
	{
		get
		{
			return this.mailType_;
		}
	}

	public MailInfo.MailStatus mailStatus
	{
		get
		{
			return this.mailStatus_;
		}
	}

	/// <summary>
	/// True only when attachments were loaded and the list is non-empty, so any mail outside
	/// 1001–2000 reports false.
	/// </summary>
	public bool hasAttachment
	{
		get
		{
			return this.attachMent_ != null && this.attachMent_.Count > 0;
		}
	}

	public string mailId
	{
		get
		{
			return this.mailId_;
		}
	}

	public int fromUid
	{
		get
		{
			return this.fromUid_;
		}
	}

	public long createTime
	{
		get
		{
			return this.createTime_;
		}
	}

	public string title
	{
		get
		{
			return this.title_;
		}
	}

	public string contentDes
	{
		get
		{
			return this.contentDes_;
		}
	}

	public string fromName
	{
		get
		{
			return this.fromName_;
		}
	}

	public DateTime mailTime
	{
		get
		{
			return this.mailTime_;
		}
	}

	/// <summary>
	/// Leaves every default in place: SystemMail type, NOREAD status, null strings and zero times.
	/// </summary>
	public MailInfo()
	{
		this.InitMailInfo(null);
	}

	public MailInfo(JsonValue json)
	{
		this.InitMailInfo(json);
	}

	private void InitMailInfo(JsonValue json)
	{
		// A null json keeps all defaults, the same as the empty constructor.
		if (json == null)
		{
			return;
		}
		this.mailId_ = json.Get("msgId").GetString();
		this.type_ = json.Get("type").GetInt();
		this.fromUid_ = json.Get("fromGpId").GetInt();
		this.fromName_ = json.Get("fromName").GetString();
		this.title_ = json.Get("title").GetString();
		// The content arrives JavaScript-escaped and is stored unescaped, so ToJson writes the
		// unescaped text back.
		this.contentDes_ = JsonUtility.UnEscapeJavascriptString(json.Get("content").GetString());
		this.createTime_ = json.Get("createTime").GetLong();
		this.vaildEndTime_ = json.Get("vaildEndTime").GetLong();
		// Only 1 reads as true; any other integer means false.
		this.isRead = (json.Get("isRead").GetInt() == 1);
		this.isRecv = (json.Get("isRecv").GetInt() == 1);
		this.mailTime_ = BJUtility.ToDataTime(this.createTime_);
		// The ranges do not overlap, so the order of the checks does not matter. For example, 1500
		// gives SystemMail with attachments, 2500 gives SystemMail without, and 4001 gives
		// SystemPushNews. A type of 0 or 6000 matches nothing and keeps the default SystemMail.
		if (this.type_ >= 1 && this.type_ <= 1000)
		{
			this.mailType_ = MailInfo.MailType.PersonalMail;
		}
		else if (this.type_ >= 3001 && this.type_ <= 5000)
		{
			this.mailType_ = MailInfo.MailType.SystemPushNews;
		}
		else if (this.type_ >= 1001 && this.type_ <= 2000)
		{
			this.mailType_ = MailInfo.MailType.SystemMail;
			RewardInfo rewardInfo = new RewardInfo(json);
			this.attachMent_ = rewardInfo.GetItems();
		}
		else if (this.type_ >= 2001 && this.type_ <= 3000)
		{
			this.mailType_ = MailInfo.MailType.SystemMail;
		}
	}

	public JsonValue ToJson()
	{
		return new JsonValue
		{
			{
				"msgId",
				this.mailId
			},
			{
				"type",
				this.type_
			},
			{
				"fromGpId",
				this.fromUid_
			},
			{
				"fromName",
				this.fromName_
			},
			{
				"title",
				this.title_
			},
			{
				"content",
				this.contentDes_
			},
			{
				"createTime",
				this.createTime_
			},
			{
				"vaildEndTime",
				this.vaildEndTime_
			},
			{
				"isRead",
				this.isRead ? 1 : 0
			},
			{
				"isRecv",
				this.isRecv ? 1 : 0
			},
			{
				"rewardInfo",
				this.AttachObjectToJson()
			}
		};
	}

	public List<KnapsackItem> GetAttachMent()
	{
		return this.attachMent_;
	}

	/// <summary>
	/// Returns an empty array instead of null when there are no attachments, so rewardInfo is
	/// always present; num is taken from GetOffset.
	/// </summary>
	private JsonValue AttachObjectToJson()
	{
		JsonValue jsonValue = JsonValue.Array();
		if (this.attachMent_ == null)
		{
			return jsonValue;
		}
		using (List<KnapsackItem>.Enumerator enumerator = this.attachMent_.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KnapsackItem current = enumerator.Current;
				jsonValue.Add(new JsonValue
				{
					{
						"type",
						current.GetItemType()
					},
					{
						"num",
						current.GetOffset()
					}
				});
			}
		}
		return jsonValue;
	}

	/// <summary>
	/// Nothing in this class assigns mailStatus_, so it stays NOREAD; read state lives in isRead.
	/// </summary>
	private MailInfo.MailType mailType_ = MailInfo.MailType.SystemMail;

	private MailInfo.MailStatus mailStatus_ = MailInfo.MailStatus.NOREAD;

	private string mailId_;

	private int type_;

	private int fromUid_;

	private string fromName_;

	private string title_;

	private string contentDes_;

	private long createTime_;

	private long vaildEndTime_;

	private DateTime mailTime_;

	private List<KnapsackItem> attachMent_;

	public bool isRead;

	public bool isRecv;

	public enum MailStatus
	{
		NOREAD = 1,

		/// <summary>
		/// Numbered 2, following NOREAD = 1.
		/// </summary>
		READED
	}

	public enum MailType
	{
		/// <summary>
		/// SystemMail through SystemBackstageMail are 1–4. These are category codes, not the raw
		/// server type numbers that InitMailInfo maps onto them.
		/// </summary>
		SystemMail = 1,

		PersonalMail,

		SystemPushNews,

		SystemBackstageMail,

		SystemPushFriendRequest = 3005,

		SystemPushGuildChange = 3010,

		SystemPushMainTaskValChange = 3017,

		SystemPushHonorHeroChange = 3020,

		SystemPushMarriageCouple = 3021,

		SystemPushMarriageReplyCouple = 3022,

		SystemMarriageDivorce = 3023,

		SystemMarriageRedPacketsChange = 3024,

		/// <summary>
		/// Unnumbered members continue from 3024, so this one is 3025 and SystemPushInvitationClose
		/// is 3035.
		/// </summary>
		SystemBackstageRechargeMail,

		SystemPushMonthCardChangeMail,

		SystemPushActivityChange,

		SystemPushActivityReceiveStateChange,

		SystemPushAchieveGetChange,

		SystemPushArenaFightChange,

		SystemPushFriendDonateChange,

		SystemPushActivityDesChange,

		SystemPushNorPrAcCurValChange,

		SystemPushRobChange,

		SystemPushInvitationClose,

		BuySuccess = 4001
	}
}
