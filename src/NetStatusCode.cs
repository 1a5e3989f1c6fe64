/*
 * Lists the integer status codes the server puts in a reply's sc field, plus one value the client
 * uses for local failures. Zero means success. Small negative values are session-level results
 * such as forced relogin, ban or maintenance. Positive values are feature errors, grouped loosely
 * by hundreds or thousands per feature. NetStatusHandler matches replies against these numbers,
 * not the names, so names that share a value cannot be told apart at runtime.
 */
using UnityEngine;

/// <summary>
/// 服务器返回状态码常量
/// </summary>
public class NetStatusCode
{
    /// <summary>
    /// No server code here uses this value; SimpleCallableHandler.Error writes it into a locally
    /// built reply when a request times out. It sits well apart from the server's own negative
    /// codes, which here run from -1 to -15.
    /// </summary>
    public const int NET_ERROR = -2000;

    // 通用状态码定义
    public const int SUCCESS = 0;                // 服务端处理正常，操作成功执行
    /// <summary>
    /// NetStatusHandler.Response also falls back to -1 when a reply has no sc field, so a handler
    /// registered for this code runs for such replies as well.
    /// </summary>
    public const int UNKNOW_ERROR = -1;          // 由于某种原因，无法成功处理
    public const int PARAM_ERROR = -2;           // 参数错误，代码传递了非法参数
    public const int LOGIN_IN_OTHER_PLACE = -3;  // 登录在某台计算机上，可能是另外一台计算机发起其他连接
    public const int FORCE_RELOGIN = -4;         // 必须强制重登录
    /// <summary>
    /// The 1000-series codes cover general resource and player checks and are not declared in
    /// numeric order: 1026 and 1047 come before 1003 here.
    /// </summary>
    public const int NOT_ENOUGH_MONEY = 1000;
    public const int NOT_ENOUGH_COIN = 1001;
    public const int NOT_ENOUGH_EXP = 1002;
    public const int NOT_ENOUGH_VIP_LEVEL = 1026;
    public const int PLAYER_BASIC_DATA_ISNT_SYNC = 1047;
    /// <summary>
    /// This is a different value from SIGN_ERROR (1013), so a handler registered for one does not
    /// catch the other.
    /// </summary>
    public const int COMMAND_SIGN_ERROR = -8; // 命令非法
    public const int ACCOUNT_IS_BAN = -9; // 账号被封停
    public const int MAINTAIN = -13; // 服务器维护
    public const int SERVER_CLOSE = -15;       // 服务器关闭
    /// <summary>
    /// Formation validation codes run without gaps from 4101 to 4106.
    /// </summary>
    public const int TEAM_NOT_EXIST = 4101;    // 阵型不存在
    public const int TEAM_MEMBER_REPEAT = 4102;    // 阵型中有两个水手重复
    public const int TEAM_MEMBER_NUMNOTFIT = 4103;    // 阵型最大人数不匹配
    public const int TEAM_MEMBER_NOTHERO = 4104;    // 不存在水手
    public const int TEAM_MEMBER_NOTEXIST = 4105;    // 阵型没有对应的水手
    public const int TEAM_MEMBER_POSREPEAT = 4106;    // 阵型中一个位置只能站一个人
    /// <summary>
    /// LOGIN_ID_HAD_EXISTED (1050) belongs to login registration, unlike the sign_up_fail codes,
    /// which run from 1060 to 1066.
    /// </summary>
    public const int LOGIN_ID_HAD_EXISTED = 1050; // 登录ID已经被使用
    public const int DATA_IS_NEW = 1003;    // 客户端数据已经为最新，不需要更新
    public const int NOT_ENOUGH_PHYSICAL_POWER = 1004;    // 体力不足
    public const int NOT_ENOUGH_PLAYER_LEVEL = 1005;  // 玩家等级不足
    public const int FULL_OF_BUILDER = 1006;  // 达到建造临时工上限
    public const int NOT_ENOUGH_EXP_BOOK = 1007;  // 档案书不足
    public const int FULL_OF_LIVING_CABIN = 1008;  // 达到水手上限
    public const int NOT_ENOUGH_REPUTE = 1009;  // 声望不足
    public const int FULL_OF_JAIL = 1010;// 水牢已满
    public const int JDBCException = 1011;// 存储异常
    public const int GAME_ORDER_UNFINISH = 1012; // 游戏未完成
    public const int SIGN_ERROR = 1013; // 签名错误
    public const int NOT_EXISTS_ROW = 1014; // 数据库未找到对应的数据行
    public const int ERROR_STATE = 1015; // 因状态不允许
    public const int REWARD_TASK_HAD_RECEIVED = 1023; // 已经领取了任务奖励
    public const int HAS_SAILOR_IN_CABIN = 1016;// 穿脱舰装时还有坐着的水手
    public const int SUIT_EXIST = 1017;// 舰装已经存在
    public const int SUIT_NOT_EXIST = 1018;// 舰装不存在
    public const int ERROR_CABIN_TYPE = 1019;// 选择的冒险类型错误
    /// <summary>
    /// CREATE_PLAYER_EXISTS (1104) lies outside the 1000 to 1053 run used by the neighbouring
    /// player codes.
    /// </summary>
    public const int CREATE_PLAYER_EXISTS = 1104; // 初始化玩家时检查到玩家已存在
    public const int PLAYER_NAME_HAD_EXIST = 1020; // 该玩家名已经存在
    public const int PLAYER_NAME_EXIST_RISK = 1021; // 玩家名字中包含了敏感字符
    public const int PLAYER_NAME_TOO_LONG = 1022; // 玩家名字超过最大长度
    public const int UNFOUND_PILLAGE_ENEMY = 1031;// 未找到掠夺对象
    public const int SHIELD_OF_PILLAGE = 1032;// 您处在被掠夺保护状态
    public const int ONLINE_OF_PILLAGE = 1033;// 对方玩家处在在线状态，不能掠夺
    /// <summary>
    /// HAS_REVENAGED (1051) and NOT_ENOUGH_NOBILITY (1053) surround SHIP_HEAD_ROLL_TICK_CD (1052),
    /// which is declared much further down.
    /// </summary>
    public const int HAS_REVENAGED = 1051; // 玩家处在复仇状态
    public const int NOT_ENOUGH_NOBILITY = 1053; // 玩家贵族等级不够
    public const int NO_ENOUGH_COIN_CAPACITY = 1034;// 余粮已经满了
    public const int NO_ENOUGH_AVAILABLE_ROB_COUNT = 1040; //剩余可抢夺次数不够
    public const int SHIP_SAILOR_EXISTED = 1041; //该船已被配对
    public const int STORE_REFRESH_BUY_FAIL = 1048; // 刷新商店失败
    public const int TALENT_NO_OPEN = 1318;
    public const int ARENA_STAT_RUNNING = 1044; //竞技场的状态不对
    /// <summary>
    /// NO_ARENA_REWARD (10000) sits in the same five-digit space as AccountCanNotPay (10011), far
    /// from the other arena code, 1044.
    /// </summary>
    public const int NO_ARENA_REWARD = 10000; //领取奖励没有
    /// <summary>
    /// Friend codes fill 2000 to 2020; 2004 is declared twice, here and as FRIEND_COUNT_TO_MAX.
    /// </summary>
    public const int HAS_BEEN_FRIEND = 2000;       // 好友关系已存在
    public const int HAS_SEND_FRIEND_REQUEST = 2001;// 已发出过好友请求
    public const int PLAYER_ISNT_EXIST = 2002;// 玩家不存在，也许已建立新角色
    public const int FRIEND_COUNT_LIMIT = 2004;// 对方好友数量已达最大
    public const int FRIEND_RECEIVE_PP_COUNT_LIMIT = 2005;// 今日领取远征点数量超出最大限制
    public const int FRIEND_SEND_PP_COUNT_LIMIT = 2006;// 今日赠送友谊点数量超出最大限制
    public const int MSG_CONTAIN_SENSITIVE = 2003;    // 发送的内容包含了敏感性文字
    public const int NO_EXISTED_FRIEND = 2010;// 不是好友
    public const int NO_LEVEL_TO_ADD = 2017;    // 等级不足，无法添加
    public const int NO_LEVEL_TO_SEND = 2018;    // 等级不足，无法赠送
    public const int BE_BLACK_LIST = 2019;
    public const int TARGET_IN_MY_BLACK_LIST = 2020;
    public const int SAILOR_TRAIN_NO_ENOUGH_COUNT = 2100;    //　水手训练　训练次数不足　
    public const int SAILOR_TRAIN_NO_ENOUGH_TOKEN = 2101;   //　水手训练　水币　不足　
    /// <summary>
    /// These fishing codes (2200 to 2202) are separate from the later fishing block at 8627 to
    /// 8629; handlers for one group do not see the other.
    /// </summary>
    public const int FISH_REWARD_ALREADY_GET = 2200;//奖励已经领取
    public const int FISH_COMMIT_AGAIN = 2201;   //钓鱼重复提交
    public const int FISH_STAT_RUNNING = 2202;//本轮钓鱼结束，新消息开启
    public const int ARMAMENT_REINFORCE_FAIL = 2300;   //装备强化失败
    public const int ALREADY_BUY = 2600;   //已经购买
    public const int FRIEND_NO_FIND_BY_NAME = 2011;
    /// <summary>
    /// This has the same value as FRIEND_COUNT_LIMIT (2004), so both names reach the same handler
    /// slot.
    /// </summary>
    public const int FRIEND_COUNT_TO_MAX = 2004; //好友数达到上限
    public const int CAN_NOT_ADD_SELF = 2009;//不能加自己
    public const int HAS_FRIEND_REQUEST_TO_BE_PROCESSED = 2012;//有好友请求待处理
    public const int FRIEND_PEEP_LIKE_FAIL = 2700;  //偷看帮助好友点赞失败
    public const int FRIEND_TRIBUTE_NO_ENOUGH_TIME_FAIL = 2701; //进贡帮助次数不足
    public const int FRIEND_TRIBUTE_HELP_STATE_FAIL = 2702; //进贡帮助怪物信息变化
    public const int SI_RANK_SETTLEMENT = 8308;

