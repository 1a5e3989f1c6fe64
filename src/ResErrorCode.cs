/// <summary>
/// Two result codes, res_sync_normal at 0 and res_sync_time_out at 1.
/// </summary>
public enum ResErrorCode
{
	res_sync_normal,
	res_sync_time_out,
}
