/*
 * Keeps the main scene's shared resources alive across scene loads and, on the start_new_scene2
 * event, shows their container only in MainScene or VisitScene.
 */
using UnityEngine;

public class MainSceneRes : MonoBehaviour
{
	private static MainSceneRes _instance = null;

	public GameObject container;
	public GameObject mainLands;
	public GameObject floor;
	
	public static MainSceneRes CreateInstance()
	{
		float t = Time.realtimeSinceStartup;
		GameObject prefabResGO = AssetBundleLoad.Instance.CreateGameObject("DragonMainScene");
		UnitNodePos unitNodePos = prefabResGO.GetComponent<UnitNodePos>();
		unitNodePos.BuildBytesToMesh();
		// Returns whatever instance Awake last stored; if the created prefab is active and carries
		// this component, its Awake has already run.
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		container.SetActive(false);
		
		EventNotificationCenter.GetInstance().AddListener("start_new_scene2", StartNewScene);
	}

	public static MainSceneRes GetInstance()
	{
		return _instance;
	}


	public static void DestroyInstance()
	{
		if(_instance){
			_instance.DestroyRes();
		}
		_instance = null;
	}

	private void DestroyRes()
	{
		container.SetActive(false);
		// The listener is removed before destruction, so the event no longer calls into the
		// destroyed object.
		EventNotificationCenter.GetInstance().RemoveListener("start_new_scene2", StartNewScene);
		Object.Destroy(gameObject);
	}

	private void StartNewScene()
	{
		if (HTSceneManager.GetInstance().IsScene("MainScene") || HTSceneManager.GetInstance().IsScene("VisitScene"))
		{
			container.SetActive(true);
		}
		else
		{
			container.SetActive(false);
		}
	}
	
}
