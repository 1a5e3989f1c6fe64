/*
 * Keeps a stack of NGUI panels under the 2D camera, ordered by depth, and drives the 2D and 3D
 * cameras from whichever panel is on top. Panels sit in a SortedList keyed by negative depth, so
 * index 0 is always the highest panel and index 1 the one beneath it. curDepth and currentZ_
 * advance on each push and are restored on pop. Mask panels live in a second list keyed the same
 * way, where only the topmost mask stays visible. After most stack changes the map-scene and
 * interlude camera states are recomputed, and a second manager can temporarily take over the
 * static instance and later hand it back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Current manager; set in Awake and swapped by BuildNewUIManager and DestroyUIManager.
	/// </summary>
	private static UIManager instance_;

	/// <summary>
	/// Panel depth given to top layers, which are kept outside the stack.
	/// </summary>
	public const int TOP_DEPTH = 798;

	/// <summary>
	/// Step added to currentZ_ for each pushed panel with 3D content, e.g. with -100 two such
	/// panels take z from 0 to -200.
	/// </summary>
	public float incZInterval = -100;

	public Camera camera2D;
	
	/// <summary>
	/// Each push raises curDepth by this much; with startDepth -5 and 10 here, the base panel gets
	/// depth 5 and the next pushed panel 15.
	/// </summary>
	public int depthAdded = 10;
	
	/// <summary>
	/// Value curDepth starts from in Awake and returns to when the stack empties.
	/// </summary>
	public int startDepth = -5;
	
	private Transform mAnchor;
	
	public float currentZ_;
	
	public bool showMaskTex_;

	public float enableWaitTime_=0.5f;

	/// <summary>
	/// Main camera of the world map, or null when WorldMapManager has no instance, which is why
	/// every 3D-camera step checks for null.
	/// </summary>
	public Camera camera3D {
		get
		{
			if( WorldMapManager.Instance!=null )
			{
				return WorldMapManager.Instance.mainCamera;
			}
			return null;
		}
	}
	
	private UICamera uiCamera_;

	public int curDepth;

	public GameObject preFpsObj;	

	public string basePanelName;

	public UIComponent mBasePanel;

	public float mBuildZ=0;

	//build new ui manager.

	private static UIManager mLastUIManager=null;

	/// <summary>
	/// True once the layer loop in SetBasePanelLayer has started, so ResetBasePanelLayer does not
	/// start a second one.
	/// </summary>
	bool mSetLayerUpdate=false;

	/// <summary>
	/// Hides the current manager, keeps it in mLastUIManager and makes a fresh UI_Root the
	/// instance, with its camera at depth 20 so it draws above the hidden one. Only one level of
	/// nesting is allowed: a second call logs an error and does nothing until DestroyUIManager
	/// restores the previous manager.
	/// </summary>
	public static void BuildNewUIManager()
	{
		if(instance_==null)
		{
			Debug.LogError("do not have the base ui manager ");
			return;
		}

		if(mLastUIManager)
		{
			Debug.LogError("only support one another ui camera please close the former one");

			return;
		}
		mLastUIManager=instance_;
		mLastUIManager.mBuildZ=instance_.mBuildZ;
		mLastUIManager.currentZ_=instance_.currentZ_;
		instance_=AssetBundleLoad.Instance.CreateGameObject("UI_Root").GetComponent<UIManager>();
		mLastUIManager.gameObject.SetActive(false);
		Camera camera=instance_.gameObject.GetComponentInChildren<Camera>();
		camera.depth=20;
	}

	/// <summary>
	/// Destroys the replacement manager at once and reactivates the saved one as the instance;
	/// without a prior BuildNewUIManager it only logs a warning.
	/// </summary>
	public static void DestroyUIManager()
	{
		if(mLastUIManager==null)
		{
			Debug.LogWarning("no new manager built before ");
			return;
		}

		GameObject.DestroyImmediate(instance_.gameObject);

		instance_=mLastUIManager;
		instance_.currentZ_=mLastUIManager.currentZ_;

		mLastUIManager=null;
		
		instance_.gameObject.SetActive(true);

	}

	
	// Use this for initialization
	public virtual void Awake () {

		// Depth counting starts over for this manager; SetBasePanel and PushUIComponent build on
		// this value.
		curDepth=startDepth;

		instance_=this;
	
		uiCamera_=camera2D.GetComponent<UICamera>();

		// The FPS display is attached only in debug mode and only when a prefab is assigned.
		if(PlatformMetaData.Instance.isDebugMode&&(preFpsObj!=null))
		{
			NGUITools.AddChild(camera2D.gameObject,preFpsObj);
			
		}

		// Creating the base panel here does not add it to uiStack_ or set mBasePanel; SetBasePanel
		// does that.
		if(!string.IsNullOrEmpty(basePanelName))
		{
			GameObject basePanel=AssetBundleLoad.Instance.CreateGameObject(basePanelName);
			NGUIUtility.SetParent(basePanel,uiCamera_.gameObject);
		}

	}

	public static UIManager GetInstance()
	{
		return instance_;
	}

	public static bool HasInstance()
	{
		return instance_!=null;
	}

	/// <summary>
	/// Lazily caches the 2D camera's transform, which is the parent of every stacked panel and
	/// mask.
	/// </summary>
	public GameObject GetUIAnchor()
	{
		if (mAnchor == null) 
		{
			mAnchor = camera2D.transform;
		}
		return mAnchor.gameObject;
	}
	
	public virtual void EnableFirstTouch(bool isEnable)
	{
	}

	/// <summary>
	/// Returns the panel just below the top (index 1), or null when fewer than two panels are
	/// stacked.
	/// </summary>
	public virtual UIComponent GetLastUIComponent()
	{
		if( uiStack_.Count>1	)	
		{
			return uiStack_.Values[1];
		}
		return null;
	}

	public virtual int GetUICount()
	{
		return uiStack_.Count;
	}

	/// <summary>
	/// Moves every open panel except excep in or out, skipping closed panels, then refreshes both
	/// camera states.
	/// </summary>
	public void EnbaleAllPanel(bool flag,UIComponent excep=null)
	{
		foreach(UIComponent panel in uiStack_.Values)
		{
			if(panel!=excep)
			{
				if(panel.IsClose())
				{
					continue;
				}
				
				if(flag)
				{
					panel.MoveIn();
				}else
				{
					panel.MoveOut(false);
				}
			}
		}

		RefreshStory3DCameraState();
		RefreshInterludeCamera();

	}

	public void EnbaleAllPanelActive(bool flag,UIComponent excep=null)
	{
		foreach(UIComponent panel in uiStack_.Values)
		{
			if(panel!=excep)
			{

				if(panel.IsClose())
				{
					continue;
				}

				panel.gameObject.SetActive(flag);
			}
			
		}

		RefreshStory3DCameraState();
		RefreshInterludeCamera();

	}

	public void EnableAllMaskPanel(bool flag)
	{
		int i=0;
		
		int count=maskSortMap_.Count;
		
		while(i<count)
		{
			UIPanel panel=maskSortMap_.Values[i];
			
			panel.gameObject.SetActive(flag);
			
			i++;
		}
	}

	//使当前的界面变模糊
	private void AddBlur()
	{
		// Blur is added only with a world camera, only if none is present yet and only while the
		// base panel is showing; the base panel is then hidden, and DestroyBlur shows it again.
		if(camera3D!=null
		   &&(camera3D.gameObject.GetComponent<UnityStandardAssets.ImageEffects.BlurA>()==null)
		   &&(IsOpenBasePanel()==true)
		   )
		{
			camera3D.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BlurA>();
			UnityStandardAssets.ImageEffects.BlurA blur=camera3D.GetComponent<UnityStandardAssets.ImageEffects.BlurA>(); 
			
			blur.blurShader=Shader.Find("Hidden/BlurEffectConeTap");

		    GetInstance().EnableBasePanel(false);
		}
	}
	//使当前的界面正常
	private void DestroyBlur()
	{
		
		if(camera3D!=null
		   &&(camera3D.gameObject.GetComponent<UnityStandardAssets.ImageEffects.BlurA>()!=null)
		   )
		{
			UnityEngine.Object.Destroy((camera3D.gameObject.GetComponent<UnityStandardAssets.ImageEffects.BlurA>()));

			GetInstance().EnableBasePanel(true);
		}

	}
	private void HidePrePanel()
	{
	   UIComponent uiComponent=GetLastUIComponent();
		
	   if(uiComponent!=null)
	   {
		  uiComponent.gameObject.SetActive(false);
	   }

	}

	/// <summary>
	/// key is the negative depth of the panel expected beneath a removed one: removing depth 25
	/// with depthAdded 10 gives -15 (depth 15), and if that is missing -5 (depth 5) is tried, one
	/// step further down.
	/// </summary>
	private void ShowPrePanel(int key)
	{
		if( uiStack_.ContainsKey(key))
		{
			UIComponent uiComponent=uiStack_[key];
			if(uiComponent!=null)
			{
				uiComponent.gameObject.SetActive(true);
			}
		}else if(uiStack_.ContainsKey(key+depthAdded))	
		{
		    UIComponent uiComponent=uiStack_[key+depthAdded];
			if(uiComponent!=null)
			{
				uiComponent.gameObject.SetActive(true);
			}
		}
		
	}

	/// <summary>
	/// Closes every stacked panel except the base panel, which is handled afterwards. With
	/// isExceptBasePanel it stays open and the world camera is switched back on; otherwise it is
	/// closed and cleared. With isIncludeActive false, panels whose UIPanel is disabled are left
	/// open.
	/// </summary>
	public void CloseAllUI(bool isExceptBasePanel=false,bool isIncludeActive=true)
	{
		// Copy the values to a new array, so we don't modify the map while iterating.
		UIComponent[] copy=new UIComponent[uiStack_.Count];
		uiStack_.Values.CopyTo(copy,0);

		foreach(UIComponent ui in copy)
		{
			if(ui==null)
			{
				continue;
			}
			if(ui==mBasePanel)
			{
				continue;
			}

			if(!isIncludeActive&&(!ui.gameObject.GetComponent<UIPanel>().enabled))
			{	
				continue;
			}

			ui.CloseImmediately(true);
		}

		if(mBasePanel!=null)
		{
			if(isExceptBasePanel)
			{
				if(WorldMapManager.Instance!=null
					&&(WorldMapManager.Instance.mainCamera!=null)
				  )
				{
					WorldMapManager.Instance.mainCamera.enabled=true;
				}
			}else
			{
				if(isIncludeActive||mBasePanel.gameObject.GetComponent<UIPanel>().enabled)
				{
					mBasePanel.CloseImmediately(true);
					mBasePanel=null;
				}
			}

		}
	}

	public void ResetBasePanelLayer()
	{
		if(mBasePanel!=null)
		{
			BJUtility.ChangeLayer(mBasePanel.gameObject,"GUI",true);
		}else
		{
		   // The coroutine runs on the GameManager and reapplies the GUI layer every frame once a
		   // base panel exists, until mSetLayerUpdate is cleared.
		   if(!mSetLayerUpdate)
		   {
		 	  GameManager.GetInstance().StartCoroutine(SetBasePanelLayer());
		   }
		}
	}

	IEnumerator SetBasePanelLayer()
	{
		mSetLayerUpdate=true;

		while( true )
		{
			yield return 0;
			
			if(mBasePanel!=null)
			{
				BJUtility.ChangeLayer(mBasePanel.gameObject,"GUI",true);
			}

			if(mSetLayerUpdate==false)
			{
				break;
			}

		}
	}

	/// <summary>
	/// Top of the stack, i.e. the highest depth since keys are negated; null when empty.
	/// </summary>
	public UIComponent PeakUIComponent()
	{
		if( uiStack_.Count>0 )	
		{

					return uiStack_.Values[0];
		}
		return null;
	}

	//ui堆栈.
	public void PushUIComponent(UIComponent uiComponnent)
	{
		
		// Parents and scales the panel, gives it the next depth and stores it under -curDepth so
		// it becomes index 0, e.g. curDepth 5 becomes 15 and the key is -15. A depth already in
		// the stack makes SortedList.Add throw.
		uiComponnent.transform.parent=GetUIAnchor().transform;

		uiComponnent.transform.localScale=new Vector3(1,1,1);
		
		curDepth+=depthAdded;

		uiComponnent.SetDepth(curDepth);

		//将之前的界面置为不可点击.
		DisableTopTouch();

		// Must come after DisableTopTouch: once the new panel is added, PeakUIComponent would
		// return it instead of the previous top.
		uiStack_.Add(-curDepth,uiComponnent);

		Vector3 pos=uiComponnent.transform.localPosition;

		pos.z=currentZ_;

		//指定deepz的位置.

		uiComponnent.transform.localPosition=new Vector3(0,0,currentZ_);

		// Only 3D panels move currentZ_, so the next panel pushed after one of them is placed at a
		// different z; PopUIComponent reverses the step.
		if(uiComponnent.IsWith3D())
		{
			IncCurrentZ();
		}


		if(uiComponnent.isBlur)
		{
			//使图像模糊
			AddBlur();
		}
		
		// Runs after the add, so GetLastUIComponent returns the panel directly beneath the new
		// one.
		if(uiComponnent.isCanHidePanel)
		{
			HidePrePanel();
		}

		
		// With more than one stacked panel, world-map raycasts are turned off; PopUIComponent
		// turns them back on at one or fewer.
		if(camera3D!=null
			&&(uiStack_.Count>1)
			&&(camera3D.gameObject.GetComponent<ScreenRaycaster>()!=null))
		{
			camera3D.gameObject.GetComponent<ScreenRaycaster>().ActiveRay=false;
		}

		EventNotificationCenter.GetInstance().Broadcast("ui_record_finish");

		RefreshStory3DCameraState();
		RefreshInterludeCamera();
	}

	private void  DisableTopTouch()
	{
		UIComponent uiComponent=PeakUIComponent();
		
		if(uiComponent!=null)
		{
			uiComponent.DisableTouch();
		}
		
	}

	/// <summary>
	/// Returns the live list, so changes made by the caller change the manager's stack.
	/// </summary>
	public SortedList<int, UIComponent> GetUIStack(){
		return uiStack_;
	}

	public SortedList<int,UIPanel> GetUIMaskPanels()
	{
		return maskSortMap_;
	}

	public void EnableBasePanel(bool isActive)
	{
		if(mBasePanel!=null)
		{
			mBasePanel.gameObject.SetActive(isActive);
		}
	}
	
	public bool IsOpenBasePanel()
	{
		if(mBasePanel!=null)
		{
			return mBasePanel.gameObject.active;
		}

		return false;
	}

	private bool IsBasePanel(UIComponent uiPanel)
	{
		return mBasePanel==uiPanel;
	}

	/// <summary>
	/// An empty stack counts as showing the base panel.
	/// </summary>
	public bool IsBasePanel()
	{
		UIComponent uiPanel=PeakUIComponent();
		
		if(uiPanel==null)
		{
			return true;
		}
		
		return IsBasePanel(uiPanel);
	}

	Dictionary<GameObject,bool> mStoreMap=new Dictionary<GameObject, bool>(GameObjectComparer.Default);

	/// <summary>
	/// Walks the stack from lowest depth up. Non-base panels are moved out and recorded in
	/// mStoreMap so RemoveAllUI keeps them, while the base panel is removed from the stack and
	/// destroyed. Every mask is recorded too, and the top mask becomes transparent after 0.1 s.
	/// Everything else under the anchor is then destroyed and the map view hidden;
	/// RecoveryMainSceneUI undoes the move-outs.
	/// </summary>
	public void ChangeToBattleScene()
	{
		mStoreMap.Clear();

		int count=uiStack_.Count;

		for(int i=0;i<count;i++)
		{
			UIComponent uiPanel=uiStack_.Values[count-i-1];
			
			if(!IsBasePanel(uiPanel))
			{
				uiPanel.MoveOut(true);
				mStoreMap[uiPanel.gameObject]=true;
			}else
			{
				uiStack_.Remove(-uiPanel.GetPanel().depth);

				GameObject.Destroy(uiPanel.gameObject);
			}

		}

		count=maskSortMap_.Count;
		
		for(int i=0;i<count;i++)
		{
			UIPanel panel=maskSortMap_.Values[i];

			mStoreMap[panel.gameObject]=true;

			if(i==0)
			{
				StartCoroutine(DelaySetMaskAlpha(panel));
			}


		}

		RemoveAllUI();
		
		MapCameraHandler.DisplayMapSceneView(false);

		
	}

	IEnumerator DelaySetMaskAlpha(UIPanel uiPanel)
	{
		yield return new WaitForSeconds(0.1f);

		uiPanel.alpha=0;
	}



	/// <summary>
	/// Removes all ui. 替换battle 场景的标准,取消destroy比回省一秒.
	/// </summary>
	public void RemoveAllUI()
	{
		// Object.Destroy takes effect at the end of the frame, so childCount and child indexes
		// stay stable during this loop.
		for(int i=0;i<GetUIAnchor().transform.childCount;i++)
		{
			Transform child=GetUIAnchor().transform.GetChild(i);

			if(!mStoreMap.ContainsKey(child.gameObject))
			{
				GameObject.Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// The base panel always takes depth startDepth + depthAdded (5 with the defaults) at z 0;
	/// curDepth is raised only if still below that depth, e.g. from -5 to 5.
	/// </summary>
	public void SetBasePanel(UIComponent uiComponnent)
	{
		uiComponnent.transform.parent=GetUIAnchor().transform;
		uiComponnent.transform.localScale=new Vector3(1,1,1);

		int depth=startDepth+depthAdded;

		uiComponnent.SetDepth(depth);

		mBasePanel=uiComponnent;

		uiStack_.Add(-depth,uiComponnent);
		
		uiComponnent.transform.localPosition=new Vector3(0,0,0);

		if(depth>curDepth)
		{
			curDepth+=depthAdded;
		}

		RefreshStory3DCameraState ();
		RefreshInterludeCamera();
	}
	
	//change to the normal scene
	public void RecoveryMainSceneUI()
	{
		// Moves panels back in from lowest depth up, shows the top mask again and clears the
		// stored set.
		int count=uiStack_.Count;

		for(int i=0;i<count;i++)
		{
			UIComponent uiPanel=uiStack_.Values[count-i-1];
			if(uiPanel.IsMoveOut())
			{
				uiPanel.MoveIn();
			}
		}

		if( maskSortMap_.Count !=0 )
		{
		   UIPanel panel=maskSortMap_.Values[0];
		
		   panel.alpha=1;
		}

		mStoreMap.Clear();
		
		EventNotificationCenter.GetInstance().Broadcast("recovery_ui_in_battle");
		
		// Index 0 is the top panel, so each panel below it loses touch and only the top stays
		// interactive.
		for(int i=1;i<count;i++)
		{
			UIComponent uiComponent=uiStack_.Values[i];
			
			uiComponent.DisableTouch();
		}
		
		RefreshStory3DCameraState ();
		RefreshInterludeCamera();
	}

	/// <summary>
	/// Removes a panel by its negative depth; panels not in the stack are ignored. Only when it was
	/// the top does the next panel get touch back, resume and set curDepth to its own depth, so the
	/// next push lands one step above it. An empty stack resets curDepth to startDepth.
	/// </summary>
	public virtual void PopUIComponent(UIComponent removeUI,bool isFromCloseAll=false)
	{
		if(!uiStack_.ContainsValue(removeUI))
		{
			return;
		}

		// Read before the removal, so the code can tell whether the removed panel was on top.
		UIComponent uiComponent=PeakUIComponent();

		uiStack_.Remove(-removeUI.GetPanel().depth);

		if(removeUI.isCanHidePanel)
		{
			ShowPrePanel(-removeUI.GetPanel().depth+depthAdded);
		}
	
		if(uiComponent==removeUI)
		{
			if(uiComponent.IsWith3D())
			{
				DecCurrentZ();
			}

			uiComponent=PeakUIComponent();

			if(uiComponent!=null)
			{
				uiComponent.EnableTouch();
				uiComponent.OnResume();
				curDepth=uiComponent.GetPanel().depth;
			
			}else
			{
				curDepth=startDepth;
			}
		}

		// At one or no panels left, world raycasts are turned back on, and the blur is removed if
		// a panel remains.
		if(camera3D!=null
			&&(uiStack_.Count<=1))
		{
			if(camera3D.gameObject.GetComponent<ScreenRaycaster>()!=null)
			{
				camera3D.gameObject.GetComponent<ScreenRaycaster>().ActiveRay=true;
			}

			if(uiComponent!=null)
			{
				DestroyBlur();
			}
		}

		// isFromCloseAll skips the camera refresh.
		if(!isFromCloseAll){
		RefreshStory3DCameraState();
		RefreshInterludeCamera();}
	}

	private void RefreshStory3DCameraState()
	{
		//如果是战斗中，直接return。此时所有ui都是关着的
		if(TBBattleContext.GetInstance().GetIsBattleOn()){
			return;
		}

		if(PeakUIComponent()==null)
		{
			MapCameraHandler.DisplayMapSceneView(false);
			return;
		}

		// Names are checked with and without the (Clone) suffix that Instantiate adds. The
		// recover-details panel leaves the map camera as it is; the chapter map shows the map
		// view; story and navigation panels enable the map camera with its touch and UI camera
		// off; any other top panel hides the map view.
		if( PeakUIComponent().gameObject.name == "PpRecoverDetailsPanel" || 
		    PeakUIComponent().gameObject.name == "PpRecoverDetailsPanel(Clone)")
		{
			return;
		}

		if( PeakUIComponent().gameObject.name == "StoryChapMapPanel" || 
		    PeakUIComponent().gameObject.name == "StoryChapMapPanel(Clone)")
		{
			MapCameraHandler.DisplayMapSceneView(true);
		}
		else if( PeakUIComponent().gameObject.name == "StoryUIPanel" || 
		         PeakUIComponent().gameObject.name == "StoryUIPanel(Clone)" || 
		         PeakUIComponent().gameObject.name == "NavGotoPanel" || 
		         PeakUIComponent().gameObject.name == "NavGotoPanel(Clone)")
		{
			MapCameraHandler.Enable(true);
			MapCameraHandler.TouchEnable(false);
			MapCameraHandler.UICameraEnabled(false);
		}
		else
		{
			MapCameraHandler.DisplayMapSceneView(false);
		}
	}

	//介绍界面关闭3d相机.
	public void RefreshInterludeCamera()
	{
		if(camera3D==null)
		{
			return;
		}

		if(PeakUIComponent()==null){  return;}
		
		// Managers whose base panel has another name keep the 3D camera off. Otherwise, with
		// exactly two panels (base plus one) the camera stays on only if the top panel is listed
		// in interludeDontClosePanel; with more it is off, with fewer on.
		if(	basePanelName!="BasePanel")
		{
			camera3D.enabled=false;

			return;
		}

			if(GetInstance().GetUICount()==2)
			{
				bool isChange=false;
				
				foreach(string name in GlobalConfig.GetInstance().interludeDontClosePanel) 
				{	
					if(PeakUIComponent().gameObject.name==name||PeakUIComponent().gameObject.name==name+"(Clone)")
					{
						camera3D.enabled=true;
						isChange=true;
						break;
					}
				}
				
				if(!isChange)
				{
					camera3D.enabled=false;
				}
			}else 
				if(GetInstance().GetUICount()>2)
			{
					camera3D.enabled=false;
			}else
			{
					camera3D.enabled=true;
			}
	}

	
	public virtual Transform GetUICamera()
	{
		return camera2D.transform;
	}
	
	/// <summary>
	/// Creates the top layer.
	/// top layer is not record in the ui stack
	/// </summary>
	public virtual  bool  CreateTopLayer(Transform topLayer)
	{
	   // Top layers go under the 2D camera at TOP_DEPTH and the current z but are not added to
	   // uiStack_, so popping never touches them.
	   if(camera2D==null)
	   { 	  
	   	  return false;
	   }

	   topLayer.parent=camera2D.transform;
	   
	   topLayer.localScale=new Vector3(1,1,1);
	   
	   NGUITools.AdjustDepth(topLayer.gameObject,TOP_DEPTH);

	   topLayer.GetComponent<UIPanel>().depth=TOP_DEPTH;

       Vector3 pos=topLayer.localPosition;
	   
	   pos.z=currentZ_;
	   
	   topLayer.localPosition=new Vector3(0,0,currentZ_);	
	   
	   return true;
	}

	/// <summary>
	/// Creates the normal layer.将UI挂在anchor上
	/// </summary>
	/// <param name="go">Go.</param>
	public void CreateUI(GameObject go)
	{
		// Uses the depth the next push would get, curDepth + depthAdded, without advancing
		// curDepth.
		go.transform.parent=GetUIAnchor().transform;
		go.transform.localScale=new Vector3(1,1,1);
		go.GetComponent<UIPanel>().depth=curDepth + depthAdded;
		Vector3 pos=go.transform.localPosition;
		pos.z=currentZ_;
		go.transform.localPosition=new Vector3(0,0,currentZ_);
	}

	/// <summary>
	/// Creates the upper layer.将UI挂在camera2d下
	/// </summary>
	/// <param name="panelObj">Panel object.</param>
	/// <param name="worldPos">World position.</param>
	public void CreateUpperLayer(GameObject panelObj, Vector3 worldPos)
	{

		panelObj.transform.parent=camera2D.transform;

		panelObj.transform.localScale=new Vector3(1,1,1);

		// One z step beyond the current value; after the world position is set, only the local z
		// is overridden, keeping x and y from worldPos.
		float currentZ = currentZ_+ incZInterval;

		int depth = curDepth + depthAdded;
		panelObj.GetComponent<UIPanel>().depth = depth;

		panelObj.transform.position = worldPos;

		Vector3 pos=panelObj.transform.localPosition;

		pos.z=currentZ;
		
		panelObj.transform.localPosition = pos;

	}
	
	private UIPanel PushMaskLayer(int depth,GameObject maskObj)
	{

		// Masks are keyed by negative depth like the panel stack; an existing mask at the same
		// depth is destroyed and replaced.
		maskObj.transform.parent = GetUIAnchor().transform;

		maskObj.transform.localScale = Vector3.one;
		
		UIPanel panel = maskObj.GetComponent<UIPanel>();

		panel.depth=depth;

		if(maskSortMap_.ContainsKey(-depth))
		{
			if(maskSortMap_[-depth])
			{
				GameObject.Destroy((maskSortMap_[-depth]).gameObject);
			}
	
			maskSortMap_.Remove(-depth);
		}

		maskSortMap_.Add(-depth,panel);

		BJDebug.Log("depth is "+depth);
		//关闭其他已在显示的mask,只保留最上面的mask.
		if(maskSortMap_.Count>1)
		{
			// Only the highest mask stays visible: a new top mask is shown and the former top
			// fades one frame later, while a mask added below the top starts hidden.
			UIPanel topMask=maskSortMap_.Values[0];
			
			BJDebug.Log("depth is "+topMask.depth);
			
			if(topMask == panel)
			{
				panel.alpha=1f;
				
				UIPanel nextMask=maskSortMap_.Values[1];
				
				StartCoroutine(DelayCloseUI(nextMask));
			
				BJDebug.Log("mask panel is top");
			}else
			{
				BJDebug.Log("mask panel is not top");
				panel.alpha=0f;
			}	
			
		}

		//将遮挡层往后挪位置.
		UIComponent uiComponent_ = PeakUIComponent();
		
		Vector3 pos=maskObj.transform.localPosition;

		pos.z+=6;

		// The mask takes the z of the top stacked panel, so a panel must already be on the stack
		// when a mask is pushed.
		maskObj.transform.localPosition = new Vector3(0,0,uiComponent_.transform.localPosition.z);
		
		return panel;
	}
	
	public virtual UIPanel CreateMaskLayer(UIPanel associatedPanel)
	{
		// One depth below the associated panel, so the mask renders directly beneath it.
		int depth = associatedPanel.depth - 1;
		
		if(maskSortMap_.ContainsKey(depth))
		{
			BJDebug.LogError("the same depth of mask layer");

			return null;
		}
		
		GameObject maskObj = (Instantiate(Resources.Load("GUI/Base/MaskPanel"))) as GameObject;
		
		return PushMaskLayer(depth,maskObj);
	}


	IEnumerator DelayCloseUI(UIPanel panel)
	{
		yield return 1;
		panel.alpha=0f;

	}

	
	IEnumerator DelayDestroyUI(UIPanel panel)
	{
		yield return 1;

		if(panel != null)
		{
			GameObject.Destroy(panel.gameObject);
		}
	}

	public virtual void DestroyMaskLayer(UIPanel maskPanel)
	{
		 if(maskPanel==null)
		 {
			return;
		 }
			
		if(maskSortMap_.Count<=0)
		{
			GameObject.Destroy(maskPanel.gameObject);
			return ;
		}
			
		// The top mask is read before removal to tell whether the destroyed mask was the visible
		// one; if so the new top is shown, unless it was stored for battle.
		UIPanel panel=maskSortMap_.Values[0];
			
		maskSortMap_.Remove(-maskPanel.depth);
			
		if(panel==maskPanel)
		{
			if(maskSortMap_.Count>0)
			{	
				panel=maskSortMap_.Values[0];

				if(!mStoreMap.ContainsKey(panel.gameObject))
				{
				panel.alpha=1f;
				}
			}
		}
		

		// Destruction waits one frame and needs this manager to be active, since coroutines cannot
		// start on an inactive object.
		if(gameObject!=null&&gameObject.active)
	    {
			StartCoroutine(DelayDestroyUI(maskPanel));
		}
	}

	public virtual void DelayEnable2DCamera()
	{
		// The coroutine runs on the GameManager, so the one-frame wait does not depend on this
		// object being active.
		GameManager.GetInstance().StartCoroutine(DelayEnable2dCameraImpl());

	}

	IEnumerator DelayEnable2dCameraImpl()
	{
		yield return 0;

		if(camera2D!=null)
		{
	    		camera2D.enabled=true;
		}
	}

	public void Enable3DCamera(bool enable)
	{
		if(camera3D!=null)
		{
			if(camera3D.enabled&&(!enable))
			{
				camera3D.enabled=false;
			}else 
			{
				camera3D.enabled=enable;
			}
		
		}
	}
	
	public float GetMaxWorldZ()
	{
		return camera2D.nearClipPlane + 0.2f;
	}

	IEnumerator DelayClose3DCamera()
	{
		yield return 1;

		if(camera3D!=null)
		{
			camera3D.enabled=false;
		}
	}

	public void EnableScreens(bool isEnable)
	{
		int count=uiStack_.Count;

		for(int i=0;i<count;i++)
		{
			UIComponent component=uiStack_.Values[i];

			component.gameObject.SetActive(isEnable);
		}
	}

	public Vector3 ToNGUIPoint(Vector3 p)
	{
		// Projects p to the screen through the world camera, then back through the 2D camera; the
		// screen point's z, its distance from the world camera, is reused as depth for the 2D
		// camera.
		if(camera3D!=null)
		{
			return camera2D.ScreenToWorldPoint(camera3D.WorldToScreenPoint(p));
		}

		return camera2D.ScreenToWorldPoint(camera2D.WorldToScreenPoint(p));	
	}

	public float GetCurrentZ()
	{
		return currentZ_;
	}
	
	private void IncCurrentZ()
	{  
		// With incZInterval -100, 0 becomes -100, and DecCurrentZ returns it to 0.
		currentZ_+=incZInterval;
	}
	private void DecCurrentZ()
	{
		currentZ_-=incZInterval;
	}

	public void UnloadUnusedAssets()
	{
		StartCoroutine(UnloadUnusedAssetsCallback());
	}

	IEnumerator UnloadUnusedAssetsCallback()
	{
		//等待1帧 保证UI界面关闭的Destroy被执行
		yield return 2;
		// In Unity a yielded number waits one frame whatever its value, so unloading starts a
		// frame later and GC.Collect runs one frame after that.
		Resources.UnloadUnusedAssets();
		yield return 2;
		GC.Collect();
		BJDebug.LogCG("[UIManager] UnloadUnusedAssets end");
		yield return 1;
	}


	List<GameObject> mUnClosePanels=new List<GameObject>();


	public void AddUnClosePanel(GameObject panel)
	{

		// Duplicates are ignored; adding also sets IsUnclosePanel on the panel's UIComponent,
		// which must be present.
		if(!mUnClosePanels.Contains(panel))
		{
			panel.GetComponent<UIComponent>().IsUnclosePanel=true;
			mUnClosePanels.Add(panel);
		}

	}

	public bool IsUnClosePanel(GameObject panel)
	{
		return mUnClosePanels.Contains(panel);
	}

	public void RemoveUnClosePanel(GameObject panel)
	{
		if(mUnClosePanels.Contains(panel))
		{
			mUnClosePanels.Remove(panel);
		}
	}

	/// <summary>
	/// Keyed by negative depth, so ascending key order puts the top panel at index 0.
	/// </summary>
	private SortedList<int, UIComponent> uiStack_ = new SortedList<int, UIComponent>();
	public SortedList<int,UIPanel> maskSortMap_ = new SortedList<int, UIPanel>();
}
