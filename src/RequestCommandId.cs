/// <summary>
/// Maps GAMER_CHANGE_POINT onto the NetProtocol.ON_UP_POS_TO_SERVER command value.
/// </summary>
public enum RequestCommandId
{
    GAMER_CHANGE_POINT = NetProtocol.ON_UP_POS_TO_SERVER,
}
