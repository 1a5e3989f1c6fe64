/*
 * Gold-mine variant of the dispatch list: it builds the base list with the gold prefix and adds
 * the gold detail grid and list tween. Init takes the slot's limit and the current unit id. After
 * a successful dispatch it also passes the reply to the owning panel so the slots reload, then
 * ends the UI component.
 */
using UnityEngine;
using SystemDelegate;
namespace Base
{
   public class GoldEidolonListController:EidolonListBaseController
   {
      private GoldEidolonItemController itemC_;

      public GoldEidolonListController(LSharpBehavior behavior) 
      {
         behavior_=behavior;
         InitStart(DispatchEidolonManager.GetInstance().GetPreGold());
      }

      public override void InitStart(string str)
      {
         base.InitStart(str);
         grid=behavior_.GetCtrl("gold_eidolon_dispatch_grid");									// 详细界面重用Grid;
         listTween=behavior_.GetCtrl("gold_eidolon_list_obj").GetComponent<TweenTransform>();	// 动画槽;
      }

      public void Init(int num,GoldEidolonItemController itemC)
      {
         itemC_=itemC;
         maxDispatchNum_=num;			// 最大派遣数量，以后可以通过vip表计算后传入
         buildId_=DispatchEidolonManager.GetInstance().GetCurUnitId();		// 可以通过管理类获得当前Unit的id

         // 金矿派造精灵的请求id
         commandId_=NetProtocol.ON_SEND_OR_BACK;
         RefreshDispatchNumText();  // 分配数据
      }

      public override void SendSuccess(JsonValue jsonData)
      {
         base.SendSuccess(jsonData);
         itemC_.disC_.LoadDisInfoSuccess(jsonData);
         root_.End();
      }

   }
}
