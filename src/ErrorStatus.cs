/// <summary>
/// String constants naming two failure reasons: connection timeout and server maintenance.
/// </summary>
public class ErrorStatus {

	//失败原因
	public const string ON_TIMEOUT					=	"server_timeout";	// 连接超时
	public const string ON_SERVER_MAINTAIN			=	"server_maintain";	// 服务器维护中

}
