/*
 * Looks up asset paths by name in ResBinder.m_mapData. Names are lowercased first, and an unknown
 * name yields null. ResConfig records an entry as common when its path contains "/_common/".
 */
using System.Collections.Generic;
using System.Linq;

public static class ResBinderManage {
	public static Dictionary<string, ResConfig> GetResMap() {
		return ResBinder.m_mapData;
		
	}
	public static string GetResBinderManage(string assetName) {
		assetName = assetName.ToLower();
		if(GetResMap().ContainsKey(assetName)){
			return GetResMap()[assetName].assetPath;
		}
		return null;
	}

	public class ResConfig {
		public string assetName { get; set; }
		public string assetPath { get; set; }
		public string assetExtension { get; set; }
		public bool isCommon { get; set; }


		public ResConfig(string name, string path, string extension) {
			assetName = name;
			assetPath = path;
			assetExtension = extension;

			isCommon = path.Contains("/_common/");
		}
	}


}
