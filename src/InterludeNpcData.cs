/*
 * Holds one NPC's spawn settings parsed from JSON. The name properties store raw keys and return
 * text translated by LanguageManager on every read, and initPos is read from x and y fields.
 */
using UnityEngine;

public class InterludeNpcData
{
    public string modelName;
    public int modelId;
    public Vector2 initPos;
    public float defualtRotation;
    public int jumpId;

    private string _npcName;
    public string npcName
    {
        get
        {
            return LanguageManager.GetInstance().GetText(_npcName);
        }
        set
        {
            _npcName = value;
        }
    }

    private string _funcName;
    public string funcName
    {
        get
        {
            return LanguageManager.GetInstance().GetText(_funcName);
        }
        set
        {
            _funcName = value;
        }
    }

    public InterludeNpcData(JsonValue json)
    {
        modelName = json.Get("modelName").GetString();
        npcName = json.Get("npcName").GetString();
        funcName = json.Get("funcName").GetString();
        modelId = json.Get("modelId").GetInt();
        // initPos arrives as a string containing JSON, so it is parsed a second time before x and
        // y are read.
        JsonValue multiJ = JsonUtility.ToObjectFromJS(json.Get("initPos").GetString());
        initPos.x = multiJ.Get("x").GetFloat();
        initPos.y = multiJ.Get("y").GetFloat();
        defualtRotation = json.Get("defRotation").GetFloat();
        jumpId = json.Get("jumpId").GetInt();
    }
}
