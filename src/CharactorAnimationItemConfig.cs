/*
 * Holds one model's animation rule, read from a JSON object. Its data field is JSON text listing
 * state names, and its ignoreglobal flag stops CharactorAnimationConfig from also applying the
 * shared list.
 */
using System.Collections.Generic;

public class CharactorAnimationItemConfig
{
    private bool mIgnoreglobal;
    private List<string> mAnimationDatas;

    public CharactorAnimationItemConfig(JsonValue jsonValue)
    {
        mIgnoreglobal = false;
        mAnimationDatas = new List<string>();

        // A null or JSON-null object leaves an empty list with ignoreGlobal false.
        if (jsonValue == null || jsonValue.IsNull())
        {
            return;

        }
        mIgnoreglobal = jsonValue.Get("ignoreglobal").GetInt() != 0;

        JsonValue data = JsonUtility.ToObjectFromJS(jsonValue.Get("data").GetString());
        // A data string that does not parse to an array leaves the list empty but keeps the
        // ignoreglobal value already read.
        if (data == null || data.IsNull() || !data.IsArray())
        {
            return;
        }

        int applyToAllLen = data.GetLength();

        for (int i = 0; i < applyToAllLen; i++)
        {
            mAnimationDatas.Add(data.Get(i).GetString());
        }
    }

    public List<string> animationDatas
    {
        get
        {
            return mAnimationDatas;
        }
    }

    public bool ignoreGlobal
    {
        get
        {
            return mIgnoreglobal;
        }
    }
}
