/*
 * Defines the string keys for the fields of JSON messages exchanged with the server.
 * NetStatusHandler, NetUtility and SimpleCallableHandler read the status code, command and error
 * message through these keys, so each value must match the server's field name exactly.
 */
using UnityEngine;

/// <summary>
/// 服务器返回状态常量
/// </summary>
public class NetStatus
{
	/// <summary>
	/// NetStatusHandler.Response and NetUtility.GetStatusCode read this key as an integer, and
	/// SimpleCallableHandler.Error writes NET_ERROR under it.
	/// </summary>
	public const string ON_STATUS_CODE = "sc";	// 状态码
	public const string ON_SIGN = "sign";	// 服务端签名
    /// <summary>
    /// SimpleCallableHandler.Error puts text here that LanguageManager has already translated.
    /// </summary>
    public const string ON_ERROR_MSG = "errorMsg";	// 用于传递错误消息字符串
    public const string LANGUAGE = "lang";
    public const string CHANNEL = "channel";
    /// <summary>
    /// NetUtility.GetCommand reads this key as an integer.
    /// </summary>
    public const string COMMAND = "command";

    public const string ROOT = "root";

	public const string GAME_PROFILE_ID = "gpId";	//游戏玩家ID
	public const string FRIEND_GAME_PROFILE_ID = "fGpId";	//游戏玩家ID

    public const string MAC_ADDRESS = "mac";	//移动设备在每次登录需要上传设备mac地址
 	public const string OPID = "opId";//第三方平台账号的ID号，区分不同平台的账号登录

    public const string PLATFORM_ID = "p";//渠道id

    public const string PACKAGE_FLAG = "pf";	// 玩家数据包标识

    public const string COIN = "coin"; //通用游戏货币
    public const string MONEY = "money"; //通用游戏货币
    public const string REPUTE = "repute";//声望
    public const string EXP = "exp";//EXP
    public const string PP = "pp";	// 远征点
    public const string SOCIETY_FAME = "societyFame"; //社团名望
    public const string SOCIETY_DEVOTE = "societyDevote";//社团贡献
	

    /// <summary>
    /// The ADD_ keys here pair with the COST_ keys below for each resource, for example ADD_PP with
    /// COST_PP.
    /// </summary>
    public const string ADD_COIN = "addCoin";//增加金钱
    public const string ADD_MONEY = "addMoney";//增加游戏币
    public const string ADD_REPUTE = "addRepute";
    public const string ADD_PP = "addPp";//增加远征点

    public const string COST_COIN = "costCoin";//消耗金钱
    public const string COST_MONEY = "costMoney";//消耗游戏币
    public const string COST_REPUTE = "costRepute";//消耗声望
    public const string COST_PP = "costPp";//消耗远征点

    public const string ADD_FAME = "addFame";//增加社团名望
    public const string ADD_DEVOTE = "addDevote";//增加社团贡献
    public const string ADD_EXP = "addExp";//经验
	
	public const string REWARD_INFO = "rewardInfo";//任务奖励
	public const string COST_INFO = "costInfo";//花费
	
	public const string VIP_REWARD_INFO = "vipRewardInfo";
    //抽将变水手的物品
    public const string TRANSFORMAT_INFO = "transformatInfo";
    //副本掉落物品
    public const string DROP_INFO = "dropInfo";
    //购买物品价格对比
    public const string VIP_COST = "buyCostInfo";
    public const string VIP_COST_NORMAL = "buyNormalCostInfo";
	//船长装备
	public const string ADD_HEROEQUIPMENT_INFO = "addHeroEquipments";
	public const string COST_HEROEQUIPMENT_INFO = "costHeroEquipments";
	//增加饰品信息
	public const string ADD_ORNAMENT_INFO = "addOrnaments";
	public const string COST_ORNAMENT_INFO = "costOrnaments";
	//抽卡 得到精灵信息
	public const string ADD_EIDOLON_INFO = "addEidolons";
	//抽卡 得到多余的精灵
	public const string ADD_EXIST_EIDOLON_INFO = "addExistEidolons";
	//增加重复时装
	public const string ADD_EXIST_FASHIONS = "addExistFashions";
	//抽卡 得到时装
	public const string ADD_FASHION = "addFashions";
	//增加小游戏抽卡得分
	public const string ADD_SCORE = "addScore";
	//消耗得分
	public const string COST_SCORE = "costScore";
	//消耗名望
	public const string COST_FAME = "costFame";
	//消耗贡献
	public const string COST_DEVOTE = "costDevote";
    //统计任务奖励
    public const string TOTAL_REWARD_INFO = "totalRewardInfo";

    /// <summary>
    /// Ornament pieces have their own key, separate from ADD_ORNAMENT_INFO, which carries whole
    /// ornaments.
    /// </summary>
    public const string ADD_ORNAMENT_PIECES = "addOrnamentPieces";

}
