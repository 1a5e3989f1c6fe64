/*
 * Shows or hides the arena summon notification object. After the unit is built, it applies the
 * ArenaManager tip flag. After that, each "arena_unit_tip" broadcast with a bool toggles the same
 * object. The listener added in the constructor stays registered until OnDestroy removes it.
 */
using UnityEngine;

namespace Base
{
    public class ArenaNotifAction
    {
        public GameObject canSummonSign;
        public GameObject canSummonNotify;
        LSharpBehavior mBehavior;
        UnitController mUnit;

        public ArenaNotifAction(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
            Init();
        }

        void InitModel()
        {
            mUnit = mBehavior.GetComponent<UnitController>();
            canSummonSign = mBehavior.GetCtrl("CanSummonSign");
        }

        void ListenerEvent()
        {
            mUnit.AddBuildingDele(OnUnitBuilding);
        }

        void Init()
        {
            EventNotificationCenter.GetInstance().AddListener<bool>("arena_unit_tip", NotifOpen);
        }

        void OnUnitBuilding()
        {
            NotifOpen(ArenaManager.GetInstance().IsShowTip);
        }

        void NotifOpen(bool isOpen)
        {
            // "view_notify" is looked up again on every call, and a missing control is skipped
            // instead of throwing.
            canSummonNotify = mBehavior.GetCtrl("view_notify");
            if (canSummonNotify != null)
            {
                canSummonNotify.SetActive(isOpen);
            }
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<bool>("arena_unit_tip", NotifOpen);
        }
    }
}
