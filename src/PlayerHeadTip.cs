/*
 * Draws the label above a player: a name, a VIP level, a society line and an honor prefab placed
 * under honorSite. Create instantiates the "HeadTip" prefab under a parent, and Refresh fills
 * everything at once while caching hero id, guild name, duty, title type and couple name. After
 * AddListener, six global events update single parts, and the cached values let a title change
 * redraw the society line; OnDestroy removes those subscriptions. The society line shows guild
 * text for title type 0, couple text for type 1 and nothing otherwise. honorSite moves to y 285
 * when that line has text and to y 255 when it is empty.
 */
using UnityEngine;

public class PlayerHeadTip : MonoBehaviour
{
	private const string GUI_PATH = "HeadTip";

	public UILabel selfNameLab;

	public UILabel otherNameLab;

	public UILabel societyLab;

	public UILabel v;

	public UILabel viplab;

	public UITable table;

	/// <summary>
	/// Starts at 0, meaning no honor; because RefreshHonor skips a repeated id, a first call with 0
	/// does nothing.
	/// </summary>
	private int mHonorId;

	public GameObject honorSite;

	private int titleType_;

	private int duty_;

	/// <summary>
	/// A value of 1 selects the "coupleName_1" text; any other value selects "coupleName_2".
	/// </summary>
	private int heroId_ = 1;

	private string coupleName_ = string.Empty;

	private string guildName_ = string.Empty;

	/// <summary>
	/// Create does not call AddListener, so the tip receives no events until the caller subscribes
	/// it.
	/// </summary>
	public static PlayerHeadTip Create(GameObject parent)
	{
		GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("HeadTip");
		NGUIUtility.SetParent(gameObject, parent);
		PlayerHeadTip component = gameObject.GetComponent<PlayerHeadTip>();
		return component;
	}

	/// <summary>
	/// Id 0 clears the honor site. For an id with no config, the id is still recorded but the old
	/// children stay. A prefab that fails to load is logged by its name key after the site has
	/// already been purged.
	/// </summary>
	public void RefreshHonor(int honorId)
	{
		if (honorId == this.mHonorId)
		{
			return;
		}
		this.mHonorId = honorId;
		if (honorId == 0)
		{
			BJUtility.PurgeChildren(this.honorSite, false, false);
			return;
		}
		HeroHonorConfig heroHonorConfigById = HeroManager.GetInstance().GetHonorConfigById(honorId);
		if (heroHonorConfigById != null)
		{
			BJUtility.PurgeChildren(this.honorSite, false, false);
			GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(heroHonorConfigById.GetNameKey());
			if (gameObject)
			{
				NGUIUtility.SetParent(gameObject, this.honorSite);
				gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
				BJUtility.ChangeLayer(gameObject, "Default", true);
			}
			else
			{
				BJDebug.LogCG(string.Empty + heroHonorConfigById.GetNameKey());
			}
		}
	}

	/// <summary>
	/// Each event here has a matching removal in OnDestroy; a new event needs both lines.
	/// </summary>
	public void AddListener()
	{
		EventNotificationCenter.GetInstance().AddListener<int>("hero_honor_id_change", new EventNotificationCenter.Callback<int>(this.RefreshHonor));
		EventNotificationCenter.GetInstance().AddListener<string>("guild_name", new EventNotificationCenter.Callback<string>(this.RefreshGuildName));
		EventNotificationCenter.GetInstance().AddListener<string>("set_couple_name", new EventNotificationCenter.Callback<string>(this.SetCoupleName));
		EventNotificationCenter.GetInstance().AddListener<int>("set_title_type", new EventNotificationCenter.Callback<int>(this.SetTitleType));
		EventNotificationCenter.GetInstance().AddListener<string>("modify_player_name", new EventNotificationCenter.Callback<string>(this.RefreshPlayerName));
		EventNotificationCenter.GetInstance().AddListener<int>("vip_lv_upgrade", new EventNotificationCenter.Callback<int>(this.RefreshVipLV));
	}

