/*
 * Dispatch list for the Macrotia building. It initialises the base list under the Macrotia prefix.
 * On a successful send it passes the reply to the owning item's dispatch panel and then closes
 * itself.
 */
using UnityEngine;
namespace Base
{
    public class MacrotiaEidolonListController : EidolonListBaseController
    {
        GoldEidolonItemController itemC_;
        EidolonInfo startItemInfo_;

        public MacrotiaEidolonListController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart(DispatchEidolonManager.GetInstance().GetPreMacrotia());

        }

        public override void InitStart(string str)
        {
            base.InitStart(str);

            grid = behavior_.GetCtrl("Macrotia_eidolon_dispatch_grid");
            listTween = behavior_.GetCtrl("Macrotia_eidolon_list_obj").GetComponent<TweenTransform>();
        }

        /// <summary>
        /// Must run before SendSuccess, which uses itemC_. The building id is taken from the
        /// manager's current unit.
        /// </summary>
        public void Init(int num, GoldEidolonItemController itemC)
        {
            itemC_ = itemC;
            maxDispatchNum_ = num;
            buildId_ = DispatchEidolonManager.GetInstance().GetCurUnitId();
            commandId_ = NetProtocol.ON_SEND_OR_BACK_MACROTIA;
            RefreshDispatchNumText();
        }

        public override void SendSuccess(JsonValue jsonData)
        {
            // Base handling runs first, then the panel reloads from the same reply, and only after
            // that does this UI end.
            base.SendSuccess(jsonData);
            itemC_.disC_.LoadDisInfoSuccess(jsonData);
            root_.End();        
        }
  
    }
}
