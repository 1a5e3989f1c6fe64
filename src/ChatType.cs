
/// <summary>
/// Chat channel ids: None is zero, World through PrivateChat run one to four, Cross is five and
/// IMPORTANT is six.
/// </summary>
public enum ChatType
{
    None,
    World = 1,
    Society,
    System,
    PrivateChat,
    Cross = 5,
    IMPORTANT,
}