    /// <summary>
    /// Convoy interception codes fall in the 8404 to 8412 range, declared out of order.
    /// </summary>
    public const int NOT_BE_PILLAGED = 8405; //船员　不能　被　拦截劫持
	public const int CONVOT_IS_END = 8409; //运送船　结束　拦截失败
	public const int CONVOT_IS_NONENTITY = 8407; //运送船　不存在　拦截失败
	public const int OTHER_PLAYER_INTERCEPT = 8410; //另外一个玩家　成功　抢劫　
	public const int PILLAGE_RECOVER_IS_NOT_OK = 8411; //被拦截　玩家　处于　复制阶段
	public const int HAS_CONVOYING = 8404; //执行运送　队伍还在运送中
	public const int CONVOY_INFO_ISUPDATE = 8412; //运送　船员信息已经更新　
	
	/// <summary>
	/// CONVOY_NO_TIME and CONVOY_BY_OTHER use the 2500 range, apart from the 8400-range convoy
	/// codes above.
	/// </summary>
	public const int CONVOY_NO_TIME = 2500;
	public const int CONVOY_BY_OTHER = 2501; //改船已经来往与其它玩家进口
    /// <summary>
    /// UNKNOWN_HOST (100) is positive, unlike the other connection-level codes, which are negative.
    /// </summary>
    public const int UNKNOWN_HOST = 100; // 未知服务器
	//输入帐号非法
    public const int sign_up_fail_1 = 1060;
	//输入密码非法
    public const int sign_up_fail_2 = 1061;
	//帐号为空
    public const int sign_up_fail_3 = 1062;
	//密码为空
    public const int sign_up_fail_4 = 1063;
	//帐号和密码相同
    public const int sign_up_fail_5 = 1064;
	//帐号已注册
    public const int sign_up_fail_6 = 1065;
	// 包含空白字符
	public const int sign_up_fail_7 = 1066;
    /// <summary>
    /// Event codes run from 2800 to 2802.
    /// </summary>
    public const int EVENT_NO_EXISTED = 2800; // 活动不存在
    public const int EVENT_FETCHED_ERROR = 2801; // 获取活动数据失败
    public const int EVENT_NO_RANK = 2802; // 没有排名
    public const int NOT_ENOUGH_SLOT_SCORE = 2900; // 老虎机金币不足

