/// <summary>
/// Maps each request or push exchanged with the server to a signed 16-bit protocol number, grouped
/// into blocks by game feature. The values are compile-time constants, so any assembly that reads
/// one keeps its own copy fixed at build time and must be rebuilt if a number changes. The blocks
/// are not sorted by value, and one feature's numbers are often split across distant blocks. The
/// numbers are also not unique: several pairs share a value, so a received number cannot tell such
/// a pair apart, and a switch cannot list both names as separate cases. Every value must fit the
/// short range of -32768 to 32767.
/// </summary>
public class NetProtocol {
	/// <summary>
	/// The only negative value in the class, so it can never collide with a request number. It is a
	/// different constant, of a different type, from ErrorStatus.ON_SERVER_MAINTAIN.
	/// </summary>
	public const short ON_MAINTAIN 										=	-1;			
	/// <summary>
	/// Sits in the 300-311 range that the blocks below share, so a new number between 300 and 311
	/// must avoid 306 as well.
	/// </summary>
	public const short ON_LOG 											=	306;		// 记日志
	/// <summary>
	/// One of three positive codes below 200, together with ON_LOAD_DATA (110) and ON_CHEAT (40).
	/// </summary>
	public const short ON_REGISTER 										=	102;		// 游客注册帐号接口
	public const short ON_LOAD_DATA 									=	110;		// 拉去LGAME数据
	/// <summary>
	/// One apart from ON_SYNC_BUNDLE_FILE_HTTP (200), so the two bundle-sync variants keep separate
	/// numbers.
	/// </summary>
	public const short ON_SYNC_BUNDLE_FILE                              =   201;        // 同步bundle文件协议
	public const short ON_SYNC_BUNDLE_FILE_HTTP                         =   200;        // 同步bundle文件协议


	/// <summary>
	/// The 300-311 range mixes the server list, store, payment, logging and stat requests. ON_LOG
	/// (306) sits among them even though it is declared above.
	/// </summary>
	public const short ON_GET_SERVERS 									=	300;		// 获取区服信息
	public const short ON_STAT 											=	311;		// 上报统计数据
	/// <summary>
	/// Belongs to the 200xx lobby range that starts at ON_SYNC_CONFIG (20000), not to the 300s it
	/// is declared beside.
	/// </summary>
	public const short ON_GET_SAME_TIME 								=	20001;		// 服务器同步时间

	/// <summary>
	/// Does not overlap the Benjie block (450-454) or the 500s evaluation block; no other constant
	/// takes 460.
	/// </summary>
	public const short ON_MODIFY_PASSWORD 								=	460;		// 修改密码

	public const short ON_GET_GOODS 									=	301;		// 获取商品列表
	public const short ON_GET_ORDER_NO 									=	302;		// 获取订单号
	public const short ON_PAY_APPSTORE 									=	303;		// AppStrore支付
	public const short ON_GET_VERSION 									=	304;		// 获取版本号	
	public const short ON_PAY_GOOGLE_PLAY 								=	305;		// GooglePlay支付
	/// <summary>
	/// Together with 301-305 and 308, leaves only 309 and 310 free between 301 and 311.
	/// </summary>
	public const short ON_STAT_PLAYER 									=	307;		// 上报玩家首次登录信息
	public const short ON_UPDATE_PUSH_TOKEN								=	308;		// 更新推送token

	// -----------------------外网SDK接口协议号-----------------------
	public const short ON_KINGNET_SIGN_UP								=	400;		// 竞网SDK注册	[Unknow]
	public const short ON_KINGNET_LOGIN									=	401;		// 竞网SDK登录	[Unknow]
	public const short ON_BIND_LOGIN									=	402;		// 帐号绑定		[Unknow]

	/// <summary>
	/// Equals ON_BENJIE_LOGIN two lines below. A received 450 therefore matches both names, and a
	/// switch on protocol numbers can hold only one of them as a case label.
	/// </summary>
	public const short ON_QUICK_LOGIN									=	450;		// 优游快速登录	[Unknow]

	/// <summary>
	/// Shares 450 with ON_QUICK_LOGIN; the Benjie numbers then run in sequence from 450 to 454.
	/// </summary>
	public const short ON_BENJIE_LOGIN									=	450;		// 奔捷SDK登录
	public const short ON_BENJIE_ACCOUNT_BINDING						=	451;		// 奔捷账户绑定
	public const short ON_BENJIE_SAVE_THIRD_UIN_ID						=	452;		// 保存奔捷第三方uinId
	public const short ON_BENJIE_CREATE_ROLE							=	453;		// 奔捷创建角色
	public const short ON_BENJIE_LOAD_ROLES 							=	454;		// 奔捷拉取角色
	// ---------------------------------------------------------------

	
	//BUY_COMMOND
	public const short ON_BUY_VIP_GIFT									=	21807;
	/// <summary>
	/// The 218xx purchase numbers are spread over many blocks: 21802-21808 here and under the
	/// operations block, and 21810-21816 under CDKEY and activities. No constant takes 21809.
	/// </summary>
	public const short ON_BUY_VIP_DAILY_GIFT							=	21812;
	/// <summary>
	/// Falls numerically inside the 22500-22508 store block declared much further down, between
	/// ON_BUY_HS_STORE_ITEM (22503) and ON_BUY_SHOP_EQUIP (22505).
	/// </summary>
	public const short ON_BUY_MALL_SHOP									=	22504;

	// GM工具
	public const short ON_GET_PLAYERINFOBYGPID							=	20008;      //根据区服id，玩家id获取玩家信息
	/// <summary>
	/// The GM numbers 20008, 20015 and 20016 sit inside the 200xx lobby range, interleaved with
	/// personal-info and ranking numbers declared elsewhere.
	/// </summary>
	public const short ON_GET_EVALUATEREWARD							=	20015;		//领取服务器评价有礼
	public const short ON_USE_PPPOTION									=	20016;		//使用隐藏礼包卡礼包
	/// <summary>
	/// The smallest positive code in the class, far from every other block.
	/// </summary>
	public const short ON_CHEAT											=	40;

	//CDKEY
	public const short ON_CDKEY_CODE									=	21810;

	//LandBuilding
	public const short ON_GET_ALLLANDBUILDINGS	                        =	21001;		//获取所有建筑
	/// <summary>
	/// The land-building numbers are 21001 and 21003-21006, declared out of order; no constant
	/// takes 21002.
	/// </summary>
	public const short ON_ADD_LAND	                                    =	21006;		//添加新的空地
	public const short ON_ADD_UNIT	                                    =	21003;		//添加新的建筑
	public const short ON_MOVE_UNIT	                                    =	21004;		//移动建筑
	public const short ON_REMOVE_UNIT	                                =	21005;		//移除建筑

	/// <summary>
	/// Shares 20017 with ON_SYNC_AB_HTTP on the next line. Their comments tie one to the lobby HTTP
	/// service and the other to the battle HTTP service, because the number alone cannot tell them
	/// apart.
	/// </summary>
	public const short ON_SYNC_CONFIG_HTTP                              =   20017;        // 配置表更新协议  --大厅http
	/// <summary>
	/// Same value as ON_SYNC_CONFIG_HTTP, so code that receives 20017 cannot tell the two apart by
	/// number.
	/// </summary>
	public const short ON_SYNC_AB_HTTP                                  =   20017;        // AB更新协议  --战斗http

