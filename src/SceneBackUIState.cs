/// <summary>
/// Three constants, removeManager, removeContent and storeContent, valued 0 to 2.
/// </summary>
public enum SceneBackUIState
{
    removeManager,
    removeContent,
    storeContent,
}
