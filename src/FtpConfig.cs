/*
 * Unity asset holding FTP host, remote folder and login fields.
 */
using UnityEngine;

[System.Serializable]
public class FtpConfig : ScriptableObject
{
	public string ftpHostUrl;
	public string ftpDirectory;
	public string ftpUsername;
	public string ftpPassword;
}
