/*
 * Keeps key/value pairs in an in-memory list read from text lines of the form key=value, either
 * from a local file (Load, LoadByFullPath) or through WWW from streaming assets (LoadSysCfg).
 * Getters search the list in order and convert on read; setters update or append, and Save writes
 * the whole list back to the stored path. Every loader records the path and sets IsFileExist only
 * when the source was read, so a missing file still yields a usable empty instance that Save can
 * create. The static path helpers choose a writable config folder or a streaming-assets URL by
 * platform.
 */
using UnityEngine;
using System.IO;

public class IniFile {
	
	private class IniKV
	{
		public string key;
		public string value;
		public IniKV () {}
		public IniKV (string k, string v) { key = k; value = v; }
	}
	
	private	string m_path;
	/// <summary>
	/// True only after a loader read the source; Clear checks it before truncating.
	/// </summary>
	public bool IsFileExist = false;
	const string m_strSDCardPath = "/sdcard/";
	/// <summary>
	/// Entries keep file order and duplicates from a file are kept; Get returns the first match and
	/// Set rewrites every match.
	/// </summary>
	private System.Collections.Generic.List<IniKV> m_kvList = new System.Collections.Generic.List<IniKV>();

	public IniFile(){
		
	}

	public string Get ( string key ) {
		
		for ( int i = 0; i < m_kvList.Count; i++ ) {
			
			if ( m_kvList[i].key == key ) {
				return m_kvList[i].value;
			}
		}
		
		return null;
	}
	
	public string Get ( string key, string def ) {
		
		for ( int i = 0; i < m_kvList.Count; i++ ) {
			
			if ( m_kvList[i].key == key ) {
				return m_kvList[i].value;
			}
		}
		
		return def;
	}
	
	public int GetInt ( string key ) {
		
		return GetInt ( key , 0 );
	}
	
	public int GetInt ( string key , int def ) {
		
		// Missing or empty values give def; any other text goes to Convert.ToInt32, which throws
		// FormatException for non-numeric text such as "abc".
		if(Get( key ) == null || Get( key ) == string.Empty)
		{
			return def;
		}
		
		return System.Convert.ToInt32( Get( key ) );
	}
	
	public bool GetBool ( string key ) {
		return GetBool( key , false );
	}
	
	public bool GetBool ( string key , bool def ) {
		// Only a missing key gives def; an empty value is passed on to Convert.ToBoolean, which
		// accepts "true"/"false" in any case and throws on other text.
		if(Get( key ) == null)
			return def;
		
		return System.Convert.ToBoolean( Get( key ) );
	}
	
	public void Set ( string key, string value ) {
		
		// Null is stored as empty, so Save writes "key=" and GetInt later returns its default.
		if(value == null)
		{
			value = string.Empty;
		}
		
		bool isFind = false;
		
		for ( int i = 0; i < m_kvList.Count; i++ ) {
			if ( m_kvList[i].key == key ) {
				m_kvList[i].value = value;
				isFind = true;
			}
		}
		
		// New keys go to the end, after loaded entries, which is also the order Save writes them.
		if ( isFind == false ) {
			IniKV newValue = new IniKV ( key,value );
			m_kvList.Add( newValue );
		}
	}
	
	/// <summary>
	/// Convert.ToString uses the current culture, so the decimal separator written depends on the
	/// device locale.
	/// </summary>
	public void Set ( string key , double value ) {
		Set ( key , System.Convert.ToString( value ) );
	}
	
	public void Set ( string key , int value ) {
		Set ( key , System.Convert.ToString( value ) );
	}
	
	/// <summary>
	/// Writes "True" or "False", which GetBool reads back.
	/// </summary>
	public void Set ( string key , bool value ) {
		Set ( key , System.Convert.ToString( value ) );
	}
	
	/// <summary>
	/// Overwrites the file at the path set by the loader, creating its folder first, one key=value
	/// line per entry in list order.
	/// </summary>
	public void Save () {
		
		FileInfo info = new FileInfo(m_path);
		if(!info.Directory.Exists)
		{
			info.Directory.Create();
		}
		
		StreamWriter sw = new StreamWriter( m_path );
		
		for ( int i = 0; i < m_kvList.Count; i++ ) {
			sw.WriteLine( "{0}={1}", m_kvList[i].key , m_kvList[i].value );
		}
		
		sw.Close();
	}
	
	/// <summary>
	/// Same as Save but to the given path; m_path is not changed, so a later Save() still targets
	/// the loaded path.
	/// </summary>
	public void Save ( string path ) {
		
		FileInfo info = new FileInfo(path);
		if(!info.Directory.Exists)
		{
			info.Directory.Create();
		}
		
		StreamWriter sw = new StreamWriter( path );
		
		for ( int i = 0; i < m_kvList.Count; i++ ) {
			sw.WriteLine( "{0}={1}", m_kvList[i].key , m_kvList[i].value );
		}
		
		sw.Close();
	}
	