    public const int CHAT_TOO_LONG = 3000; //聊天长度太长

    /// <summary>
    /// Room occupation codes run from 3020 to 3025. Of these, 3023 to 3025 are reused by the guild
    /// boss codes further down.
    /// </summary>
    public const int OCCUPY_ROOM_OVERTIME = 3020; //房间占领　活动结束
    public const int OCCUPY_ROOM_CLOSE = 3021; //房间已经关闭
    public const int OCCUPY_ROOM_LORD_CHANGED = 3022; //房间占领领主发生变化
    public const int OCCUPY_NO_SOCIETY = 3023; //没有加入社团
    public const int OCCUPY_IS_LORDING = 3024; //已经是领主
    public const int OCCUPY_IN_FREEZE_TIME = 3025; // 被占领也在冷却时间

	/// <summary>
	/// SOCIETY_NEED_SYNC (3026) fills the gap between OCCUPY_IN_FREEZE_TIME (3025) and
	/// GUILD_BOSS_NOT_IN_OPEN_TIME (3027).
	/// </summary>
	public const int SOCIETY_NEED_SYNC = 3026;
	
	//3200允许通过，3201材料必须，3202提升没有最高等级，3203迁移船只槽位需要有足够的战船，3204进阶已有最高等级，3205dust科技等级不足
    public const int NOT_FIND_WARSHIP = 3200;
    public const int NOT_ENOUGH_MATERIAL = 3201;
    public const int HAS_HIGHEST_LEVEL_INHERIT = 3202;
    public const int NOT_FIND_RECEIVE_SHIP = 3203;
    public const int HAS_HIGHEST_LEVEL_STEP = 3204;
    public const int NOT_ENOUGH_WARSHIP_EXP = 3205;

