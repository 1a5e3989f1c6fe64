public enum RequestCommandId
{
    GAMER_CHANGE_POINT,
}
