/*
 * Reads a reply's command and status code as integers, without checking for a missing field.
 */
using UnityEngine;

public class NetUtility
{
    public static int GetCommand(JsonValue json)
    {
        return json.Get(NetStatus.COMMAND).GetInt();
    }

    public static int GetStatusCode(JsonValue json)
    {
        return json.Get(NetStatus.ON_STATUS_CODE).GetInt();
    }

}
