/*
 * Loads images and character prefabs for explore scenes. The string overload puts a named texture
 * on a UITexture. If the object has no UITexture, it sets a sprite name on its UISprite and swaps
 * the atlas only when needed. The int overload maps an id to a "Charactor/player..." resource path
 * and adds that prefab as a child on the parent's layer.
 */
using UnityEngine;
using System;

namespace Base
{
public class ExploreResUtility   {
    private const string TEAM_OBJECT_PATH	= "Charactor/";
    private const string TEAM_OBJECT_PR		= "player";
    private const int emptyPlayerId = 0;
    private const int heroIdPara = 1000;

    public static void Load(GameObject obj, string name,string atlas)
    {
        // An empty name leaves the object unchanged.
        if (name.Equals(string.Empty))
            return;
        UITexture mUITexture = obj.GetComponent<UITexture>();
        if (mUITexture != null)
        {
            SetTexture(mUITexture, name);
        }
        else
        {
            UISprite mUISprite = obj.GetComponent<UISprite>();
            SetSprite(mUISprite, atlas, name);
        }
    }

    public static void SetTexture(UITexture t, string name)
    {
        t.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(name, ".png");
    }
    /// <summary>
    /// 切换Atlas需要注意效用智能替换
    /// </summary>
    public static void SetSprite(UISprite sprite,string atlas, string spriteName)
    {
        // An empty atlas name, or one matching the current atlas, keeps the current atlas and
        // changes only the sprite name.
        if (atlas.Equals(string.Empty) || sprite.atlas.name.Equals(atlas))
        {
            sprite.spriteName = spriteName;
            BJDebug.Log("return");
            return;
        } 
        sprite.atlas = AssetBundleLoad.Instance.LoadObject<UIAtlas>(atlas, ".prefab");
        sprite.spriteName = spriteName;
    }
    private static string GetTeamObjectPath(int id)
    {
        if (id >= 70000 || id == emptyPlayerId)
        {
            // Example: id 70000 gives "Charactor/player70000" and id 0 gives "Charactor/player0".
            return string.Format("{0}{1}" + id.ToString(), TEAM_OBJECT_PATH, TEAM_OBJECT_PR);
        }
        else
        {
            // Example: id 25 adds heroIdPara and gives "Charactor/player1025".
            return string.Format("{0}{1}" + (heroIdPara + id).ToString(), TEAM_OBJECT_PATH, TEAM_OBJECT_PR);
        }
    }
    public static GameObject Load(GameObject parent, int id)
    {
        GameObject go = (GameObject)Resources.Load(GetTeamObjectPath(id));
        GameObject o = NGUITools.AddChild(parent, go);
        // The new instance and its children take the parent's layer.
        NGUITools.SetLayer(o, parent.layer);
        return o;
    }
}
}
