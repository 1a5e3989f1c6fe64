/// <summary>
/// Status codes with fixed values: two negative error codes and ERR_STATUS at 1015.
/// </summary>
public enum StatusCodeError
{
	ERR_UNKNOWN = -1,
	ERR_USER_HAS_LOGINED = -3,
	ERR_STATUS = 1015,
}
