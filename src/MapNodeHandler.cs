/*
 * Drives one map node by showing its star label or a locked effect, picking nodes under the
 * pointer by raycasting from a camera, and loading the boss model shown on the node. SetNodeData
 * passes the boss id to SetModelId, which only marks the model stale. LoadModelAsync must then run
 * as a coroutine to fetch, instantiate and mount the prefab, and HasLoadComplete reports when that
 * has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapNodeHandler : MonoBehaviour {
	private const int STAR_LABEL_MOVE_POSITION = 4;
	public LayerMask rayMask;
	public GameObject node;
	public GameObject cameraPos;
	public Camera camera; 
	public int index;
	public GameObject modleMout;
	public const string Name = "player";
	protected BoxCollider collider;
	protected GameObject modelObj;
	private GameObject effect;
	private GameObject starObj;
	private UILabel starNumLabel;
	private UISprite starBg;
	private GameObject starTip;
	protected int modelId = -1;
	protected bool isLoaded = true;
	
	void Awake() {
		collider = gameObject.GetComponent<BoxCollider> ();
		// Each lookup needs node to contain these named children, since a failed Find returns null
		// and the .gameObject access then throws.
		starObj = node.transform.Find ("chapter_star_label_obj").gameObject;
		starTip = starObj.transform.Find("chapter_star_tip").gameObject;
		effect = node.transform.Find ("zcjwx_effect").gameObject;
		starBg = starObj.transform.Find ("star_label_bg").gameObject.GetComponent<UISprite>();
		starNumLabel = starBg.transform.Find ("chapter_star_label").gameObject.GetComponent<UILabel>();
	}

	private void Start() {
	}

	public void SetNodeData(bool isOpen, int bossId, string starText, bool isLast, bool isStarTip) {
		// The collider follows the open flag, so raycasts do not hit locked nodes.
		collider.enabled = isOpen;
		if (!isOpen) {
			starObj.SetActive (false);
			effect.SetActive(true);
		} else if (starNumLabel != null) {
			starObj.SetActive (true);
			effect.SetActive(false);
			starNumLabel.text = starText;
			// The model id is only updated for open nodes, so a locked node keeps its previous
			// model id.
			SetModelId(bossId);
		}
		if(isLast) {
			SetStarBgSprtie("story_chpter_current");
		}

		SetTipState (isStarTip);
	}

	public void SetTipState(bool val) {
		starTip.SetActive (val);
	}
	
	public void RefreshStarLabel(string starText) {
		starNumLabel.text = starText;	
	}
	
	public void SetStarBgSprtie(string bgName) {
		// The early return stops offsets from stacking: each real change moves the label 4 units,
		// up for story_chpter_current and down for any other sprite, so switching to current and
		// back returns it to its start.
		if(starBg.spriteName.Equals(bgName)) {
			return;
		}
		starBg.spriteName = bgName;
		if(bgName.Equals("story_chpter_current")) {
			starNumLabel.transform.localPosition = starNumLabel.transform.localPosition + new Vector3(0, STAR_LABEL_MOVE_POSITION, 0);
		} else {
			starNumLabel.transform.localPosition = starNumLabel.transform.localPosition + new Vector3(0, -STAR_LABEL_MOVE_POSITION, 0);
		}
	}
	
	
	public bool HasLoadComplete() {
		return isLoaded;
	}
	
	public MapNodeHandler IsClick() {
		// A hit on an NGUI widget swallows the click, so nodes behind UI are not picked.
		if(UICamera.Raycast(Input.mousePosition)) {
			return null;
		}
		Vector3 v = Input.mousePosition;
		Ray ray = camera.ScreenPointToRay(v);
		return Detect (ray);
	}
	
	protected MapNodeHandler Detect(Ray ray) {
		//射线是 unity 常用技术，不做详细解释，详情请查看 API  
		//特别重要一点，射线必须从相机 =》向场景内！！  
		Debug.DrawLine(ray.origin,ray.direction,Color.red);
		RaycastHit hit;
		bool isHit = Physics.Raycast(ray, out hit, Mathf.Infinity, rayMask.value);
		if (isHit) {
			//射线检测  
			Debug.DrawLine(ray.origin,hit.point,Color.red);
			// Returns null when the hit object carries no MapNodeHandler.
			return hit.collider.gameObject.GetComponent<MapNodeHandler>();
		}
		return null;
	}

	protected void SetModelId(int inModelId) {
		// The same id leaves the loaded model in place, while a new id destroys the old model and
		// marks the node unloaded.
		if(modelId != inModelId) {
			modelId = inModelId;
			isLoaded = false;
			if(modelObj != null) {
				Destroy(modelObj);
			}
		}
	}

	public IEnumerator LoadModelAsync() {
		// There is nothing to load without a mount point, or when the current model is already
		// loaded.
		if (modleMout == null || isLoaded) {
			yield return null;
		} else {
			yield return StartCoroutine(LoadCharactorAsync(modelId));
		}
	}

	public IEnumerator LoadCharactorAsync(int modelId) {
		// The prefab name is "player" plus the id, so model 5 loads player5.
		string playerName = Name + modelId;
		//资源下载
		yield return BJABManager.GetInstance().StartCoroutine (AssetBundleLoad.Instance.LoadGameObjectAsync (playerName));
		GameObject preGo = AssetBundleLoad.Instance.LoadObject<GameObject> (playerName, ".prefab");
		AssetBundleLoad.Instance.SetObjPriority(BJABPriority.common,preGo.name);

		modelObj = GameObject.Instantiate (preGo);	
		if (modelObj != null) {
			modelObj.name = playerName;
			modelObj.GetComponent<BoxCollider>().enabled = false;
			BJUtility.ChangeLayer(modelObj, "Map", true);
			NGUIUtility.SetParent(modelObj, modleMout);
			modelObj.transform.localRotation = Quaternion.identity;
		}
		// Set even when instantiation gave no object, so the load is not retried until the model
		// id changes.
		isLoaded = true;
		yield return new WaitForSeconds (0.1f);
	}
}