    //玩家转一转转盘CD冷却中
    public const int SHIP_HEAD_ROLL_TICK_CD = 1052;
	
    //----------------------- 水手特训 3100 ~ 3199  ---------------------------//
    public const int PET_MAX_LV      = 3100;
    public const int PET_EXP_NOT_ENOUGH = 3101;
    public const int PET_SKILL_MAX_SLOT = 3102;
    public const int PET_ONLY_TYPE = 3103;
    /// <summary>
    /// This holds 3014, outside the 3100 block and equal to GUILD_NOTICE_TOO_LONG. A reply carrying
    /// 3014 goes to whichever handler was registered last for that value.
    /// </summary>
    public const int PET_NUM_LIMIT = 3014;
    
    //----------------------- Grand Inspire  ---------------------------//
    public const int NOT_AGAIN_INSPIRE              = 3600;

	//----------------------- 赌大小  ---------------------------//
	public const int BUDO_APPLY_STOP				= 3700;
	public const int BUDO_HAS_APPLY					= 3701;
	public const int BUDO_NOT_APPLY					= 3702;
	public const int NO_INFORMATION_TEMP			= 3703;
	public const int NO_CHALLENGE_COUNT				= 3704;
	public const int NO_ENOUGH_SUCCESS_COUNT		= 3705;
	public const int CHALLENGEE_BOX_GETTED			= 3706;
    public const int BUDO_STOP = 3707;
    public const int BUDO_NO_ENOUGH_PIRATE_COIN = 3708;
    public const int BUDO_NOT_BET_TIME = 3709;
    public const int BUDO_HAS_BET = 3710;
    public const int BUDO_NO_BET_NOT_REWARD = 3711;
    public const int BUDO_HAS_GET_REWARD = 3712;
    public const int BUDO_NOT_BET_RANK = 3713;
    public const int BUDO_NOT_BET_PLAYER = 3714;
    public const int BUDO_NOT_GET_REWARD_RANK = 3715;
    public const int BUDO_NOT_GET_REWARD_PLAYER = 3716;
    public const int BUDO_NO_UPDATE_ATTR = 3718;

