/*
 * Static NGUI helpers for reparenting GameObjects, stacking UIPanel depths, assigning atlases,
 * sprites and label text through a Transform, clearing children and measuring grids. Each setter
 * looks up its component on the given Transform and does nothing, or returns null, when it is
 * absent. Reparenting either keeps the object's local transform or resets it to identity, and in
 * both cases copies the new parent's layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIUtility
{
    public static void SetParent(GameObject go, GameObject parent)
    {
        // Local values are captured first because assigning transform.parent keeps the world pose
        // and changes them; writing them back keeps the same local pose under the new parent.
        Vector3 pos = go.transform.localPosition;
        Quaternion rot = go.transform.localRotation;
        Vector3 scale = go.transform.localScale;
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = pos;
        go.transform.localRotation = rot;
        go.transform.localScale = scale;
        // With a null parent the object keeps its own layer.
        if (parent != null)
        {
            go.layer = parent.layer;
        }
    }

    public static void SetParentToIdentity(GameObject go, GameObject parent)
    {
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        if (parent != null)
        {
            go.layer = parent.layer;
        }
    }

    public static void ResetObjPos(GameObject go, GameObject parent)
    {
        SetParentToIdentity(go, parent);
    }

    public static void AdjustPanelDepth(GameObject go, int depth, bool above)
    {
        // Inactive children are included, so hidden panels are shifted too.
        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length == 0)
        {
            return;
        }
        List<UIPanel> list = new List<UIPanel>(panels);
        // Sorting puts the lowest depth in list[0]; every depth then moves by the same amount,
        // keeping order and gaps. Example: depths 3, 5, 9 with depth 10 and above true become 11,
        // 13, 17; with above false, 10, 12, 16.
        list.Sort((a, b) => a.depth.CompareTo(b.depth));
        int minDepth = list[0].depth;
        int baseDepth = above ? depth + 1 : depth;
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].depth = baseDepth + list[i].depth - minDepth;
        }
    }

    public static UISprite SetAtlas(string atlasName, Transform trans, string spriteName, bool makePixelPerfect = true)
    {
        // A missing atlas prefab still sets the sprite name, on whatever atlas the sprite already
        // uses.
        GameObject atlasGO = AssetBundleLoad.Instance.LoadObject<GameObject>(atlasName, ".prefab");
        return SetAtlas(atlasGO != null ? atlasGO.GetComponent<UIAtlas>() : null, trans, spriteName, makePixelPerfect);
    }

    public static UISprite SetAtlas(UIAtlas atlas, Transform trans, string spriteName, bool makePixelPerfect = true)
    {
        UISprite sprite = trans.GetComponent<UISprite>();
        if (sprite == null)
        {
            // Returns null when the Transform has no UISprite, before any atlas or name is
            // applied.
            return null;
        }
        if (atlas != null)
        {
            sprite.atlas = atlas;
        }
        sprite.spriteName = spriteName;
        // MakePixelPerfect resizes the widget to the sprite's own pixel size; pass false to keep
        // the current size.
        if (makePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
        return sprite;
    }

    public static void SetSprite(string spriteName, Transform trans)
    {
        UISprite sprite = trans.GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
    }

    public static void RefreshSprite(UISprite sprite)
    {
        if (sprite != null)
        {
            sprite.MarkAsChanged();
        }
    }

    public static void RefreshTexture(UITexture texture)
    {
        if (texture != null)
        {
            texture.MarkAsChanged();
        }
    }

    public static void SetLabelText(string text, Transform trans)
    {
        UILabel label = trans.GetComponent<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
    }

    public static void ClearChildren(GameObject parent, int startIndex = 0)
    {
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform;
        // Walks backward so removals don't shift the indexes still to visit; children below
        // startIndex stay. Example: five children with startIndex 2 lose 4, 3 and 2. Detaching
        // first drops the child from childCount at once, since Destroy only takes effect at the
        // end of the frame.
        for (int i = trans.childCount - 1; i >= startIndex; --i)
        {
            GameObject child = trans.GetChild(i).gameObject;
            child.transform.parent = null;
            Object.Destroy(child);
        }
    }

    public static int GetItemSize(GameObject container)
    {
        UIGrid grid = container.GetComponent<UIGrid>();
        if (grid == null)
        {
            return 0;
        }
        // Size along the arrangement axis, truncated to int; 0 when there is no UIGrid.
        return (int)(grid.arrangement == UIGrid.Arrangement.Horizontal ? grid.cellWidth : grid.cellHeight);
    }

    public static int GetListRowCount(GameObject container)
    {
        int count = 0;
        Transform trans = container.transform;
        for (int i = 0; i < trans.childCount; ++i)
        {
            // Only active children are counted.
            if (trans.GetChild(i).gameObject.activeSelf)
            {
                ++count;
            }
        }
        UIGrid grid = container.GetComponent<UIGrid>();
        if (grid != null && grid.maxPerLine > 0)
        {
            // Ceiling division: 7 active items with maxPerLine 3 give 3 rows; without a grid or
            // with maxPerLine 0 the item count is returned.
            return (count + grid.maxPerLine - 1) / grid.maxPerLine;
        }
        return count;
    }
}