	/// <summary>
	/// Base of the 200xx lobby range. Its numbers, up to 20029, are scattered through the class:
	/// 20001 above, 20004-20007 under personal info, and 20029 under intimacy.
	/// </summary>
	public const short ON_SYNC_CONFIG									=	20000;		// 更新静态数据
	public const short ON_LOGIN											=	20002;		// 登录
	public const short ON_PROFILE_CREATED								=	20003;		// 创角
	
	/// <summary>
	/// Part of the 218xx purchase range, together with the VIP, CDKEY, PP/coin and activity
	/// purchase numbers declared in other blocks.
	/// </summary>
	public const short ON_GET_BOUGHT_GOOD								=	21802;		// 获取直冲商品购买情况


	/// <summary>
	/// The main-stage battle numbers are 21201-21209, with 21203 (ON_LOAD_STORY) declared
	/// separately further down. The hero-story block uses 21211-21215.
	/// </summary>
	public const short ON_START_BATTLE									=	21201;		// 大关战斗开战
	public const short ON_END_BATTLE									=	21202;		// 大关战斗结束
	public const short ON_QUICK_BATTLE									=	21204;		// 副本快速挑战
	public const short ON_BUY_BATTLE_COUNT								=	21205;		// 副本购买挑战次数
	public const short ON_GET_STORY_STAR_AWARD							=	21206;		// 获取星级宝箱奖励
	public const short ON_GET_STORY_AWARD								=	21207;		// 获取通关宝箱奖励
	public const short ON_START_SMALL_BATTLE							=	21208;		// 小关战斗开战
	public const short ON_END_SMALL_BATTLE								=	21209;		// 小关战斗结束
	
	/// <summary>
	/// Each side dungeon takes its own decade: 21221-21223 for the sprite dungeon, 21231-21234 for
	/// the ruins box and 21241-21244 for energy. Each runs from a load or start number to end and
	/// sweep.
	/// </summary>
	public const short ON_EIDOLON_STORY_BATTLE							=	21221;		// 小精灵副本挑战
	public const short ON_EIDOLON_STORY_BATTLE_END						=	21222;		// 小精灵副本挑战结束
	public const short ON_EIDOLON_STORY_SWEEP							=	21223;		// 小精灵副本扫荡
	
	public const short ON_LOAD_RUINS_BOX								=	21231;		// 加载遗迹秘盒
	public const short ON_RUINS_BOX_BATTLE_START						=	21232;		// 遗迹秘盒副本挑战
	public const short ON_RUINS_BOX_BATTLE_END							=	21233;		// 遗迹秘盒副本挑战结束
	public const short ON_RUINS_BOX_SWEEP								=	21234;		// 遗迹秘盒副本扫荡
	
	public const short ON_LOAD_ENERGY_STORY_INFO						=	21241;		// 加载能量关卡
	public const short ON_ENERGY_STORY_BATTLE_START						=	21242;		// 能量副本战斗开始
	public const short ON_ENERGY_STORY_BATTLE_END						=	21243;		// 能量副本战斗结束
	public const short ON_ENERGY_STORY_SWEEP							=	21244;		// 能量副本扫荡

	/// <summary>
	/// The 211xx sprite range continues in later blocks (21109-21111, 21116, 21120, 21122). Search
	/// the whole class before taking a free 211xx number.
	/// </summary>
	public const short ON_EIDOLON_SUMMON								=	21101;		// 召唤小精灵
	public const short ON_EIDOLON_ADVANCESTAR							=	21105;		// 小精灵进阶
	public const short ON_EIDOLON_ADVANCERUNE							=	21106;		// 精灵石强化
	
	public const short ON_UPGRADE_TALENT								=	21112;		//升级战机
	public const short ON_CANCEL_DISPATCH								=	21114;		//取消派遣

	/// <summary>
	/// 21115 and 21117 sit on either side of WAREHOUSE_USE_MORE_EXPPOTION (21116), which is
	/// declared in the operations block.
	/// </summary>
	public const short ON_EIDOLON_TIP_OPEN 								=	21115;		// 新小精灵开启
	public const short ON_EIDOLON_REBORN								=	21117;		// 小精灵重生
	/// <summary>
	/// 21121 is followed by ON_MEGNA_STONE_EXCHANGE (21122), which is declared near the end of the
	/// class, and then by 21123-21125 here.
	/// </summary>
	public const short ON_EIDOLON_MAX_STAR_PROP							=	21121;		// 星级上限星级属性加成
	public const short ON_EIDOLON_RUNE_UP								=	21123;		// 进阶精灵石
	public const short ON_EIDOLON_QUICK_RUNE_UP							=	21124;		// 快速进阶精灵石
	public const short ON_SKILL_UPGROUND								=	21125;		// 技能升级
	
	//============世界BOSS===============
	public const short	ON_WORLD_BOSS_PVE_LOADINFO						=   28901;      //   加载世界boss信息
	public const short	ON_WORLD_BOSS_PVE_CHALLENGE_START				=	28902;		//	挑战世界Boss开战
	public const short	ON_WORLD_BOSS_PVE_BUY_CHALLENGE_COUNT			=	28903;		//	购买世界Boss挑战次数
	public const short	ON_WORLD_BOSS_PVE_BUY_INSPIRE_COUNT				=	28904;		//	购买世界Boss鼓舞次数
	public const short	ON_WORLD_BOSS_PVE_RANKLIST						=	28905;		//	请求世界boss排行榜
	public const short	ON_WORLD_BOSS_PVE_RECEIVE_REWARD				    =   28906;      //  领取世界boss reward
	public const short  ON_ONE_KEY_RECEIVE_REWARD                       =   28907;      //  一键世界boss reward

	//==== 队伍协议
	public const short ON_SAVE_ATTACK_TEAM								=	25103;		//  保存攻击队伍
	/// <summary>
	/// Equals ON_SEND_EMBATTLE (25101), so a received 25101 matches both the defending-team save
	/// and the formation send.
	/// </summary>
	public const short ON_SAVE_DEFEND_TEAM								=	25101;		//  保存防守队伍
	/// <summary>
	/// The team saves use 25101 and 25103-25105, while 25100 is ON_GET_EMBATTLE. This makes
	/// 25100-25105 one shared range.
	/// </summary>
	public const short ON_SAVE_KEY_TEAM								    =	25105;		//  保存钥匙队伍
	/// <summary>
	/// Equals ROB_EMBATTLE_COMMAND (29103) in the rob block, so this team-save number sits inside
	/// the rob range 29100-29109.
	/// </summary>
	public const short ON_SAVE_ROB_TEAM								    =	29103;		//  保存劫镖队伍
	public const short ON_SAVE_DARK_CAVE_TEAM							=	25104;		//  保存暗黑洞穴队伍

	//==== 阵型协议
	public const short ON_GET_EMBATTLE                          		=	25100;		//  获取阵型
	/// <summary>
	/// Same value as ON_SAVE_DEFEND_TEAM, so a switch on protocol numbers cannot hold both as case
	/// labels.
	/// </summary>
	public const short ON_SEND_EMBATTLE                         		=	25101;		//  发送阵型

