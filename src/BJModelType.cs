/// <summary>
/// Model binding kinds: None is zero, followed by four UI widget types and GameObject.
/// </summary>
public enum BJModelType
{
    None = 0,
    UILabel,
    UIButton,
    UIInput,
    GameObject,
    UISprite
}
