/// <summary>
/// Holds string identifiers for SDK progress events. StatManager passes ENTER_GAME to OnSDKEvent
/// when a LoginGame stat is raised, where it travels as the index field of a stat request.
/// </summary>
public class SDKEvent
{
	public const string ENTER_GAME_ID = "enter_game_id";
	public const string FINISH_PLAY_VIDEO = "finish_play_video";
	public const string SDK_INIT_END = "sdk_init_end";
	public const string FINISH_DOWN_RES = "finish_down_res";
	public const string FINISH_SYNC_RES = "finish_sync_res";
	public const string LOGIN_SUCCESS = "login_success";
	public const string START_UPDATE_CONFIG = "start_update_config";
	public const string FINISH_UPDATE_CONFIG = "finish_update_config";

	public const string START_AB_DOWN = "start_special_ab_down";
	public const string FINISH_AB_DOWN = "finish_special_ab_down";

	public const string ENTER_CREATE_USER = "enter_create_user";
	public const string ENTER_GAME = "enter_game_success";
	public const string PLAYER_START_GAME = "player_start_game"; // 正在跳转场景，开始游戏
}