	/// <summary>
	/// Fills the 21203 gap in the main-stage battle sequence declared above.
	/// </summary>
	public const short ON_LOAD_STORY									=	21203;		//  副本加载大关信息
	
	// 聊天相关协议
	public const short ON_GET_CHAT                                      =   23200;       //获取聊天相关信息
	public const short ON_SEND_CHAT                                     =   23201;       //发送聊天信息
	
	/// <summary>
	/// 20011 and 20012 belong to the 200xx lobby range, between GUIDE_END (20010) and the ranking
	/// numbers 20013-20014.
	/// </summary>
	public const short ON_GET_TARGET_EMBATTLEINFO_REQUEST				=	20011;		//  获取对手的阵容信息
	public const short ON_PRAISE_PLAYER                                 =	20012;		//  点赞对手
	

	/// <summary>
	/// 21109 and 21110 sit between ON_EIDOLON_ADVANCERUNE (21106) and WAREHOUSE_USE_EXPPOTION
	/// (21111), inside the 211xx sprite range.
	/// </summary>
	public const short ON_GET_SUMMONINFO								=	21109;		//  获取召唤相关信息
	public const short ON_SUMMONACTION									=	21110;		//  召唤相关操作

	public const short ON_ENDILON_BATTLE_PREVIEW						=   21120;       //  挑战前的小精灵战力信息

	// ============ 装备 ==============
	public const short ON_GET_HEROINFO                                  =   25000;       // 获取英雄相关信息（包括英雄，英雄装备）
	public const short ON_PUTON_EQUIPMENT                               =   25001;       // 装备穿装备
	public const short ON_GETOFF_EQUIPMENT                              =   25002;       // 装备脱装备
	public const short ON_INTENSIFY_EQUIPMENT                           =   25007;       // 装备强化
	/// <summary>
	/// Equals ON_MIX_EQUIPMENT (25008) further down in the block, so a received 25008 matches both
	/// names.
	/// </summary>
	public const short ON_FUSION_EQUIPMENT                              =   25008;       // 充能装备
	public const short ON_ONEKEYINTENSIFY_EQUIPMENT                     =   25009;       // 一键强化
	public const short ON_HERO_PROMOTE                                  =   25003;       // 英雄学习技能
	public const short ON_HERO_PROMOTE_END                              =   25004;       // 英雄学习技能结束
	/// <summary>
	/// Shares 25008 with ON_FUSION_EQUIPMENT, so code that dispatches on the number cannot treat
	/// them separately.
	/// </summary>
	public const short ON_MIX_EQUIPMENT                                 =   25008;       // 装备合成
	public const short ON_HERO_PROMOTE_CLEAR_WAIT_TIME                  =   25010;       // 英雄学习技能 --清CD
	public const short ON_PROMOTE_ADD_WISH                              =   25011;       // 学习技能加愿望
	public const short ON_AUTO_PUTONEQUIPMENT                           =   25012;       // 一键装备穿戴
	public const short ON_GET_PROMOTE_BATTLE_REMAINIME                  =   25013;       // 检查技能训练战斗是否有需要保留的战力
	public const short ON_EQUIP_UPGRADE                                 =   25014;       // 装备升级
	public const short ON_EQUIP_ONEKEYINTENSIFY                         =   25015;       // 装备强化升级
	public const short ON_EQUIP_ONEKEYUPGRADE                           =   25016;       // 装备升级一键
	public const short ON_EQUIP_RECYCLE                                 =   25017;       // 装备回收
	public const short ON_EQUIP_ENCHANT                                 =   25018;       // 装备追加附魔
	public const short ON_EQUIP_REBORN                                  =   25019;       // 装备重生
	public const short ON_FASHION_DRESS                                 =   25020;       // 时装穿戴
	public const short ON_FASHION_TRAIN                                 =   25021;       // 时装养成（升级）
	/// <summary>
	/// Declared before ON_EQUIP_DEBIRS although its value, 25023, is one higher.
	/// </summary>
	public const short ON_FASHION_REBORN                                =   25023;       // 时装重生
	public const short ON_EQUIP_DEBIRS                                  =   25022;       // 装备碎片兑换
	public const short ON_CHANGE_EQUIP                                  =   25024;       // 更换装备

	// 剧情相关
	public const short ON_GET_HEROSTORYINFO                             =   21213;       // 获取英雄剧情相关信息
	public const short ON_CHALLENGE_BATTLA                              =   21211;       // 挑战剧情boss战
	public const short ON_CHALLENGE_BATTLA_END                          =   21212;       // 挑战剧情战结束
	public const short ON_HEROSTORY_GET_INFO                            =   21214;       // 获取剧情话奖励
	public const short ON_HEROSTORY_SWEEP                               =   21215;       // boss战扫荡
	
	/// <summary>
	/// Falls inside the 254xx range used by the operations block (25400, 25403, 25404,
	/// 25406-25408). No constant takes 25402 or 25405.
	/// </summary>
	public const short ON_SEND_AWAKE                                    =   25401;	     // 觉醒英雄

	// =============== 千年妖桃相关 ==================
	public const short ON_SHRINE_SELECT                                 =   25301;       // 上玩家选择千年妖桃
	public const short ON_SHRINE_GAIN                                   =   25302;       // 玩家获取千年妖桃

	// =============== 好友 =================
	public const short ON_LOAD_FRIEND_REQUEST_INFO                      =    22000;      // 加载好友请求列表
	public const short ON_LOAD_FRIEND_INFO                              =    22001;      // 加载玩家好友
	public const short ON_ASK_FOR_ADD_FRIEND                            =    22003;      // 申请好友
	public const short ON_AGREE_FRIEND_REQUEST                          =    22004;      // 同意申请
	public const short ON_REFUSE_FRIEND_REQUEST                         =    22005;      // 拒绝申请
	public const short ON_DELETE_FRIEND_RELATION                        =    22006;      // 删除好友关系
	public const short ON_SEARCH_FRIEND_BYNAME                          =    22007;      // 根据玩家名字搜索玩家
	public const short ON_LOAD_PUSH_FRIEND_LIST                         =    22008;      // 加载推送好友列表
	public const short ON_FRIENDSPLAY_BATTLE                            =    22009;      // 好友切磋
	public const short ON_FRIEND_VITALITY_SEND                          =    22010;      // 发送好友体力
	public const short ON_FRIEND_VITALITY_SEND_ALL                      =    22011;      // 一键赠送
	public const short ON_FRIEND_VITALITY_GET                           =    22012;      // 接受好友体力
	public const short ON_FRIEND_VITALITY_GET_ALL                       =    22013;      // 一键领取
	public const short ON_LOAD_FRIEND_BLACKLIST_REQUEST                 =    22014;      // 加载黑名单
	public const short ON_ADD_FRIEND_BLACKLIST                          =    22015;      // 加入黑名单
	public const short ON_REMOVE_BLACKLIST                              =    22016;      // 移除黑名单
	public const short ON_ADD_FRIEND_LIMIT                              =    22017;      // 增加好友上限
	/// <summary>
	/// Fits between ON_SYNC_CONFIG_HTTP (20017) and ON_REQUEST_OTHER_PLAYER_POS (20022) in the
	/// lobby range.
	/// </summary>
	public const short ON_GET_STRANGER_TIME                             =    20021;      // 加载陌生人信息
	// ============= 邮件 =================
	public const short ON_LOAD_MAILL_INFO                               =    22101;      // 加载玩家邮件列表
	public const short ON_SEND_MAIL                                     =    22102;      // 发送邮件
	public const short ON_READ_MAIL                                     =    22103;      // 读一封邮件
	public const short ON_DELETE_MAIL                                   =    22104;      // 删除一封邮件
	public const short ON_GET_NEW_MAIL                                  =    22105;      // 加载邮件新邮件
	public const short ON_GET_GIFT                                      =    22106;      // 领取邮件附件内容
	public const short ON_GET_ALL_MAIL                                  =    22107;      // 全部领取
	public const short ON_DELETE_ALL_MAIL                               =    22108;      // 全部删除

