/*
 * Eidolon selection list for a shrine slot. It reuses the base list setup with shrine-specific
 * grid and tween objects and sends the shrine select command. On success, it passes the reply to
 * the owning item's dispatch controller and then closes.
 */
using UnityEngine;

namespace Base
{
    public class ShrineEidolonListController : EidolonListBaseController
    {
        private GoldEidolonItemController itemC_;

        public ShrineEidolonListController(LSharpBehavior behavior)
        {
            // behavior_ is set before InitStart because InitStart looks up controls through it.
            behavior_ = behavior;
            InitStart(DispatchEidolonManager.GetInstance().GetPreShrine());
        }

        public override void InitStart(string str)
        {
            base.InitStart(str);
            grid = behavior_.GetCtrl("shrine_eidolon_dispatch_grid");
            listTween = behavior_.GetCtrl("shrine_eidolon_list_obj").GetComponent<TweenTransform>();
        }

        public void Init(int num, GoldEidolonItemController itemC)
        {
            itemC_ = itemC;
            maxDispatchNum_ = num;
            buildId_ = DispatchEidolonManager.GetInstance().GetCurUnitId();
            commandId_ = NetProtocol.ON_SHRINE_SELECT;
            RefreshDispatchNumText();
        }

        public override void SendSuccess(JsonValue jsonData)
        {
            base.SendSuccess(jsonData);
            itemC_.disC_.LoadDisInfoSuccess(jsonData);
            root_.End();
        }
    }
}
