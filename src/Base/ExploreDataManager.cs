/*
 * Loads the three explore config tables and holds the scene currently shown. Each new manager
 * becomes the static instance. Init fills the categories by exploreType, the scenes by sceneId and
 * the actions by id; lookups return null and log every loaded key when an id is missing.
 * ExploreData is the current scene, set by ExploreController and read by other explore code.
 * CallDel asks the server for the explore state, and Call28203 opens either the panel on the
 * prison scene or the entry panel.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemDelegate;

namespace Base
{
	public class ExploreDataManager
	{
		private static ExploreDataManager instance_ = null;
		
		private const string EXPLORE_CONFIG_CLASS  = "GameConfigExplore";
		private const string EXPLORE_CONFIG_DATA   = "GameConfigExploreScene";
		private const string EXPLORE_CONFIG_ACTION = "GameConfigExploreAction";
		public const string EXPLORE_ENTRY_PANEL = "ExploreEntryPanel";
		
		private Dictionary<int, ExploreClass> s_lst     = new Dictionary<int, ExploreClass >();
		private Dictionary<int, ExploreData> s_lstStep  = new Dictionary<int, ExploreData>();
		private Dictionary<int, ExploreAction> s_lstBtn = new Dictionary<int, ExploreAction>();
	
		private ExploreClass mSelectExploreClass;
		
		public ExploreData ExploreData;
		
		public ExploreDataManager(LSharpBehavior behavior)
		{
			// A newer manager takes over, and the previous one gets Destroy called first.
			if (instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;
		}

		private void Destroy()
		{
		}

		public void Init()
		{
			 
			// Tables are only added to: calling Init twice without Clear logs every row as a
			// duplicate and keeps the first copy.
			ExploreClassInit();
			ExploreDataInit();
			ExploreBtnInit();
		}
		
		public void Clear() 
		{
			s_lst.Clear();
			s_lstStep.Clear();
			s_lstBtn.Clear();
		}
		
		public ExploreClass GetSelectExploreClass()
		{
			return mSelectExploreClass;
		}
		
		public void SetSelectExploreClass(ExploreClass exploreClass)
		{
			mSelectExploreClass = exploreClass;
		}

		public static int GetExploreType()
		{
	 
			// Reads the current scene, so ExploreData must have been set by the controller first.
			return instance.ExploreData.exploreType;
		}
		
		public void CallDel()
	    {
	        SocketNetCommand mCommand = new SocketNetCommand(NetProtocol.EXPLORE_STATE, Call28203, Call28203);
	        SocketManager.GetInstance().Send(mCommand);
	    }

		public void Call28203(JsonValue json)
		{
			// A lock time opens the panel straight on the first type-4 scene with that time as the
			// countdown; the available count is 0 if the reply has none.
			if (!json.Get("lockRemainingTime").IsNull()) // 被监禁需要倒计时
			{
				int avaliableCount = 0;
				if (!json.Get("availableCount").IsNull())
				{
					avaliableCount = json.Get("availableCount").GetInt();
				}
				int mHostage = json.Get("lockRemainingTime").GetInt();
				ExploreData d = GetSceneTypeData(4);
				if (d != null)
				{
					ExploreController.Create(d.sceneId, avaliableCount, mHostage);
				}
				else
				{
					BJDebug.LogCR("ERROR Call28203 ExploreData is null");
				}
			}
			else
			{
				// Without a lock, the explore entry panel opens through navigation.
				NavigationManager.Instance.OpenNav(EXPLORE_ENTRY_PANEL);
				
			}
		}

		public static ExploreDataManager instance
		{
			get { return instance_; }
		}
		
		public void ExploreClassInit()
		{
			JsonValue mJsonData = BJUtility.LoadJsonConfig(EXPLORE_CONFIG_CLASS).Get("root");
			for (int i = 0; i < mJsonData.GetLength(); i ++)
			{
				ExploreClass class1 = new ExploreClass(mJsonData.Get(i));
				
				if (!s_lst.ContainsKey(class1.exploreType))
				{				
					s_lst.Add(class1.exploreType, class1);
				}
				else
				{
					BJDebug.LogWarning("配置异常，重复添加itemId:" + class1.exploreType);
				}
			}
		}
		

		public void ExploreDataInit() 
		{
			JsonValue mJsonData = BJUtility.LoadJsonConfig(EXPLORE_CONFIG_DATA).Get("root");
			for (int i = 0; i < mJsonData.GetLength(); i ++)
			{
				
				ExploreData data = new ExploreData(mJsonData.Get(i));
				
				if (!s_lstStep.ContainsKey(data.sceneId))
				{
					s_lstStep.Add(data.sceneId, data);
				}
				else
				{
					BJDebug.LogWarning("配置异常，重复添加 explore id:" + data.sceneId);
				}
			}
		}
		
		public void ExploreBtnInit()
		{
			JsonValue mJsonData = BJUtility.LoadJsonConfig(EXPLORE_CONFIG_ACTION).Get("root");
			for (int i = 0; i < mJsonData.GetLength(); i ++)
			{
				
				ExploreAction Btn = new ExploreAction(mJsonData.Get(i));
				
				if (!s_lstBtn.ContainsKey(Btn.id))
				{
					s_lstBtn.Add(Btn.id, Btn);
				}
				else
				{
					BJDebug.LogWarning("配置异常，重复添加 explore Btn id:" + Btn.id);
				}
			}
		
		}

		
		
		
	    public ExploreAction GetExploreActionConfig(int id)
		 {
			// A missing id throws in the indexer; the catch logs the id and every loaded key, then
			// returns null. The scene and class lookups work the same way.
			try
			{
				ExploreAction action = s_lstBtn[id];
				return action;
			}
			catch
			{
				BJDebug.LogError("【id:】" + id);
				foreach (int test in s_lstBtn.Keys)
				{
					BJDebug.Log("【Key:】" + test);
				}
			}
			return null;
		}
	    public Dictionary<int,ExploreAction> GetExploreBtnLst()
		 {
			// Returns the live dictionary, so a caller that changes it changes the table.
			return s_lstBtn;
		}
   	    public ExploreData GetExploreDataConfig(int id)
	    {
			try
			{
				ExploreData exploreData = s_lstStep[id];
				return exploreData;
			}
			catch
			{
				BJDebug.LogError("【id:】" + id);
				foreach (int test in s_lstStep.Keys)
				{
					BJDebug.Log("【Key:】" + test);
				}
			}
			return null;
		}
   	    public Dictionary<int, ExploreData> GetExploreDataLst()
	    {
			return s_lstStep;
		}
		
		public ExploreData GetSceneTypeData(int sceneType)
		{
			if (s_lstStep == null || s_lstStep.Count == 0)
			{
				return null;
			}
			
			// Returns whichever scene of that type the dictionary yields first, or null if there
			// is none.
			foreach(int key in s_lstStep.Keys)
			{
				ExploreData data = s_lstStep[key];
				if (data.sceneType == sceneType)
				{
					return data;
				}
			}
			return null;
			
		}
		
		  

   	    public ExploreClass GetExploreClassConfig(int id)
		{
			try
			{
				ExploreClass exploreClass = s_lst[id];//通过id去取exploreClassData
				return exploreClass;
			}
			catch
			{
				BJDebug.LogError("【id:】" + id);
				foreach (int test in s_lst.Keys)
				{
					BJDebug.Log("【Key:】" + test);
				}
			}
			return null;
		}
   	    public Dictionary<int, ExploreClass> GetExploreClassLst()
		{
			return s_lst;
		}
		
	
	}
}
