/*
 * Instantiates the prefab named objectName under this object once AssetBundleLoad.Instance exists,
 * optionally attaches a camera node and controller, and listens for two notifications. Awake
 * either sets up at once or waits frame by frame in a coroutine. The listeners added in InitImpl
 * are removed in OnDestroy. On "end_scene", the loaded object is removed from the loader or
 * detached and hidden, depending on the next scene's name.
 */
using UnityEngine;
using System.Collections;

public class BattlePreLoad : MonoBehaviour {
	/// <summary>
	/// Static, so it is shared by every instance; it is set after each setup and cleared when a
	/// main, visit or test-load scene ends this one.
	/// </summary>
	private static string lastObjectName = string.Empty;
	public string  objectName = "";
	public bool isPreLoad = true;
	public bool IsCameraTurn = true;

	void Awake()
	{
		// With isPreLoad false, nothing is loaded and no listeners are registered.
		if(!isPreLoad)return;
		if(AssetBundleLoad.Instance == null){
			StartCoroutine(Init());
		}else{
			InitImpl();
		}
	}

	protected IEnumerator Init()
	{
		while(AssetBundleLoad.Instance == null){
			yield return null;
		}
		InitImpl();
		yield return null;
	}

	protected void InitImpl(){
		EventNotificationCenter.GetInstance().AddListener("recovery_ui_in_battle", DelEnviromentObj);
		EventNotificationCenter.GetInstance().AddListener<HTScene>("end_scene", StartScene);

		BuildNewBattle();

		if(IsCameraTurn){
			BuildCameraNode();
		}
		lastObjectName = objectName;
	}

	private void DelEnviromentObj() {
		StartCoroutine(YieldDestroy());
	}

	System.Collections.IEnumerator YieldDestroy() {
		// Waits one frame before searching for the child named objectName, and unloads unused
		// assets only when that child was found.
		yield return 0;
		GameObject childObj = FindObjBJUtility.FindChild(this.gameObject, objectName);
		if (childObj != null) {
			GameObject.Destroy(childObj);
			childObj=null;
			ApplicationManager.GetInstance().UnloadUnusedAssets();
		}
	}

	void BuildCameraNode()
	{
		GameObject cameraObj = AssetBundleLoad.Instance.CreateGameObject("CameraNode");
		Vector3 localPosition = cameraObj.transform.localPosition;

		// Needs the parent to have at least two children: the node goes under the second one,
		// whose first child is the camera configured below.
		GameObject parent = this.transform.parent.GetChild(1).gameObject;
		NGUIUtility.SetParent(cameraObj, parent);
		cameraObj.transform.localPosition = localPosition;
		cameraObj.transform.localRotation = Quaternion.identity;
		cameraObj.transform.localScale = Vector3.one;

		SetCameraController(cameraObj);
	}

	void SetCameraController(GameObject CameraNode)
	{
		GameObject cameraObj = this.transform.parent.GetChild(1).GetChild(0).gameObject;
		cameraObj.AddComponent<GUILayer>();
		cameraObj.AddComponent<FlareLayer>();
		cameraObj.AddComponent<BattleCameraController>();
		cameraObj.GetComponent<BattleCameraController>().InitConfig(CameraNode);
	}

	void BuildNewBattle()
	{
		BJDebug.Log("awake: scene: begin" + Time.realtimeSinceStartup);
		GameObject preObj = AssetBundleLoad.Instance.CreateGameObject(objectName);
		Transform objT = preObj.transform;
		SetParent(preObj);
		BJDebug.Log("awake: scene end: " + Time.realtimeSinceStartup);
	}

	void SetParent(GameObject go)
	{
		NGUIUtility.SetParent(go, this.gameObject);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		ResetShaderImpl(go);
	}

	void StartScene(HTScene scene)
	{
		if(scene.GetName() == "MainScene" ||  scene.GetName() == "VisitScene" ||  scene.GetName() == "TestLoadScene"){
			BJDebug.Log("remove battle scene res " + scene.GetName());
			AssetBundleLoad.Instance.RemoveSpeicalObj(this.objectName);
			lastObjectName = string.Empty;
		}else{
			BJDebug.Log("unactive battle scene res ");
			GameObject go = AssetBundleLoad.Instance.GetSpecialObj(this.objectName);
			if(go != null){
				go.transform.parent = null;
				go.SetActive(false);
			}
		}
	}

	void OnDestroy(){
		BJDebug.Log("destroy now ");
		EventNotificationCenter.GetInstance().RemoveListener("recovery_ui_in_battle", DelEnviromentObj);
		EventNotificationCenter.GetInstance().RemoveListener<HTScene>("end_scene", StartScene);
	}

	protected void ResetShaderImpl(GameObject go) {
		Renderer[] renders = go.GetComponentsInChildren<Renderer>();
		foreach (var render in renders) {
			foreach (var material in render.materials) {
				string shaderName = material.shader.name;
				// Assigns each material the shader that Shader.Find returns for the same name.
				material.shader = Shader.Find(shaderName);
			}
		}
	}
}
