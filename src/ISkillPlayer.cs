/// <summary>
/// 技能播放器接口
/// </summary>
public interface ISkillPlayer
{
	/// <summary>
	/// 获取技能速度比例
	/// 技能作用时间 = 基础作用时间/技能速度比例
	/// </summary>
	float GetSkillSpeedRate();
}
