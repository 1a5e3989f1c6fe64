/*
 * Returns a device identifier: the physical address, as hex text, of the first non-loopback
 * network interface whose address is neither empty nor all zeros. Otherwise it returns a random
 * 32-digit GUID without hyphens, which is new on each call and so not stable.
 */
using System;
using System.Net.NetworkInformation;

public class PlatformUtility
{
    public static string GetMacAddress()
    {
        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                continue;
            }
            string mac = nic.GetPhysicalAddress().ToString();
            if (!string.IsNullOrEmpty(mac) && mac.Trim('0').Length > 0)
            {
                return mac;
            }
        }
        return GenerateGUID();
    }

    public static string GenerateGUID()
    {
        return Guid.NewGuid().ToString("N");
    }
}
