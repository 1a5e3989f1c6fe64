/*
 * Places the hero and eidolon models on land nodes of the main scene, using either the player's
 * own data or a visit described by a VisitParam. Init fills in the hero id when not visiting and
 * starts InitEidolonPos, which loads the hero first and then each eidolon in turn. Each load goes
 * through AddCharactorToScene. It picks a random allowed node, waits for the async model load to
 * hand back the object through SetAsyncGo, then rotates, scales and positions the model and sets
 * up its AI controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainSceneLoadRole : MonoBehaviour {
	public GameObject container;
	public float addScaleParam = 1.3f;
	private const string mDefaultLand = "86001";
	private GameObject mHeroModelObj;
	private GameObject mASyncGo;
	private VisitParam mVisitParam;

	public static MainSceneLoadRole Create(GameObject obj){
		return CreateOnVisit(obj,new VisitParam());
	}

	public static MainSceneLoadRole CreateOnVisit(GameObject obj, VisitParam visitParam){
		// The component comes from a newly created PreMainSceneRoleLoad prefab.
		GameObject prefab = AssetBundleLoad.Instance.CreateGameObject("PreMainSceneRoleLoad");
		MainSceneLoadRole mainSceneLoadRole = prefab.GetComponent<MainSceneLoadRole>();
		mainSceneLoadRole.Init(visitParam);
		return mainSceneLoadRole;
	}

	private void Init(VisitParam visitParam){
		mVisitParam = visitParam;
		
		if(!mVisitParam.IsVisit){
			mVisitParam.HeroId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
		}

		AssetBundleLoad.Instance.ChangePriority(BJABPriority.player,BJABPriority.normal);
		StartCoroutine(InitEidolonPos());

		AssetBundleUnLoad.Create(BJABPriority.scene);
	}

	public int RandomCreateNode(string randLand)
	{
		List<int> canPutList = new List<int>();
		if(!mVisitParam.IsVisit){
			canPutList = UnitManager.GetInstance().GetCanPutListByLandType(randLand);
		}else{
			canPutList = mVisitParam.CanPutMap[randLand];
		}
		// Random.Range with ints excludes the upper bound, so every entry can be picked; an empty
		// list makes the index throw.
		int rand = canPutList[UnityEngine.Random.Range(0, canPutList.Count)];
		return rand;
	}


	public IEnumerator AddCharactorToScene(int eidolonId, string createLand = mDefaultLand, bool isHero = false)
	{
		int node = RandomCreateNode(createLand);
		yield return 1;

		if(!mVisitParam.IsVisit){
			mVisitParam.LandControllerMap = UnitViewManager.GetInstance().GetLandControllerMap();
		}
		GameObject nodeObj = mVisitParam.LandControllerMap[createLand].GetNode(node);
		// The loader reports its result through SetAsyncGo into the shared mASyncGo, so loads must
		// run one at a time, as InitEidolonPos does by waiting on each one.
		yield return StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(eidolonId, container, SetAsyncGo));
		GameObject model = mASyncGo;
		if(isHero){
			mHeroModelObj = model;
		}
		if(!mVisitParam.IsVisit && !isHero && model != null){
			AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player,model.name);	
		}
		// A failed hero load still stores null as the hero model before stopping.
		if (model == null)
			yield break;

		model.transform.localEulerAngles = new Vector3(0, 180, 0);
		model.transform.localScale *= addScaleParam;

		EidolonAIController aiController = BJUtility.AddComponentIfNull<EidolonAIController>(model);
		EidolonPos pos = new EidolonPos(createLand,node);
		aiController.Init(pos,mVisitParam.LandControllerMap[createLand]);
		model.transform.position = nodeObj.transform.position;
	}

	private IEnumerator InitEidolonPos()
	{
		yield return StartCoroutine(AddCharactorToScene(mVisitParam.HeroId, mDefaultLand,true));
		if(!mVisitParam.IsVisit){
			mVisitParam.EidolonList = new List<int>(EidolonManager.GetInstance().GetEidolonInfoMap().Keys);
			mVisitParam.LandData = UnitManager.GetInstance().GetLandData();
		}
		List<int> eidolonList = mVisitParam.EidolonList;
		List<string> landData = mVisitParam.LandData;
		// With no land data, only the hero is placed.
		if (landData.Count <= 0)
			yield break;

		int landIndex = 0;
		// Lands are assigned in turn: with landData [a, b] and three eidolons, they go to a, b, a.
		// Past the end, the choice wraps to land 0 and the index restarts counting from 1.
		foreach (int pair in eidolonList)
		{
			string createLand = mDefaultLand;
			if(landIndex < landData.Count){
				createLand = landData[landIndex];
			}else{
				if(landData.Count > 0){
					createLand = landData[0];
				}else{
					createLand = mDefaultLand;
				}
				landIndex = 0;
			}
			yield return StartCoroutine(AddCharactorToScene(pair, createLand));
			yield return 1;
			landIndex ++;
		}
	}

	private void SetAsyncGo(GameObject asyncGo){
		mASyncGo = asyncGo;
	}

	public void RefreshHeroModel(){
		if (mHeroModelObj != null)
		{

		}
	}
}