	/// <summary>
	/// SHIELD_PASS_TIME (3800) lies between the 3700 block above and the 3900 block below.
	/// </summary>
	public const int SHIELD_PASS_TIME = 3800;

	/// <summary>
	/// GVG codes occupy the 3900s; no constant here holds 3913.
	/// </summary>
	public const int GVG_PAUSE						= 3900;
	public const int GVG_APPLY_OVERDUE				= 3901;
	public const int GVG_HAS_APPLY					= 3902;
	public const int GVG_NO_APPLY					= 39003;
	public const int GVG_NO_SOCIETY					= 3904;
	public const int GVG_NO_PERMISSION				= 3905;
	public const int GVG_NO_RANK_NOT_BET			= 3906;
	public const int GVG_NO_TIME_NOT_BET			= 3907;
	public const int GVG_NO_IN_RANK_NOT_BET			= 3908;
	public const int GVG_HAS_BET					= 3909;
	public const int GVG_NO_RANK_NO_REWARD			= 3910;
	public const int GVG_NO_IN_RANK_NO_REWARD		= 3911;
	public const int GVG_HAS_GET_REWARD				= 3912;
	public const int GVG_BET_FAILED_NO_REWARD		= 3914;
	public const int GVG_GET_REWARD_FAILED			= 3915;
	public const int GVG_JUST_JOIN_NO_REWARD		= 3916;

	/// <summary>
	/// Artifact codes run from 4000 to 4004.
	/// </summary>
	public const int ARTIFACT_UNLOCK_FAIL		= 4000;
	public const int ARTIFACT_MAX_LV			= 4001;
	public const int ARTIFACT_EXP_FULL			= 4002;
	public const int ARTIFACT_LOCK			= 4003;
	public const int ARTIFACT_UNLOCK			= 4004;
	//----------------------- Guild ---------------------------//
	public const int GUILD_NAME_HAVE_RISKWORD		= 3001;		//创建公会时，公会名称含有敏感词
	public const int GUILD_DESC_HAVE_RISKWORD		= 3002;		//创建公会时，公会介绍含有敏感词
	public const int GUILD_ALREADY_JOIN_OTHER_GUILD	= 3003;		//想要进入的公会已经不存在或者已加入其他公会
	public const int GUILD_MEMBER_NUM_LIMIT			= 3004;		//已达到成员数量上限
	public const int GUILD_NO_PERMIT				= 3005;		//成员已没有该操作的权限（领主已有入会申请驳回权，直接在主页面刷新列表）
	public const int GUILD_VICELORD_NUM_FULL		= 3006;		//副会长人数已满5人
	public const int GUILD_NAME_EXIST				= 3007;		//创建公会时，公会名称已存在
	public const int GUILD_NAME_LENGTH_NOT_FIT		= 3008;		//创建公会时，公会名称长度不足4个字符
	public const int GUILD_DESC_TOO_LONG			= 3009;		//创建公会时，公会介绍超过500个字符
	public const int GUILD_ID_NOT_EXIST				= 3010;		//公会对象已不存在
	public const int GUILD_MODULE_NOT_OPEN_BY_PLAYERLV		= 3011;	//玩家等级无法使用给模块
	public const int GUILD_NOT_EMPTY				= 3012;		//（解散公会时）公会还存在会员，无法解散
	public const int GUILD_EXIT_NOT_RECOVER			= 3013;		//（退出公会时）退会cd还未清除，投到公会所在分服服务器查询
	public const int GUILD_NOTICE_TOO_LONG			= 3014;		//设置公会公告时，公告超过500个字符
	public const int GUILD_CANCEL_APPLY				= 3015;		//取消公会入会申请
	public const int GUILD_DEVITE_COUNT_NOT_ENOUGH	= 3016;		//公会贡献度不足（可能原因是退会exp置为0了）
	/// <summary>
	/// MAIN_TASK_VALUE_UPDATE (3017) falls inside the guild run but concerns the main task.
	/// </summary>
	public const int MAIN_TASK_VALUE_UPDATE			= 3017;		//nt前可见，主线任务进度有修改

