/// <summary>
/// Wraps one config id with a getter.
/// </summary>
public class ConfigFileItem
{
    public string configId;

    public string GetConfigId()
    {
        return configId;
    }
}
