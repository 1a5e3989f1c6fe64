/*
 * Opens feature panels by instantiating the prefab named by opName; the constructor records itself
 * as the static instance.
 */
using UnityEngine;
namespace Base
{
	public class MainNavigatorManager 
	{
		public MainNavigatorManager(LSharpBehavior behavior)
		{
			instance_=this;
		}
		
		public void OpenOpBtn(string opName)
		{
			AssetBundleLoad.Instance.CreateGameObject(opName);
		}
		
		private static MainNavigatorManager instance_=null;		
	}
}