	// ============ 签到 ==================
	public const short ON_GET_SIGNIN_INFO                               =    25200;      // 获取签到信息
	public const short ON_GET_SIGNIN                                    =    25201;      // 玩家每天签到
	public const short ON_GET_SIGNIN_GIFT                               =    25202;       // 签到奖励领取

	// ============ 竞技场 =================
	public const short  ON_LOAD_ARENA_INFO                              =    21300;      // 加载竞技场属性
	public const short  ON_LOAD_ARENA_RANKLIST                          =    21303;      // 加载排行榜
	public const short  ON_ARENA_BATTLE_REQUEST                         =    21301;      // 竞技场挑战
	public const short  ON_ARENA_BUY_COUNT_REQUEST                      =    21305;      // 竞技场购买挑战次数
	public const short  ON_ARENA_RECORD_REVIEW                          =    21302;      // 竞技场对战回放请求
	public const short  ON_REMOVE_CD_TIME                               =    21306;      // 消除冷却时间
	public const short  ON_SET_ARENA_SIGN                               =    21307;      // 设置签名

	// ................. 排行榜 ..............
	public const short ON_LOAD_RANK_LVLIST                              =   20013;      // 请求等级排行榜
	public const short ON_LOAD_RANK_CPLIST                              =   20014;      // 请求战力排行榜
	public const short ON_LOAD_RANK_SSLIST                              =   20018;      // 请求闪石排行榜
	public const short ON_LOAD_RANK_EiLIST                              =   20019;      // 请求小精灵排行榜

	// 小精灵龙
	public const short ON_SUMMON_DRAGON                                 =   25051;      // 召唤小精灵龙
	public const short ON_ADVANCE_DRAGON                                =   25053;      // 小精灵龙进阶
	public const short ON_CHANGE_DISPATCH_DRAGON                        =   25052;      // 更换派遣小精灵
	
	// ============ 公会 =================
	public const short ON_CREATE_GUILD                                  =   23301;      // 创建公会
	public const short ON_SEARCH_GUILD_BYNAME                           =   23302;      // 搜索公会名字
	public const short ON_LOAD_GUILD_RECOMMEND_LIST_INFO                =   23303;      // 加载公会推荐列表
	/// <summary>
	/// Its description matches ON_GET_GUILD_APPLICANT_LIST, but the values differ (23320 versus
	/// 23314), so the two are separate requests by number.
	/// </summary>
	public const short ON_GET_APPLY_GUILD_LIST                          =   23320;      // 获取申请公会列表
	public const short ON_GET_GUILD_RANK_LIST                           =   23347;      // 获取公会综合排行榜
	public const short ON_APPLICATION_GUILD                             =   23305;      // 申请加入公会
	public const short ON_CHANGE_NOTICE_GUILD                           =   23316;      // 更改公会公告
	public const short ON_GET_GUILD_DONATE_BOX                          =   23348;      // 获取公会捐献宝箱
	public const short ON_GET_GUILD_APPLY_LIMIT                         =   23353;      // 获取公会自动拒绝战力要求
	public const short ON_GUILD_LEVEL_UP                                =   23354;       //升级公会
	public const short ON_GET_GUILD_APPLICANT_LIST                      =   23314;      // 获取申请公会列表
	public const short ON_AGREE_JOIN_GUILD                              =   23306;      // 同意加入公会
	public const short ON_REFUSE_JOIN_GUILD                             =   23307;      // 拒绝加入公会
	public const short ON_ALL_REFUSE_JOIN_GUILD                         =   23308;      // 全部拒绝加入公会
	public const short ON_GET_MY_GUILD                                  =   23304;      // 获取自己的公会
	public const short ON_QUIT_GUILD                                    =   23309;      // 退出公会
	public const short ON_GET_GUILD_LOG                                 =   23313;      // 获取公会日志
	public const short ON_CHANGE_GUILD_LOGO                             =   23315;      // 改变公会徽章
	public const short ON_APPOINTED_VICE_PRESIDENT                      =   23311;      // 任命副会长
	public const short ON_APPOINTED_MEMBER                              =   23312;      // 任命成员
	public const short ON_KICK_OUT_GUILD                                =   23310;      // 踢出公会
	public const short ON_ASSIGN_PRESIDENT                              =   23317;      // 禅让会长
	public const short ON_CANCEL_APPLY_GUILD                            =   23319;      // 移除申请
	public const short ON_GUILD_GET_MSG                                 =   23321;      // 获取公会聊天
	// 公会捐献
	public const short ON_GUILD_DONATE				                    =   23322;		// 执行捐献操作
	public const short ON_GUILD_TODAY_CAN_DONATE_COUNT                  =   23323;       // 获取今日可捐献次数
	// 公会膜拜
	public const short ON_GUILD_GET_WORSHIPINCENTIIVE_INFO              =   23324;       // 获取公会膜拜信息
	public const short ON_GUILD_WORSHIP				                    =   23325;		// 公会成员去膜拜
	public const short ON_GUILD_INCENTIVE			                    =   23326;		// 会长执行激励
	// 公会彩虹果
	public const short ON_GUILD_GET_RAINBOWFRUIT_INFO                   =   23327;       // 获取公会彩虹果信息
	public const short ON_GUILD_PICK_RAINBOWFRUIT		                =   23328;		// 摘果子
	// 公会-炎龙BOSS
	public const short ON_GUILD_GET_LOCKDEMON_INFO      	            =   23329;		// 获取公会-炎龙BOSS信息
	public const short ON_GUILD_JOIN_LOCKDEMON				            =   23330;		// 加入炎龙BOSS
	public const short ON_GUILD_LOCKDEMON_CALL_MEMEBER	                =   23331;		// 会长呼叫所有成员加入打炎龙BOSS
	// 公会-魔龙BOSS
	public const short ON_GUILD_GET_DARKHIT_INFO      	                =   23332;		// 获取公会-魔龙BOSS信息
	public const short ON_GUILD_BEGIN_DARKHIT_FIGHT		                =   23333;		// 发起一场魔龙BOSS战斗
	public const short ON_GUILD_DARKHIT_FIGHT_CHECK	    	            =   23334;		// 魔龙BOSS战斗校验