	private void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<int>("hero_honor_id_change", new EventNotificationCenter.Callback<int>(this.RefreshHonor));
		EventNotificationCenter.GetInstance().RemoveListener<string>("guild_name", new EventNotificationCenter.Callback<string>(this.RefreshGuildName));
		EventNotificationCenter.GetInstance().RemoveListener<string>("set_couple_name", new EventNotificationCenter.Callback<string>(this.SetCoupleName));
		EventNotificationCenter.GetInstance().RemoveListener<string>("modify_player_name", new EventNotificationCenter.Callback<string>(this.RefreshPlayerName));
		EventNotificationCenter.GetInstance().RemoveListener<int>("set_title_type", new EventNotificationCenter.Callback<int>(this.SetTitleType));
		EventNotificationCenter.GetInstance().RemoveListener<int>("vip_lv_upgrade", new EventNotificationCenter.Callback<int>(this.RefreshVipLV));
	}

	/// <summary>
	/// The couple name is cached in every case, but the label and honor height change only while
	/// the title type is 1.
	/// </summary>
	private void SetCoupleName(string obj)
	{
		this.coupleName_ = obj;
		if (this.titleType_ != 1)
		{
			return;
		}
		this.societyLab.text = string.Empty;
		if (string.IsNullOrEmpty(obj))
		{
			this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 255f, this.honorSite.transform.localPosition.z);
		}
		else
		{
			this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 285f, this.honorSite.transform.localPosition.z);
			if (this.heroId_ == 1)
			{
				this.societyLab.text = string.Format(LanguageManager.GetInstance().GetText("coupleName_1"), this.coupleName_);
			}
			else
			{
				this.societyLab.text = string.Format(LanguageManager.GetInstance().GetText("coupleName_2"), this.coupleName_);
			}
		}
	}

	/// <summary>
	/// Redraws from the cached fields, so values set earlier by Refresh or by the other event
	/// handlers stay in effect.
	/// </summary>
	private void SetTitleType(int arg1)
	{
		this.titleType_ = arg1;
		this.SetGuildName(this.heroId_, this.guildName_, this.duty_, this.titleType_, this.coupleName_);
	}

	private void RefreshPlayerName(string name)
	{
		this.selfNameLab.text = name;
		this.table.Reposition();
	}

	/// <summary>
	/// The argument is shown on screen, while the cached guild name and duty come from the session
	/// instead. The displayed text is the bare name without the duty suffix that SetGuildName
	/// appends.
	/// </summary>
	private void RefreshGuildName(string gName)
	{
		this.guildName_ = SessionManager.GetInstance().GuildName;
		this.duty_ = SessionManager.GetInstance().GuildDuty;
		if (this.titleType_ != 0)
		{
			return;
		}
		this.societyLab.text = gName;
		if (gName == string.Empty)
		{
			this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 255f, this.honorSite.transform.localPosition.z);
		}
		else
		{
			this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 285f, this.honorSite.transform.localPosition.z);
		}
	}

	/// <summary>
	/// All state is cached before drawing, so later single-field events can rebuild the society
	/// line. isSelf picks which of the two name labels is visible.
	/// </summary>
	public void Refresh(int heroId, string name, string society, int duty, int vip, int honorId = 0, bool isSelf = false, int titleType = 0, string coupleName = "")
	{
		this.titleType_ = titleType;
		this.heroId_ = heroId;
		this.duty_ = duty;
		this.guildName_ = society;
		this.coupleName_ = coupleName;
		this.selfNameLab.gameObject.SetActive(isSelf);
		this.otherNameLab.gameObject.SetActive(!isSelf);
		this.selfNameLab.text = name;
		this.otherNameLab.text = name;
		// Prepending an empty string turns the number into text, for example 5 into "5".
		this.viplab.text = string.Empty + vip;
		this.SetGuildName(heroId, society, duty, titleType, coupleName);
		// The table is repositioned before the honor is refreshed.
		this.table.Reposition();
		this.RefreshHonor(honorId);
	}

	/// <summary>
	/// Title type 0 shows the guild name followed by the text for key "guildDuty_" plus the duty,
	/// so duty 2 reads "guildDuty_2", but an empty guild name shows nothing. Type 1 formats the
	/// couple name into the hero-specific template. Any other type blanks the line.
	/// </summary>
	private void SetGuildName(int heroId, string society, int duty, int titleType, string coupleName)
	{
		this.societyLab.text = string.Empty;
		switch (titleType)
		{
		case 0:
			this.societyLab.text = society;
			if (society == string.Empty)
			{
				this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 255f, this.honorSite.transform.localPosition.z);
			}
			else
			{
				this.societyLab.text += LanguageManager.GetInstance().GetText("guildDuty_" + duty);
				this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 285f, this.honorSite.transform.localPosition.z);
			}
			break;
		case 1:
			if (coupleName != string.Empty)
			{
				this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 285f, this.honorSite.transform.localPosition.z);
				if (heroId == 1)
				{
					this.societyLab.text = string.Format(LanguageManager.GetInstance().GetText("coupleName_1"), coupleName);
				}
				else
				{
					this.societyLab.text = string.Format(LanguageManager.GetInstance().GetText("coupleName_2"), coupleName);
				}
			}
			else
			{
				this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 255f, this.honorSite.transform.localPosition.z);
			}
			break;
		default:
			this.societyLab.text = string.Empty;
			this.honorSite.transform.localPosition = new Vector3(this.honorSite.transform.localPosition.x, 255f, this.honorSite.transform.localPosition.z);
			break;
		}
	}

	/// <summary>
	/// Only the VIP label changes; nothing else is redrawn.
	/// </summary>
	public void RefreshVipLV(int vip)
	{
		this.viplab.text = string.Empty + vip;
	}
}
