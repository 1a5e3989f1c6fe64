/// <summary>
/// 剧情对白对应的配置信息
/// </summary>
public class StoryDialogConfig
{
    public const string ID_KEY = "id";
    public const string CONTENT_KEY = "content";
    public const string POSITION_KEY = "position";
    public const string IMAGE_KEY = "image";
    /// <summary>
    /// Position values that PlotDialogController.Refresh checks; any other value shows neither
    /// portrait.
    /// </summary>
    public const int LEFT_POSITION = 1;
    public const int RIGHT_POSITION = 2;

    protected int mDialogId;
    protected int mDialogPosition;
    protected string mDialogContentKey;
    protected string mDialogImageName;

    /// <summary>
    /// Reads one dialog entry from a JSON object using the key constants above.
    /// </summary>
    public StoryDialogConfig(JsonValue data)
    {
        mDialogId = data.Get(ID_KEY).GetInt();
        mDialogPosition = data.Get(POSITION_KEY).GetInt();
        // Stores a language key rather than display text; the text is resolved in
        // GetDialogContent.
        mDialogContentKey = data.Get(CONTENT_KEY).GetString();
        mDialogImageName = data.Get(IMAGE_KEY).GetString();
    }

    public int GetDialogId()
    {
        return mDialogId;
    }

    public int GetDialogPosition()
    {
        return mDialogPosition;
    }

    public string GetDialogContent()
    {
        // Resolved on every call, so the text follows whatever language LanguageManager has at the
        // time of the call.
        return LanguageManager.GetInstance().GetText(mDialogContentKey);
    }

    public string GetDialogImage()
    {
        return mDialogImageName;
    }
}