	public const short ON_GUILD_GET_GUILDBOSS_INFO                      =   23335;       // 获取公会boss信息
	public const short ON_GUILD_OPEN_GUILDBOSS_ACTIVITY                 =   23336;       // 开始公会boss活动
	public const short ON_GUILD_BOSS_FIGHT                              =   23337;       // 公会boss战斗

	// 公会-斗兽场
	public const short ON_GUILD_GET_GUILDFIGHT_INFO                     =   23338;		// 获取公会-斗兽场信息
	public const short ON_GUILD_FIGHT_SIGN				                =   23339;		// 斗兽场报名参赛
	public const short ON_GUILD_FIGHT_SET_DEFENCE_TEAM		            =   23340;		// 斗兽场设置防守站位
	public const short ON_GUILD_FIGHT_AUTO_SET_ALL_DEFENCE_TEAM	        =   23341;		// 斗兽场全部一键设置防守站位
	public const short ON_GUILD_FIGHT_BEGIN_FIGHT      	                =   23342;		// 斗兽场发起战斗
	public const short ON_GUILD_FIGHT_BATTLE_CHECK		                =   23343;		// 斗兽场战报校验
	public const short ON_GUILD_FIGHT_GET_BADGE_RANK_INFO 	            =   23344;		// 拿到斗兽场排名
	public const short ON_GUILD_FIGHT_GET_CITY_BADGE_INFO 	            =   23345;		// 拿到列表信息(报名府以及积分府)
	public const short ON_GUILD_FIGHT_GET_CITY_BATTLE_INFO 	            =   23346;		// 拿到府邸对战信息
	
	// ====== 公会任务 =======
    public const short ON_GUILD_TASK_INFP       						=   22605;
    public const short ON_GET_GUILD_TASK_REWARD 						=   22606;
    public const short ON_GET_TASK_FOOD_REWARD  						=   22607;

	// 公会技能
	public const short ON_GET_GUILD_SKILL_INFO							=   23349;
	public const short ON_GET_GUILD_SKILL_LEVEL							=   23350;
	public const short ON_GET_GUILD_SKILL_UP_LEVEL						=   23351;
	public const short ON_GET_GUILD_SYS_MAIL							=   23352;
      //夺取盟主
    public const short ON_USURP_EVENT							        =   23355;

	// ================ 公会有关 =================
	public const short ON_GET_GUILD_SHADOW_INFO                         =   21512;      // 获取公会最终章相关信息

	// ==============公会领地跨服战==============
    public const short ON_GET_MINE_GUILD_POINT                          =   23401;       // 获取自己公会领地信息
    public const short ON_BATTLE_GUILD_POINT_BOSS                       =   23402;       // 跨服联盟战：BOSS战
    public const short ON_GUILD_POINT_DEFENT                            =   23403;       // 播放一场自己基地的防守战
    public const short ON_GUILD_POINT_INVADE_LINEUP                     =   23404;       // 玩家进攻联盟基地前获取部分阵容信息
    public const short ON_GUILD_POINT_INVADE                            =   23405;       // 玩家跨服进攻
    public const short ON_GUILD_POINT_INVADE_IMMEDIATELY                =   23406;       // 玩家进攻基地时直接使用宝石
    public const short ON_GUILD_POINT_RECOVER                           =   23407;       // 玩家跨服协修
    public const short ON_GUILD_POINT_RECOVER_IMMEDIATELY               =   23408;       // 玩家跨服协修时直接使用宝石
    public const short ON_GUILD_POINT_GAIN                              =   23409;       // 玩家领取资源
    public const short ON_GUILD_POINT_SEEK_SOMEONE                      =   23410;       // 玩家寻找扬帆起航的玩家
    public const short ON_GUILD_POINT_SEEK                              =   23411;       // 玩家发起寻找
    public const short ON_GUILD_POINT_HELP                              =   23412;       // 玩家响应寻找
    public const short ON_GUILD_POINT_BACK_PLAY                         =   23413;       // 玩家查看进攻回放战报
    public const short ON_GUILD_POINT_RECOVER_LINEUP                    =   23414;       // 玩家进攻联盟基地前获取部分阵容信息

    public const short ON_HGUILD_POINT_RELIVE                           =   23415;       // 玩家跨服复活
    public const short ON_GUILD_POINT_REFRESH_SINGLE                    =   23416;       // 玩家跨服单独刷新挖坑的信息

	// 公会领地战
    public const short ON_GUILD_OCCUPY_RETREAT                          =   21510; 		// 进军
    public const short ON_GUILD_OCCUPY_EXIT                             =   21506;		// 撤军
    public const short ON_GUILD_OCCUPY_LOG                              =   21507;		// 查看进攻战报
    public const short ON_GUILD_OCCUPY_LOG_DETAIL                       =   21508;		// 播放进攻战报
    public const short ON_GUILD_OCCUPY_PART                             =   21509;			// 计算奖励
    public const short ON_GUILD_OCCUPY_PART_POOL                        =   21504;          // 获取部分资源池
    public const short ON_GUILD_OCCUPY_BATTLE                           =   21505;			// 攻占战斗
    public const short ON_GUILD_OCCUPY_REMOVE_CD_TIME                   =   21511;     //消除cd时间
    public const short ON_GUILD_OCCUPY_INFO                             =   21518;     //联盟领地增值信息

	// 变更阵容
	public const short ON_CHANGE_TEAM_LIST								=	21513;		// 一键保存备阵

	// ---------------- 假老虎机 ----------------
	public const short ON_FAKEMAGICIAN_GET_INFO                         =   28700;      // 获取玩家相关信息
	public const short ON_FAKEMAGICIAN_USE_MAGICCRYSTAL                 =   28701;      // 使用魔力水晶随机摇出技能
	public const short ON_FAKEMAGICIAN_MAKE_WISH                        =   28702;      // 放愿望


	// ---------------- 我爱点赞 ------------------
	public const short  ON_ADD_EIDOLON_EVALUATE                         =   501;        // 发送评论信息
	public const short  ON_GET_EIDOLON_EVALUATE_LIST                    =   502;        // 获取评论列表
	public const short  ON_ADD_PRAISE_AND_TREAD                         =   503;        // 评论点赞和踩


	// ---------------- 直冲-幸运宝箱 ------------------
	public const short ON_GET_STORE_ITEM_INFO							=	22500;		// 获取商店道具信息
	public const short ON_BUY_STORE_ITEM								=	22501;		// 购买商店道具

	public const short ON_REFRESH_STORE_ITEM							=	22502;		// 刷新商店道具列表
	public const short ON_BUY_HS_STORE_ITEM								=	22503;		// 购买隐藏示商店的道具
	public const short ON_BUY_SHOP_EQUIP								=	22505;		// 购买周常商人装备

	public const short ON_BUY_STONE_SHOP_ITEM                           =   22506;      // 购买第4商店的石头
	public const short ON_GET_STONE_SHOP_ITEM                           =   22507;      // 获取第4家商店的石头数据
	public const short ON_REFRESH_STONE_SHOP_ITEM                       =   22508;      // 第4家商店使用材料或者payType刷新石头

