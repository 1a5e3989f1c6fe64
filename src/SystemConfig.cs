/*
 * Holds two static flags read from system.ini in streaming assets: IsGuide defaults to true, and
 * IsConfig becomes false when the file lacks an IsGuide key, including when it could not be read.
 */
using UnityEngine;

public class SystemConfig
{
	private const string FILE_NAME_SYS = "system.ini";

	private static bool isConfig = true;

	private static bool isGuide = true;

	public SystemConfig () {}

	public static bool IsGuide ()
	{
		return isGuide;
	}

	public static bool IsConfig ()
	{
		return isConfig;
	}

	public static void LoadSysCfg () 
	{
		IniFile iniFile = GetIniPath ();

		// A missing key leaves isGuide at its current value.
		if (iniFile.Get ("IsGuide") == null) {
			
			isConfig = false;

		} else {

			isGuide = iniFile.GetBool ("IsGuide", true);
		}
	}

	/// <summary>
	/// Save writes to the path LoadSysCfg used, which is a URL (jar: on Android).
	/// </summary>
	public static void SaveSysCfg () 
	{
		IniFile iniFile = GetIniPath ();

		iniFile.Set ("IsGuide", isGuide);

		iniFile.Save();
	}
	
	private static IniFile GetIniPath () 
	{
		IniFile iniFile = null;
		
		iniFile = IniFile.LoadSysCfg (FILE_NAME_SYS);
		
		if(!iniFile.IsFileExist){
			
			Debug.Log ("sdk.ini doesn't exsit!");
		}

		return iniFile;
	}
}
