/*
 * Routes a server reply to the one handler registered for its status code.
 */
using System.Collections.Generic;

public class NetStatusHandler
{
    Dictionary<int, NetStatusItemHandler> handlers_ = new Dictionary<int, NetStatusItemHandler>();

    public void AddItemHandler(NetStatusItemHandler itemHandler)
    {
        // Registering a second handler with the same code replaces the first;
        // NetStatusItemHandler.AddFun attaches extra callbacks to one code instead.
        handlers_[itemHandler.GetStatusCode()] = itemHandler;
    }

    public bool Response(JsonValue json)
    {
        // When the sc field is missing, the lookup uses -1, so such replies reach an UNKNOW_ERROR
        // handler if one is registered.
        int code = -1;
        if (!json.Get(NetStatus.ON_STATUS_CODE).IsNull())
        {
            code = json.Get(NetStatus.ON_STATUS_CODE).GetInt();
        }
        if (handlers_.ContainsKey(code))
        {
            NetStatusItemHandler itemHandler = handlers_[code];
            itemHandler.Execute(json);
            return true;
        }
        // False means no handler claimed the code, for example a SUCCESS reply when nothing is
        // registered for 0.
        return false;
    }

    public NetStatusItemHandler GetItemHandler(int statusCode)
    {
        NetStatusItemHandler itemHandler = null;
        if (handlers_.TryGetValue(statusCode, out itemHandler))
        {
            return itemHandler;
        }
        return null;
    }
}