    //==================== 个人 ============================
	public const short ON_GET_UNLOCK_ICONS								=	20004;		// 拉去解锁头像列表
	public const short ON_UNLOCK_ICONS									=	20005;		// 解锁头像
	public const short ON_MODIFY_HEAD									=	20006;		// 设置头像
	public const short ON_MODIFY_NAME									=	20007;		// 改名
	public const short ON_SEND_PROBLEM                                  =   20009;		// 问题反馈和游戏评价
	
	// ================= 玩家成就Achievement系统 ==================
	public const short ON_LOOK_ACHIEVEMENT_PROGRESS                     =   27000;      // 查看玩家成就进度
	public const short ON_GET_ACHIEVEMENT_REWARD                        =   27001;      // 获取成就对应的奖励

	public const short ON_GET_MAINTASK_REWARD                           =   27002;      // 获取主线任务指引

	/// <summary>
	/// 28001 is the only 280xx number in the class.
	/// </summary>
	public const short ON_LOAD_MAINTASK_INFO                            =   28001;      // 主线任务

	//==================== 跑马灯 ============================
	public const short ADD_MESSAGE_BOARD_NEWS                           =   28100;       // 增加玩家自己的消息
	public const short CLEAR_MESSAGE_BOARD_NEWS                         =   28101;       // 清空玩家自己的消息
	public const short DELETE_MESSAGE_BOARD_NEWS                        =   28102;       // 删除一条消息
	public const short LOAD_MESSAGE_BOARD_NEWS                          =   28103;       // 加载消息
	public const short SET_MESSAGE_BOARD_PERMISSION                     =   28104;       // 设置消息权限
	/// <summary>
	/// The names ending in EVENT_ID still draw from the same short numbering as the other
	/// constants.
	/// </summary>
	public const short SEND_FLOWER_EVENT_ID                      		=   28105;		 //	赠送鲜花
	public const short SHOW_PLAYER_EVENT_ID                              =   28106;		 //显示鲜花
	public const short REQUEST_CONTROLLER_EVENT_ID                       =   28107;		 //请求鲜花控制
	public const short REQUEST_FLOWER_DATA_EVENT_ID                      =   28108;		 //请求鲜花数据
	public const short SEND_SIGNTURE_EVENT_ID                            =   28109;

	// ================== 每日目标 ============================
	public const short LOAD_EVERYDAYTASK_INFO                           =   22600;       // 加载每日目标任务信息
	public const short GET_EVERYDAYTASK_REWARD                          =   22603;       // 领取指定的每日目标完成奖励
	public const short GET_EVERYBOX_REWARD                              =   22604;       // 领取每日目标当天的奖励
	
	// 每日目标离线补偿
	public const short OFFLINE_WELFARE_GET_REWARD                           =   22608;       // 领取目标离线补偿奖励
	public const short OFFLINE_TASK_INFO_ID                                 =   22609;
	public const short OFFLINE_TASK_GET_REWARD                              =   22610;
	
	// ==================== 引导 ==========================
	public const short GUIDE_END                                        	=   20010;       // 引导结束通知

	/// <summary>
	/// 23011-23013 start the second run of activity numbers, which continues through 23027 across
	/// the blocks below.
	/// </summary>
	public const short OTHER_ACTIVITY_GET_OPEN_EVENT_ID					=	23011;		// 活动详情请求返回已开启的活动ID
	public const short OTHER_ACTIVITY_GET_VENT_DETAILS					=	23012;		// 活动详情
	public const short OTHER_ACTIVITY_GET_REWARD						=	23013;		// 活动奖励详情

	//----------直冲，等级礼包， 优惠礼包
	public const short ACTIVITY_BUYPAYBACK								=	21813;		// 购买返利活动	
	public const short ACTIVITY_RECEIVE									=	23003;		// 领取活动奖励
	public const short ACTIVITY_RECEIVE_STAND							=	21811;		// 领取战力奖励
	public const short ACTIVITY_LOAD									=	23002;		// 加载活动信息
	public const short ACTIVITY_FIRST_PAY_INFO							=	23004;		// 首冲奖励请求
	public const short ACTIVITY_FIRST_PAY_REWARD						=	23005;		// 首冲奖励领取

	/// <summary>
	/// 21814-21816 end the 218xx purchase range; together with 21810-21813 they form an unbroken
	/// run.
	/// </summary>
	public const short ACTIVITY_MONTH_CARD_REWARD						=	21814;		// 月卡奖励领取
	public const short ACTIVITY_FINAL_CARD_REWARD						=	21815;		// 至尊卡奖励领取
	public const short ACTIVITY_EVERY_BODY_BUY_REWARD					=	21816;		// 全民直冲计数奖励领取
	/// <summary>
	/// The 271xx range holds only these three numbers.
	/// </summary>
	public const short ACTIVITY_NP_DATA									=	27100;      // 新手冲刺活动
	public const short ACTIVITY_NP_RECE_TASK							=	27101;      // 领取任务奖励
	public const short ACTIVITY_NP_RECE_ALL_TASK						=	27102;      // 领取任务奖励

	public const short ACTIVITY_OFFER_GIFT_INFO							=	23006;		// 请求优惠礼包活动信息
	public const short ACTIVITY_BUY_OFFER_GIFT							=	23007;		// 请求购买优惠礼包


	//  :::::::::::::::::::::::::::::::::::: 夏日购点 :::::::::::::::::::::::::::::::::::::::::
	public const short ACTIVITY_SUMMER_ONE_ARM                           = 23023;    // 单笔欢乐购
	public const short ACTIVITY_SUMMER_DAY_CHARGE                        = 23024;    // 单日欢乐购


	//  :::::::::::::::::::::::::::::::: 节日活动 :::::::::::::::::::::::::::::::::::::::::
	public const short FESTIVAL_REQUEST_DATA							= 	23016;		// 请求节日活动界面数据
	public const short FESTIVAL_GET_REWARD                              =   23017;      // 拿取节日活动任务奖励
	public const short FESTIVAL_EXCHANGE_REWARD                         =   23018;      // 兑换节日活动
	public const short FESTIVAL_EXCHANGE_DATA                           =   23019;      // 兑换活动数据


	// :::::::::::::::::::::::::::::::::::::::::: 哪里都是一号 ++++++++++++++++++++++++++++++++++++++++++++++++ //
	public const short SNAP_UP_BUY                                      =   23021;      // 哪有都是一号商品购买

	public const short ON_OTHER_EXCHANGE								= 	23022;		// 其他兑换
	public const short ON_MATERIAL_EXCHANGE								=	23025;		//材料兑换
	
	// ================= 商会相关接口协议 Start =================
	public const short LOAD_CONSORTIUM_INFO                             =   28500;       // 加载玩家的商会数据
	public const short UP_BUSINESSMAN_LEVEL                             =   28501;       // 请求商会升级
	public const short ESCORT_GOODS                                     =   28502;       // 发车运镖
	public const short SEARCH_PLUNDER_OBJ                               =   28503;       // 寻找劫镖目标
	public const short PLUNDER_BATTLE_BEGIN                             =   28504;       // 劫镖战斗开始
	public const short PLUNDER_BATTLE_VERIFY                            =   28505;       // 劫镖战斗结束验证
	public const short GET_ESCORT_REWARD_INFO                           =   28506;       // 获取运镖奖励信息
	public const short LOOK_LOG_RECORD                                  =   28507;       // 查看日志记录详情
	public const short PLAYBACK_BATTLE                                  =   28508;       // 回放战报
	public const short IMMEDIATELY_FINISH                               =   28509;       // 立即完成

