/*
 * Drives a list of eidolons to dispatch to a building. InitStart finds controls by name prefix,
 * builds one item for each configured eidolon, and one frame later selects the items already
 * dispatched. The confirm button collects every owned eidolon whose item is dispatched and sends
 * them with buildId_ under commandId_. On reply, the changed eidolon infos are stored and the
 * building unit gets the reply as extra info. Subclasses set behavior_ before InitStart, and set
 * buildId_, commandId_, maxDispatchNum_, grid and listTween before the calls that use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base
{
   public class EidolonListBaseController
   {
      /// <summary>
      /// Number of rows the turn-page button advances, and also the margin kept before the last
      /// row.
      /// </summary>
      const int pageItemCount=3;
      public GameObject eidolonListItemObj_;	// 精灵list的预制对象
      public GameObject listItemTable_;	// 精灵列表的预制对象
      public GameObject confirBtn_;	 // 确认派遣按钮
      public UILabel needDispatchText_;	 // 派遣文本显示lable
      public UILabel dispatchNumText_;	 // 派遣数量比例显示lable
      public GameObject itemBg_;	// 选中标志的背景
      public GameObject grid; // 详细界面grid
      public TweenTransform listTween; //动画tween
      public GameObject detailStarPos; // 详细界面起始位置
      public GameObject detailEndPos; // 详细界面结束位置
      public GameObject turnPage; 	// 翻页按钮
      protected UIMoveToItemAction mMoveAction;

      /// <summary>
      /// Items keyed by eidolon id; OnSureDispatch looks up every owned eidolon here.
      /// </summary>
      private Dictionary<int,DispatchEidolonListItemController> itemMap_=new Dictionary<int, DispatchEidolonListItemController>();	// 精灵obj的map
      private List<DispatchEidolonListItemController> curItem_=new List<DispatchEidolonListItemController>();
      /// <summary>
      /// Item count used for paging; it starts at zero and grows only through
      /// RefreshRealEidolonNum.
      /// </summary>
      protected int realEidolonNum_;
      protected string buildId_;
      protected int maxDispatchNum_; // 最大派遣数量
      protected int dispatchNum_ ; // 当前派遣数量
      protected short commandId_;  // 请求id
      protected EidolonInfo newInfo_;
      protected DispatchEidolonDetail detail_;  // 精灵详细页面
      protected DispatchEidolonListItemController currentItem_;	// 当前界面选中的item
      protected UIComponent root_;
      protected LSharpBehavior behavior_;

      public EidolonListBaseController( LSharpBehavior behavior) 
      {
         behavior_=behavior;
         InitStart(string.Empty);
      }
      
      /// <summary>
      /// Leaves behavior_ unset, so a subclass assigns it before calling InitStart.
      /// </summary>
      public EidolonListBaseController()
      {
      }

      /// <summary>
      /// str is prepended to every control name, so one layout can hold several prefixed lists.
      /// </summary>
      public virtual void InitStart(string str)
      {
         root_=behavior_.GetComponent<UIComponent>();
         itemBg_=behavior_.GetCtrl(str+"eidolon_list_item_bg");                              // 选中标志的背景
         confirBtn_=behavior_.GetCtrl(str+"sure_dispatch_btn");						// 确认派遣按钮
         eidolonListItemObj_=behavior_.GetCtrl(str+"eidolon_list_item_obj");			// 精灵list的预制对象
         listItemTable_=behavior_.GetCtrl(str+"eidolon_list_table");					// 精灵列表的预制对象
         needDispatchText_=behavior_.GetLabel(str+"dispatch_lable_text");			// 派遣文本显示lable
         needDispatchText_.text=LanguageManager.GetInstance().GetText("base_dispatch_lable_text");
         dispatchNumText_=behavior_.GetLabel(str+"dispatch_num_text");				// 派遣数量比例显示lable
         detailStarPos=behavior_.GetCtrl(str+ "eidolon_detail_normal_pos");			// 详细界面起始位置
         detailEndPos=behavior_.GetCtrl(str+ "eidolon_detail_tween_pos");			// 详细界面结束位置
         turnPage=behavior_.GetCtrl(str+ "turn_page");								// 翻页按钮
         mMoveAction=behavior_.GetCtrl(str+"eidolon_list_scroll_view").GetComponent<UIMoveToItemAction>(); //list滑动组件
         UIEventListener.Get(confirBtn_).onClick=OnSureDispatch;
         UIEventListener.Get(turnPage).onClick=OnTurnPage;
         GetEidolonList(str);
      }

      public void RefreshRealEidolonNum()
      {
         realEidolonNum_++;
      }

      public void GetEidolonList(string str)
      {
         Dictionary<int,EidolonConfig> map=EidolonManager.GetInstance().GetEidolonMap();
         Dictionary<int,EidolonInfo> infomap=EidolonManager.GetInstance().GetEidolonInfoMap();
         foreach(var pair in map )
         {
            DispatchEidolonListItemController controller=DispatchEidolonListItemController.Create(listItemTable_,
                                                                                                 eidolonListItemObj_,
                                                                                                 pair.Value.GetId(),
                                                                                                 this,
                                                                                                 str);
            itemMap_[pair.Value.GetId()]=controller;
            if(controller.GetState()==BaseEidolonState.dispatched)
            {
               curItem_.Add(controller);
            }
         }
         // Lays out the grid once, after all items were added.
         listItemTable_.GetComponent<UIGrid>().Reposition();

         behavior_.StartCoroutine(InitCurrentItem());

      }

      /// <summary>
      /// Waits one frame, then selects each dispatched item. An item at max level is set back to
      /// normal, deselected and taken off the dispatch count, so maxed eidolons do not stay
      /// dispatched. After that the count text is redrawn.
      /// </summary>
      System.Collections.IEnumerator InitCurrentItem()
      {
         yield return 0;

         foreach(var current in curItem_)
         {
            current.SetCurrentItemTrue(true);
            if(current.GetIsLvMax())
            {
               current.RefreshState(BaseEidolonState.normal);
               current.SetCurrentItemTrue(false);
               CutDispatchNum();
            }
         }
         RefreshDispatchNumText();

      }
      
      public void OnSureDispatch(GameObject go)
      {
         JsonValue jsonList=JsonValue.Array(); 
         Dictionary<int,EidolonInfo> infomap=EidolonManager.GetInstance().GetEidolonInfoMap();
         foreach(var pair in infomap)
         {
            // Every owned id needs an item in itemMap_, otherwise the indexer throws.
            BaseEidolonState state=itemMap_[pair.Value.GetEidolonID()].GetState();
            if(state==BaseEidolonState.dispatched)
            {
               jsonList.Add(pair.Value.GetEidolonID());
            }
         }
         SendDispatch(jsonList);
      }

      // 点击翻页物体
      public void OnTurnPage(GameObject go)
      {

         // Rows = ceil(realEidolonNum_ / maxPerLine): for example, 10 items at 3 per line give 3
         // full rows plus 1 partial row, so 4.
         int allItemNum=realEidolonNum_/listItemTable_.GetComponent<UIGrid>().maxPerLine;
         if(realEidolonNum_%listItemTable_.GetComponent<UIGrid>().maxPerLine>0)
         {
            allItemNum++;
         }
      
         int curItemNum=1;
         if(mMoveAction.itemSize!=0)
         {
            // The current row is the scroll offset in y divided by the row size, plus one; an
            // itemSize of zero keeps row 1.
            curItemNum=(int)(mMoveAction.transform.localPosition.y/mMoveAction.itemSize)+1;

         }
         int realNum=curItemNum+pageItemCount;
         // Near the end the target is clamped: with 10 rows, from row 6 the target 9 is at least
         // 7, so it becomes 10 - 3 + 1 = 8.
         if(curItemNum+pageItemCount>=(allItemNum-pageItemCount))
         {
            realNum=allItemNum-pageItemCount+1;
         }
         mMoveAction.MoveToIndex(realNum,false,1);
      }

      /// <summary>
      /// One detail view is reused until it is closed; callBack becomes its reset callback.
      /// </summary>
      public void OnShowDispatchDetail(int eidolonId,VoidDelegate callBack)
      {
         if(detail_==null)
         {
            detail_=DispatchEidolonDetail.Create(grid);   // 派遣界面详细控制对象;
         }
         detail_.RefreshInfo(eidolonId);  // 设置界面信息;
         detail_.SetCallBack(callBack);  // 设置重置按钮的回调为item的Reset函数;
         listTween.PlayForward(); // 先把list界面移除至界面最左边
         detail_.PlayTweenAnim(detailStarPos,detailEndPos); // 开始实现过渡动画;
      }

      /// <summary>
      /// Clearing detail_ makes the next OnShowDispatchDetail create a new detail view.
      /// </summary>
      public void OnCloseDispatchDetail()
      {
         if(detail_!=null)
         {
            listTween.PlayReverse();
            detail_.OnClose();
            detail_=null;
         }

      }

      private void SendDispatch(JsonValue jsonList)
      {
         SocketNetCommand socketCommand=new SocketNetCommand(commandId_,SendSuccess);
         socketCommand.AddField("buildingId",buildId_);
         socketCommand.AddField("eidolonIds",jsonList);
         SocketManager.GetInstance().Send(socketCommand);
      }


      /// <summary>
      /// The gold-mine list overrides this, calls it first, then does its own follow-up.
      /// </summary>
      public virtual void SendSuccess(JsonValue jsonData)
      {
         ChangeEidolonInfo(jsonData);
         UnitController controller=UnitViewManager.GetInstance().GetUnitControllerById(buildId_);
         controller.SetUnitExtraInfo(jsonData);
      }

      private void ChangeEidolonInfo(JsonValue json)
      {
         // A reply without changeEidolonInfo leaves the eidolon data as it was.
         if(json.Get("changeEidolonInfo").IsNull())
         {
            return;
         }

         for(int i=0;i<json.Get("changeEidolonInfo").GetLength();i++)
         {
            EidolonInfo info=new EidolonInfo();
            info.Init(json.Get("changeEidolonInfo").Get(i));
            EidolonManager.GetInstance().ChangeEidolonInfo(info);
         }
      }

      public void RefreshDispatchNumText()
      {
         // Shows, for example, 2/5 for two dispatched out of five allowed.
         dispatchNumText_.text=dispatchNum_+"/"+maxDispatchNum_;
      }

      public int GetMaxDispatch()
      {
         return maxDispatchNum_;
      }

      public int GetDispatchNum()
      {
         return dispatchNum_;
      }

      /// <summary>
      /// No bound against maxDispatchNum_ is applied in either counter.
      /// </summary>
      public void AddDispatchNum()
      {
         dispatchNum_++;
      }
      
      public void CutDispatchNum()
      {
         dispatchNum_--;
      }
   }
}
