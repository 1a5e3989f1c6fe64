/*
 * Builds one action button in the explore panel from an action config id. It creates or reuses the
 * button object, sets its label, fills its grid with one cost entry per cost item and hooks the
 * click. A click sends the action request for the current explore type. The server reply, success
 * or failure, goes unchanged to the callback given at creation.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class ExploreEvent
	{
		private ExploreAction mExploreAction;
		public const string NAME = "ExplorePanel_btnlist";
		private NetDelegate successFun = null;
		private LSharpBehavior L;
		public ExploreEvent(Transform parent, int id, int index,NetDelegate Fun)
		{
			Create (parent, Vector3.zero, id, index,Fun);
		}

		public ExploreEvent(Transform parent, Vector3 position, int id, int index,NetDelegate Fun)
		{
			Create (parent, position, id, index,Fun);
		}		
		public virtual LSharpBehavior Create(Transform parent, Vector3 position, int id, int index,NetDelegate del)
		{
			ExploreAction exploreAction = ExploreDataManager.instance.GetExploreActionConfig(id); 
			
			
			if (exploreAction != null)
			{
				mExploreAction = exploreAction;
				successFun = del;
				// The button object is created once per instance, and later calls reuse it.
				if (L == null) {
					GameObject go = AssetBundleLoad.Instance.CreateGameObject("ExploreBtn");
					L = BaseBehavior.Create (go, this);
				}
				GameObject mobj_Background = L.GetCtrl ("ExplorePanel_NumBtn_Background");
				UILabel mLabel = L.GetLabel ("ExplorePanel_NumBtn_Label");
				UIGrid mGrid = L.GetCtrl("ExploreBtn_btnlist").GetComponent<UIGrid>();
				mLabel.text = LanguageManager.GetInstance().GetText(exploreAction.name);
				L.transform.parent = parent;
				L.transform.localPosition = position;
				L.transform.localScale = Vector3.one;
				L.name = NAME+index;
				// Children are destroyed immediately because the loop checks childCount, which a
				// deferred destroy would not lower.
				while(mGrid.transform.childCount>0)
				{
					Object.DestroyImmediate( mGrid.transform.GetChild(0).gameObject);
				}
				BJDebug.LogCG("d.Info.GetCostItems(): "+exploreAction.Info.GetCostItems().Count);
				if(exploreAction.Info.GetCostItems().Count>0)
				{
					for(int i=0;i<exploreAction.Info.GetCostItems().Count;i++)
					{	
						ExploreInfo mExploreInfo = new ExploreInfo();
						mExploreInfo.Create(mGrid.transform,exploreAction.Info.GetCostItems()[i]);
					}
					
				}
				mGrid.Reposition();
				UIEventListener.Get(L.gameObject).onClick = OnBtn;

				return L;
			}
			// An unknown id creates nothing and binds no click.
			BJDebug.LogCG("ExploreAction is null, id is " + id);
			return null;
		}
	
		public void OnBtn(GameObject obj)
		{
			SocketNetCommand mCommand = new SocketNetCommand(NetProtocol.EXPLORE_ACTION, CallAttack, CallAttack);
			mCommand.AddField("exploreType", ExploreDataManager.instance.ExploreData.exploreType);
			mCommand.AddField("actionId", mExploreAction.id);
			SocketManager.GetInstance().Send(mCommand);
		}
	
		public void CallAttack(JsonValue json)
		{
			if (successFun != null){
				successFun (json);
			}
		}

	}
    
}