	// ================== 活动相关 =====================
	public const short TIME_LIMIT_ON_BUY_OPRATION                       =   23014;       // 限时活动购买
	public const short TIME_LIMIT_ON_INIT_PANEL_INFO                    =   23015;       // 限时活动信息
	public const short TIME_LIMIT_ON_GET_BOX                            =   23020;       // 获取限时活动宝箱
	// ================== Start （经营） =====================
	public const short GET_SPRING_INFO									=   25408;		 // 获取灵泉加速相关信息
	public const short FIX_SPRING_INFO									=   25400;		 // 修复装备, 加速灵泉相关协议

	/// <summary>
	/// The warehouse sale numbers are 28300-28304. The two exp-potion numbers after them, 21111 and
	/// 21116, come from the 211xx sprite range.
	/// </summary>
	public const short SELL_WAREHOUSE_ORDINARY_ITEM                     =   28300;
	public const short SELL_TEMP_ITEM                                   =   28301;
	public const short SINGLE_TEMP_TO_NORMAL                            =   28302;
	public const short ALL_TEMP_TO_NORMAL                               =   28303;
	public const short ALL_TEMP_ITEM_SELL                               =   28304;
	public const short WAREHOUSE_USE_EXPPOTION                          =   21111;
	public const short WAREHOUSE_USE_MORE_EXPPOTION                     =   21116;

	/// <summary>
	/// The shadow island numbers run 28400-28410 but are declared out of order.
	/// </summary>
	public const short SHADOWISLAND_LOAD_INFO                           =   28400;
	public const short SHADOWISLAND_LOAD_CPID                           =   28406;
	public const short SHADOWISLAND_UPDATE_EMBATTLE                     =   28401;
	public const short SHADOWISLAND_OPEN_CHEST                          =   28404;
	public const short SHADOWISLAND_BEGIN_FIGHT                         =   28402;
	public const short SHADOWISLAND_END_FIGHT                           =   28403;
	public const short SHADOWISLAND_RESET                               =   28405;
	public const short SHADOWISLAND_BUY_RESET                           =   28407;
	public const short SHADOWISLAND_RANK                                =   28408;
	public const short SHADOWISLAND_SWEEP_LEVEL                         =   28409;
	public const short SHADOWISLAND_GET_ALL                             =   28410;

	/// <summary>
	/// The grapple numbers run in sequence from 28801 to 28808.
	/// </summary>
	public const short GRAPPLE_BATTLE_START                             =   28801;
	public const short GRAPPLE_ENEMYS_INFO                              =   28802;
	public const short GRAPPLE_QUICK_CD_TIME                            =   28803;
	public const short GRAPPLE_BUY_BATTLE_COUNT                         =   28804;
	public const short GRAPPLE_BATTLE_RECORD                            =   28805;
	public const short GRAPPLE_LOAD_TOP_PLAYER                          =   28806;
	public const short GRAPPLE_EM_BATTLE                                =   28807;
	public const short GRAPPLE_LOAD_INFO                                =   28808;

	/// <summary>
	/// 25403-25407 without 25405, inside the 254xx range.
	/// </summary>
	public const short ON_SEND_OR_BACK                                  =   25403;
	public const short ON_GOLD_GET_COIN                                 =   25404;
	public const short ON_SEND_OR_BACK_MACROTIA                         =   25406;
	public const short ON_MACROTIA_GET_COIN                             =   25407;

	/// <summary>
	/// The 218xx purchase numbers 21803-21806 and 21808; 21807 is ON_BUY_VIP_GIFT near the top.
	/// </summary>
	public const short ON_LOAD_PP_INFO                                  =   21803;
	public const short ON_BUY_PP_COMMOND                                =   21804;
	public const short ON_BUY_HSC_COMMOND                               =   21808;
	public const short ON_LOAD_COIN_INFO                                =   21805;
	public const short ON_BUY_COIN_COMMAND                              =   21806;

	// ================== End （经营） =====================

	public const short ROB_GO_COMMAND                                   =   29100;
	public const short ROB_SELECT_BUY_COMMAND                           =   29101;
	public const short ROB_REFRESH_COMMAND                              =   29102;
	/// <summary>
	/// Equals ON_SAVE_ROB_TEAM (29103), so a received 29103 matches both names.
	/// </summary>
	public const short ROB_EMBATTLE_COMMAND                             =   29103;
	public const short ROB_START_GO_COMMAND                             =   29104;
	public const short ROB_GET_REAWAR_COMMAND                           =   29105;
	public const short ROB_MAP_INFO                                     =   29106;
	public const short ROB_BATTLE_FIGHT                                 =   29107;
	public const short ROB_RECORD_GET                                   =   29108;
	public const short ROB_FIGHT_ADD                                    =   29109;

	/// <summary>
	/// The dark cave numbers run in sequence from 29000 to 29010.
	/// </summary>
	public const short DARK_CAVE_LOAD_INFO                              =   29000;
	public const short DARK_CAVE_BUY_RESET_COUNT                        =   29001;
	public const short DARK_CAVE_LOAD_BATTLE_INFO                       =   29002;
	public const short DARK_CAVE_ON_BATTLE                              =   29003;
	public const short DARK_CAVE_ON_RESET                               =   29004;
	public const short DARK_CAVE_ON_GET_REWARD                          =   29005;
	public const short DARK_CAVE_LOAD_RANK                              =   29006;
	public const short DARK_CAVE_AUTO_SWEEP                             =   29007;
	public const short DARK_CAVE_CANCLE_SWEEP                           =   29008;
	public const short DARK_CAVE_FINISH_SWEEP                           =   29009;
	public const short DARK_CAVE_ON_LOAD_ENEMY                          =   29010;

	/// <summary>
	/// 29110-29113 continue directly after the rob range.
	/// </summary>
	public const short ON_FISH_START                                    =   29110;
	public const short ON_FISH_COMMIT                                   =   29111;
	public const short ON_FISH_RANK                                     =   29112;
	public const short ON_FISH_GUILD_RANK                               =   29113;

	/// <summary>
	/// Fills 21122 in the 211xx sprite range, between 21121 and 21123.
	/// </summary>
	public const short ON_MEGNA_STONE_EXCHANGE                          =   21122;