	// NoticeType
	public const int GUILD_NOTICE_KICK_MEMBER		= 101;		//被踢出公会
	public const int GUILD_NOTICE_DISBAND			= 102;		//公会已解散
	public const int GUILD_NOTICE_MANAGER_CHANGE	= 103;		//公会管理层发生了变化

	// 公会首领战
	public const int GUILD_DARKHIT_MOSTER_ATTACKING = 3023;		//公会首领战异常，（页面进来时） 不能攻打
	public const int GUILD_DARKHIT_ATTACK_COUNTS_NOTENOUGH = 3024;//(打怪扣完进入公会获得次数） 攻打次数不足 
	public const int GUILD_DARKHIT_NOT_EXIST_MONSTER = 3025;	//当前页面不存在怪或者怪物数据更改，请重新进入
	public const int GUILD_BOSS_NOT_IN_OPEN_TIME	= 3027;		// 不在开启时间

	/// <summary>
	/// Guild level and activity codes continue at 3028, 3030 and 3031; 3029 is not assigned.
	/// </summary>
	public const int GUILD_LEVEL_NOT_ENOUGH			= 3028;		// 公会等级不足
	public const int GUILD_BOSS_ACTIVITY_ALREADY_OPEN	= 3030;		// 公会首领战活动已经开启，请刷新数据
	public const int GUILD_FIGHT_ALREADY_SIGNUP		= 3031;		//当前分组已经报名

	public const int GUILD_PLAYER_INFO_NOT_SANME	= 3038;		// 玩家信息发生变化

	/// <summary>
	/// Guild skill codes run from 3041 to 3044.
	/// </summary>
	public const int GUILD_SKILL_NOT_UP				= 3041;		// 公会技能升级不可花费
	public const int GUILD_SKILL_NOT_UP_UP			= 3042;		// 未达到升级条件
	public const int GUILD_SKILL_NOT_UP_CONDITION	= 3043;		// 达到最大等级
	public const int GUILD_SKILL_NOT_UP_MONEY		= 3044;		// 钻石不足

	public const int GUILD_POINT_NOT_SEEK_PEOPLE	= 3048;		// 公会你已经招过人了
	//----------------------- 魔术师
	public const int FAKEMAGICIAN_NOT_OPOEN      = 8501;
	public const int FAKEMAGICIAN_MP_MAX         = 8502;
	public const int FAKEMAGICIAN_MP_NOT_ENOUGH  = 8503;
	//----------------------- 剧情
	public const int HEROSTORY_STORY_ALREADY_CHANGE = 1404;//剧情选项重复选择
	
	//----------------------- 游戏邮件
	public const int MAIL_HAS_NOT_EXIT			= 4501;		//邮件不存在
	public const int MAIL_NOT_REWARD			= 4502;		//没有附件无法领取
	public const int MAIL_REWARD_HAS_RECEIVED	= 4503;		//奖励已经领取
	
