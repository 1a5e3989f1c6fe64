/// <summary>
/// Integer ids named after screens, panels and activities, each one distinct, from 10001 (Story) to
/// 10131 (ArtifactPanel). They are not listed in numeric order: Mail is 10007 while FriendRequest
/// is 10006. Being const, the values are compiled into the code that uses them, so changing one
/// needs every user rebuilt.
/// </summary>
public class NavigationId
{
	public const int Achievement = 10008;

	public const int DailyTask = 10009;

	public const int SignIn = 10010;

	public const int TempWarehouse = 10017;

	public const int Mail = 10007;
	public const int Activity = 10029;
	public const int FirstPayActivity = 10042;
	public const int NewPlayerActivity = 10043;

	public const int FriendRequest = 10006;
	public const int Summon = 10012;
	public const int Story = 10001;
	public const int Hero = 10003;
	public const int Eidolon = 10004;
	public const int DefaultEmbattle = 10005;
	public const int Awake = 10032;
	public const int Task = 10039;
	public const int Dragon = 10040;
	public const int NormalStore = 10027;
	public const int HeroStoryStore = 10002;
	public const int ArenaStore = 10011;
	public const int EquipIntensify = 10019;
	public const int GuildRequest = 10026;
	public const int Trials = 10036;
	public const int Shadow = 10018;
	public const int EidolonTrials = 10047;
	/// <summary>
	/// A separate id from DarkCavePanel (10093).
	/// </summary>
	public const int DarckCave = 10048;
	public const int RuinsStory = 10044;
	public const int EnergyStory = 10045;
	public const int EidolonStory = 10046;
	public const int EquipUpgrade = 10049;
	public const int EquipMix = 10050;
	public const int EidolonGrapple = 10053;
	public const int RobPanel = 10094;
	public const int WorldBoss = 10055;
	public const int summer_act = 10058;
	public const int np_act = 10062;
	public const int seven_sign_act = 10063;

	public const int ShopBuy = 10054;

	public const int supper_gift = 10064;

	public const int time_limit_warrior = 10070;

	public const int Festival_Activity = 10092;

	public const int DarkCavePanel = 10093;

	public const int MedalPanel = 10095;

	public const int Equip_fusion = 10096;
	public const int Equip_enchant = 10097;
	public const int StoryDifficulity = 10098;
	public const int LuckyNum = 10100;

	public const int Nightmare = 10101;

	public const int Fashion = 10099;
	public const int SnapUpGoods = 10102;
	public const int OfflineWelfarePanel = 10104;
	public const int MainZonePanel = 10105;
	public const int ProposePanel = 10117;
	public const int StartTrusteeshipPanel = 10119;

	/// <summary>
	/// A separate id from Awake (10032).
	/// </summary>
	public const int AwakePanel = 10120;

	public const int StarUpPanel = 10121;

	public const int MarriedPanel = 10125;

	public const int BPAct = 10128;

	public const int BattleOfHonorPanel = 10130;

	public const int ArtifactPanel = 10131;
}