	/// <summary>
	/// The nightmare numbers lie between 29700 and 29724. No constant takes 29702, 29705-29708,
	/// 29713-29715 or 29717.
	/// </summary>
	public const short ON_NIGHTMARE_CREATE_TEAM                         =   29700;
	public const short ON_NIGHTMARE_LOAD_TEAM_LIST                      =   29701;
	public const short ON_NIGHTMARE_CHANGE_READY_STATE                  =   29703;
	public const short ON_NIGHTMARE_LEAVE_TEAM                          =   29704;
	public const short ON_NIGHTMARE_LOAD_CAN_INVITE_FRIEND              =   29709;
	public const short ON_NIGHTMARE_SEND_INVITE_TO_FRIEND               =   29710;
	public const short ON_NIGHTMARE_CHECK_INVITE                        =   29711;
	public const short ON_NIGHTMARE_JOIN_FLOOR                          =   29712;
	public const short ON_NIGHTMARE_LOAD_TEAM                           =   29716;
	public const short ON_NIGHTMARE_START_BATTLE                        =   29718;
	public const short ON_NIGHTMARE_IN_PREPARE_STATE                    =   29719;
	public const short ON_NIGHTMARE_EMBATTLE_UPDATE                     =   29720;
	public const short ON_NIGHTMARE_GET_REWARD                          =   29721;
	public const short ON_NIGHTMARE_SINGLE_BATTLE                       =   29722;
	public const short ON_NIGHTMARE_BUY_COUNT                           =   29723;
	public const short ON_NIGHTMARE_SINGLE_END_CALL                     =   29724;

	/// <summary>
	/// The ornament numbers run in sequence from 29801 to 29812.
	/// </summary>
	public const short ON_COMPOSE_ORNAMENT                              =   29801;
	public const short ON_DRESS_ORNAMENT                                =   29802;
	public const short ON_PUT_OFF_ORNAMENT                              =   29803;
	public const short ON_LOAD_ORNAMENT_FRAGMENT                        =   29804;
	public const short ON_LOAD_CAN_ROB_ENEMY                            =   29805;
	public const short ON_ROB_FRAGMENT                                  =   29806;
	public const short ON_PROTECT_FOR_BATTLE                            =   29807;
	public const short ON_BUY_ROB_TIME                                  =   29808;
	public const short ON_ADVANCE_ORNAMENT                              =   29809;
	public const short ON_FUSION_ORNAMENT                               =   29810;
	public const short ON_RECYCLE_ORNAMENT                              =   29811;
	public const short ON_REQUEST_PICENUM                               =   29812;

	/// <summary>
	/// 20022-20027 in the lobby range, with 20023 declared before 20022.
	/// </summary>
	public const short ON_UP_POS_TO_SERVER                              =   20023;
	public const short ON_REQUEST_OTHER_PLAYER_POS                      =   20022;
	public const short ON_UP_FOLLOWER_ID                                =   20024;
	public const short ON_APP_SHARE_SUCCESS                             =   20025;
	public const short ON_APP_SHARE_RECV_REWARD                         =   20026;
	public const short ON_GIFT_BOX_ITEM                                 =   20027;

	/// <summary>
	/// 29901-29903 are the only 299xx numbers in the class.
	/// </summary>
	public const short QEQUEST_HONOR_PROGRESS                           =   29901;
	public const short UNLOCK_HONOR_USE_ITEM                            =   29902;
	public const short HERO_HONOR_USER_ID                               =   29903;

	/// <summary>
	/// 20028 sits between ON_GIFT_BOX_ITEM (20027) and ON_SET_TITLE_TYPE (20029).
	/// </summary>
	public const short REQUEST_POPULARITY_RANK_EVENT_ID                 =   20028;

	// +++++++++++++++++++++++++++++++++++++++++++++//
	public const short EXPLORE_LOAD                                     =   28200;      // 加载探险
	public const short EXPLORE_ACTION                                   =   28201;      // 抽取奇遇
	public const short EXPLORE_STATE                                    =   28203;      // 展示探险
	public const short EXPLORE_BUY                                      =   28204;      // 购买探险次数
	public const short EXPLORE_END_BATTLE                               =   28202;      // 探险战斗结束

	/// <summary>
	/// The intimacy numbers continue the 281xx range from 28110 to 28117. The title setting just
	/// below uses 20029 from the lobby range.
	/// </summary>
	public const short ON_EXCHANGE_INTIMACY_MATERIAL                    =   28110;       // 兑换亲密关系素材
	public const short ON_PROPOSE_REQUEST                               =   28111;       // 催婚请求
	public const short ON_DEAL_PROPOSE_REQUEST                          =   28112;       // 催婚处理请求
	public const short ON_RING_LEVEL_UP_REQUEST                         =   28113;       // 直接提升到某个星级的请求
	public const short ON_ADD_RING_POINT_REQUEST                        =   28114;       // 增加结婚星级的请求
	public const short ON_RESET_RING_POINT_REQUEST                      =   28115;       // 似水流年消耗金刚石重置
	public const short ON_INTIMACY_REQUEST                              =   28116;       // 亲密关系基础信息
	public const short ON_DIVORCE                                       =   28117;       // 离婚
	public const short ON_SET_TITLE_TYPE                                =   20029;       // 选择称号类型

	public const short SEND_RED_PACKET                                  =   28118;     // 发给线下7人红包（亲密度）
	public const short GET_RED_PACKET                                   =   28119;     // 领取线下7人红包（亲密度）
	/// <summary>
	/// 28118-28120 end the 281xx run that starts at 28100.
	/// </summary>
	public const short RED_PACKET_LOG                                   =       28120;     // 抢亲密度红包界面日志信息

	/// <summary>
	/// 22611 closes the 226xx daily-goal range.
	/// </summary>
	public const short GET_MARRIED_TASK_REWARD                          =   22611;     // 获取情侣任务奖励

	// :::::::::::::::::::::::::::::::: 荣耀战场 :::::::::::::::::::::::::::::::::::::::
	public const short BATTLE_OF_HONOR_SIGN_UP                          =   30000;      // 加入群
	public const short BATTLE_OF_HONOR_LOAD                             =   30001;      // 加载荣耀战场
	public const short BATTLE_OF_HONOR_BET                              =   30002;      // 荣耀战场下注
	public const short BATTLE_OF_HONOR_LASTSESSION                      =   30003;      // 荣耀战场上次战斗
	public const short BATTLE_OF_HONOR_MY_BATTLES                       =   30004;      // 荣耀战场我打过的战斗
	public const short BATTLE_OF_HONOR_CALL_BATTLE                      =   30005;      // 荣耀战场调用别人打过的回放

	// :::::::::::::::::::::::::::::::: 圣器系统 :::::::::::::::::::::::::::::::::::::::
	public const short ARTIFACT_LEVEL_UP                                =   30101;      // 强化圣器
	public const short ARTIFACT_STAR_UP                                 =   30102;      // 升星圣器
	public const short ARTIFACT_STEP_UP                                 =   30103;      // 进阶圣器
	public const short ARTIFACT_ASSIST                                  =   30104;      // 协助英雄
	public const short ARTIFACT_LINEUP                                  =   30105;      // 圣器阵容  
	public const short ARTIFACT_SUMMON                                  =   30106;      // 招唤圣器  
	public const short ARTIFACT_RECYCLE                                 =   30107;      // 圣器回收

	// :::::::::::::::::::::::::::::::: 战力相关的接口 :::::::::::::::::::::::::::::::::::::::
	public const short ON_GET_BATTLE_POWER_REWARD                       =   23026;      // 战力宝箱奖励
	public const short ON_LOAD_RANK_BATTLE                              =   23027;      // 获取战力排行榜

}