	//----------------------- 聊天
	public const int SENDMSG_TOSTRANGER_COUNTMAX 	= 4504;	//主动发送信息达上限
	public const int RECVMSG_COUNTMAX	= 4505;	//回复信息 达上线
	/// <summary>
	/// AccountCanNotPay (10011) is one of the two five-digit codes, next to NO_ARENA_REWARD
	/// (10000).
	/// </summary>
	public const int AccountCanNotPay	= 10011;	//充值开关
	
	
	/// <summary>
	/// CDKEY codes run from 8511 to 8513.
	/// </summary>
	public const int CDKEY_USELESS 		= 8511; //CDKEY 无效	
	public const int CDKEY_USEED 		= 8512; //cdkey 已经使用过
	public const int CDKEY_ONLYONCE 	= 8513; //游戏内仅使用一次
	
	//----------------------- 劫持　对方　被劫持　帐号
	public const int ROB_CONVOYED_COUNT_IS_NULL = 8620;
	public const int ROB_LAST_NOT_COMPELETE 	= 8621;
	public const int ROB_MAX_TYPE				= 8622;
	public const int ROB_NULL					= 8623;
	public const int ROB_TIME_IS_GO				= 8624;
	public const int ROB_IS_DOWN_OR_NO_ROB      = 8625; // 仇恨转移　目标玩家已掉线
	public const int ROB_COUNT_IS_NULL			= 8626; // 仇恨次数已用完
	
	//流光垂钓
	public const int FISH_GAME_COUNT_NOT_ENOUGH   = 8627;// 垂钓次数不足
	public const int FISH_STATE_RUNNING           = 8628;// 已经有一个垂钓事件正在进行
	public const int FISH_LOG_ID_ERROR            = 8629;// 垂钓记录id有误
	
	//暗黑神殿
	public const int HAS_TIME_NO_NEED_TO_BUY   		= 8700; // 您没有消耗性记录，无需购买
	public const int NO_ENOUGH_BUY_TIME				= 8701; // 购买次数已用完
	public const int NO_ENOUGH_RESTART_TIME			= 8702; // 重置次数已用完
	public const int NO_ENOUGH_REST_TIME			= 8703; // 扫荡次数已不足
	public const int SWEEPING_CAN_NOT_RESTRAT		= 8705; // 正在扫荡中，不允许重置，
	public const int OUT_OF_SWEEPING				= 8706; // 超过最大扫荡数量
	public const int DARK_CAVE_SWEEP_CAVE_LIMIT     = 8707; // 载入一个已经完成的关卡
	
	public const int DARK_CAVE_CAN_NOT_SWEEP        = 8708; // 网络连接不合法,当前无法操作
	
	//dxpedition
	public const int NIGHTMARE_HAD_IN_OTHER_TEAM  	= 8930;             // 你已经加入了其它队伍
	public const int NIGHTMARE_TEAM_TIME_OUT      	= 8931;             // 队伍已经过期
	public const int NIGHTMARE_TEAM_NOT_EXIT      	= 8932;             // 队伍不存了
	public const int NIGHTMARE_TEAM_IS_FULL       	= 8933;             // 队伍已满
	public const int NIGHTMARE_TEAM_NOT_ALLOW_JOIN	= 8934;         // 当前队伍不允许加入
	public const int NIGHTMARE_NOT_JOIN_ANY_TEAM  	= 8935;             // 你已经没有队伍了 
	public const int NIGHTMARE_NOT_HAVE_POWER     	= 8936;             // 你的体力不⾜足
	public const int NIGHTMARE_NOT_LOCK_CUR_STORY 	= 8937;         // 你已锁定了当前章节
	public const int NIGHTMARE_APPLY_NOT_EXIST    	= 8938;             // 当前队伍无申请存在
	public const int NIGHTMARE_MENBER_NOT_ENOUGH  	= 8940;             // 队员不足5个不能开始
	public const int NIGHTMARE_SOME_MENBER_NOT_READY = 8941;            // 有队员尚未准备
	public const int NIGHTMARE_CAPTAIN_NOT_START  	= 8942;             // 你不是队长不能開始
	public const int NIGHTMARE_EMBATTLE_TIME_OUT  	= 8943;             // 编队时间已过，不允许開始
	public const int NIGHTMARE_EM_WRONG_NUM       	= 8944;             // 编队的水手数量不对
}