	/// <summary>
	/// Truncates the file to zero length via FileMode.Create and empties the list only when the
	/// source existed; otherwise both are left as they are.
	/// </summary>
	public void Clear () {
		
		if (IsFileExist)
		{
			FileStream fs = new FileStream(m_path,FileMode.Create,FileAccess.Write);
			fs.Close();
			m_kvList.Clear();
		}
		else
		{
			Debug.Log("Error,File doesn't exist!");
		}
		
	}
	
	/// <summary>
	/// Resolves relativePath under GetCfgDirPath, e.g. "cfg/a.ini" becomes "&lt;cfg
	/// dir&gt;/cfg/a.ini".
	/// </summary>
	public static IniFile Load ( string relativePath ) {
		
		string path = string.Format("{0}/{1}", GetCfgDirPath(), relativePath);
		return LoadByFullPath(path);
	}
	
	/// <summary>
	/// Reads through WWW from the streaming assets URL (the APK on Android) and busy-waits on the
	/// calling thread until it finishes. On error it returns an empty IniFile with IsFileExist false.
	/// </summary>
	public static IniFile LoadSysCfg ( string fileName ) {
		
		string path = string.Empty;
		path = string.Format ("{0}/{1}", GetAppDirPath(), fileName);
		
		IniFile iniFile = new IniFile ();
		iniFile.m_path = path;
		
		WWW www = new WWW(path);
		while (!www.isDone) {}	
		
		if (www.error != null) {
			Debug.Log("www.error "+www.error);
			return iniFile;
		}
		
		iniFile.IsFileExist = true;

		string text = www.text;		
		
		// Splitting on '\n' leaves a trailing '\r' on CRLF lines; the Trim below removes it.
		string[] lines = text.Split('\n');

		foreach ( string line in lines ) {
			// Only the first '=' splits, so "a=b=c" gives key "a" and value "b=c"; lines without
			// '=' are skipped.
			int pos = line.IndexOf('=');
			if ( pos != -1 ) {
				string key = line.Substring(0, pos);
				string val = line.Substring(pos + 1);
				try {
					key = key.Trim();
					val = val.Trim();
					
					IniKV newValue = new IniKV ( key, val );
					iniFile.m_kvList.Add(newValue);
				}
				catch (System.ArgumentException ex)
				{
					Debug.LogWarning("inifile key : " + key + " ex : " + ex);
				}
			}
		}
		
		return iniFile;
	}
	
	public static IniFile LoadByFullPath ( string fullPath ) {
		IniFile iniFile = new IniFile ();
		// The path is stored before any checks so Save can create the file even when loading found
		// nothing.
		iniFile.m_path = fullPath;
		
		FileInfo file = null;
		
		try
		{
			file = new FileInfo(fullPath);
		}catch (System.Exception e)
		{
			Debug.Log("Load"+e);
		}
		
		// A bad path, a missing folder or a missing file all return an empty instance with
		// IsFileExist false.
		if (file == null || file.Directory == null || !file.Directory.Exists)
		{
			return iniFile;
		}
		
		if (!file.Exists)
		{
			return iniFile;
		}
		
		iniFile.IsFileExist = true;
		
		StreamReader sr = File.OpenText ( fullPath );
		while ( sr.EndOfStream == false ) {
			//split key and val
			string line = sr.ReadLine ();
			int pos = line.IndexOf ('=');
			if ( pos != -1 ) {
				string key = line.Substring ( 0, pos );
				string val = line.Substring ( pos + 1 );
				try {
					key = key.Trim();
					val = val.Trim();
					
					IniKV newValue = new IniKV ( key, val );
					iniFile.m_kvList.Add ( newValue );
				}
				catch (System.ArgumentException ex)
				{
					Debug.LogWarning("inifile key : " + key + " ex : " + ex);
				}
			}
		}
		
		sr.Close ();
		return iniFile;
	}
	
	/// <summary>
	/// Outside Android, iPhone and WP8 it strips "/Assets" from dataPath, e.g. "/proj/Assets"
	/// becomes "/proj"; Replace removes every occurrence, not only the suffix.
	/// </summary>
	public static string GetCfgDirPath () {
		
		string path = Application.dataPath;
		path = path.Replace("/Assets" , string.Empty);
		
		if ( Application.platform == RuntimePlatform.Android ) {
			path = Application.persistentDataPath;
		}
		else if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
			path = Application.persistentDataPath;
		}	
		else if (Application.platform == RuntimePlatform.WP8Player)
		{
			path = Application.persistentDataPath;
		}

		return path;
	}

	/// <summary>
	/// Always builds the Android APK asset URL form, whatever the current platform.
	/// </summary>
	public static string GetStreamingWWWAssetPath (string sourcefilename) {
		
		string path = string.Empty;
		
		path = "jar:file://" + Application.dataPath + "!/assets/" + sourcefilename;
		
		return path;
	}
	
	public static string GetAppDirPath () {
		
		// On Android this returns the jar URL form; elsewhere a file URL to the streaming assets folder.
		string path = "file://" + Application.streamingAssetsPath;
		
		if ( Application.platform == RuntimePlatform.Android ) {
			path = "jar:file://" + Application.dataPath + "!/assets";
		}

		return path;
	}
}
