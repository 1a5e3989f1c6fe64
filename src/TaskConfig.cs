/// <summary>
/// An empty class whose only member is a parameterless constructor, with no state or behaviour.
/// </summary>
public class TaskConfig
{
    public TaskConfig()
    {
    }
}
