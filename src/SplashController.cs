using UnityEngine;

//游戏启动画面
public class SplashController : MonoBehaviour {

	private const string GUI_PATH   = "Prefab/SplashPanel";
	
	void Start () 
	{
	}

	void Update () 
	{
	}
	
	//工厂方法 创建本对象
	public static SplashController Create()
	{
		GameObject newObj = Object.Instantiate((GameObject)Resources.Load(GUI_PATH));
		SplashController controller = newObj.GetComponent<SplashController>();
		return controller;
	}
}
