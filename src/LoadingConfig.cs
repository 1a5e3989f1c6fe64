/*
 * Reads an id, a text key and an image string from one JSON object when constructed. GetKey does
 * not return the stored key: it returns the text LanguageManager gives for that key, looked up
 * again on every call.
 */
using System.Text;
using UnityEngine;

public class LoadingConfig
{
    private int loadingId;
    private string loadingKey;
    private string loadingImage;

    public LoadingConfig(JsonValue json)
    {
        loadingId = json.Get("id").GetInt();
        loadingKey = json.Get("key").GetString();
        loadingImage = json.Get("image").GetString();
    }

    public int GetId()
    {
        return loadingId;
    }

    public string GetKey()
    {
        return LanguageManager.GetInstance().GetText(loadingKey);
    }

    public string GetImage()
    {
        return loadingImage;
    }
}
