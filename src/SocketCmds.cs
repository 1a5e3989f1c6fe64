/// <summary>
/// CheckRecharge is 0; the other two take their values from NetProtocol constants.
/// </summary>
public enum SocketCmds
{
    CheckRecharge,
    GalrotraPay = NetProtocol.ON_GET_ORDER_NO,
    SDKErrorLog = NetProtocol.ON_LOG,
}
