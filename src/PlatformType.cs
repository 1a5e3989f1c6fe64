/// <summary>
/// Nine platform targets, with UnityEditor first at value 0.
/// </summary>
public enum PlatformType
{
	UnityEditor,
	Galrotra,
	Mzyw,
	Yijie,
	Kaopu,
	BJThailand,
	Indonesia,
	BJHome,
	Zhiyou,
}
