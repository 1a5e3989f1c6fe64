/*
 * Wraps delegates in objects so callers can pass a result to a single Call method. Each C#
 * subclass holds a JSON, texture or GameObject delegate, forwards Call to it, and does nothing
 * when that delegate is null. Of the base classes, the texture and GameObject ones ignore Call,
 * and the JSON one only writes a log line.
 */
using UnityEngine;

public class CSharpCallbackFun : CallbackFun
{
    private SystemDelegate.NetDelegate netDelegate_;

    public CSharpCallbackFun(SystemDelegate.NetDelegate netDelegate)
    {
        netDelegate_ = netDelegate;
    }

    override public void Call(JsonValue json)
    {
        if (netDelegate_ != null)
        {
            netDelegate_(json);
        }
    }
}

public class CSharpTextureCallbackFun : TextureCallbackFun
{
    private SystemDelegate.TexDelegate texDelegate_;

    public CSharpTextureCallbackFun(SystemDelegate.TexDelegate texDelegate)
    {
        texDelegate_ = texDelegate;
    }

    override public void Call(Texture2D tex)
    {
        if (texDelegate_ != null)
        {
            texDelegate_(tex);
        }
    }
}

public class CSharpGameObjectCallbackFun : GameObjectCallbackFun
{
    private SystemDelegate.GoDelegate goDelegate_;

    public CSharpGameObjectCallbackFun(SystemDelegate.GoDelegate goDelegate)
    {
        goDelegate_ = goDelegate;
    }

    override public void Call(GameObject go)
    {
        if (goDelegate_ != null)
        {
            goDelegate_(go);
        }
    }
}

public class CallbackFun
{
    public CallbackFun()
    {

    }

    /// <summary>
    /// Runs only when a subclass doesn't override Call; the JSON is dropped after logging.
    /// </summary>
    public virtual void Call(JsonValue json)
    {
        BJDebug.Log("callback fun upper");
    }
}

public class GameObjectCallbackFun
{
    public GameObjectCallbackFun()
    {

    }

    public virtual void Call(GameObject go)
    {

    }
}

public class TextureCallbackFun
{
    public TextureCallbackFun()
    {

    }

    public virtual void Call(Texture2D tex)
    {

    }
}
