public class ConfigFileItem
{
    public string configId;
    public string localMD5;
    public string configMD5;

    public string GetConfigId()
    {
        return configId;
    }
}
