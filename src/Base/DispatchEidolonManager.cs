/*
 * Holds the dispatch settings shared by the list items and the detail panel. These are the current
 * unit id, the control-name prefixes for the shrine, gold and macrotia lists, and integer values
 * from GlobalConfig. GetInstance returns the most recently constructed manager.
 */
using UnityEngine;

namespace Base
{
    public class DispatchEidolonManager
    {
        private const string MACROTIA_MAX_NUM = "macrotiaRelicMaxProduceNum";
        private static DispatchEidolonManager instance_;
        private string mCurUnitId = string.Empty;
        private const string PRE_SHRINE = "shrine_";
        private const string PRE_GOLD = "gold_";
        private const string PRE_MACROTIA = "Macrotia_";
        private Transform goldCamera;
        
        /// <summary>
        /// Each new manager replaces the static instance after calling Destroy on the previous one,
        /// so GetInstance returns null until the first construction.
        /// </summary>
        public DispatchEidolonManager(LSharpBehavior behavior)
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        private void Destroy()
        {

        }

        public static DispatchEidolonManager GetInstance()
        {
            return instance_;
        }

        public void Init()
        {
        }

        public void Clear()
        {
        }

        public Transform GetCameraObj()
        {
            return goldCamera;
        }

        /// <summary>
        /// A null or empty stored id falls back to the unit currently selected in UnitViewManager.
        /// When no unit is selected, the result is an empty string, which JudgeState compares
        /// against guard building ids.
        /// </summary>
        public string GetCurUnitId()
        {
            if (mCurUnitId == null || mCurUnitId == string.Empty)
            {
                UnitController unit = UnitViewManager.GetInstance().GetCurUnit();
                if (unit != null)
                {
                    return unit.GetUnitId();
                }
                return string.Empty;
            }
            return mCurUnitId;
        }

        public void SetCurUnitId(string unitId)
        {
            mCurUnitId = unitId;
        }

        /// <summary>
        /// The config value stored under openList is parsed as JSON text.
        /// </summary>
        public JsonValue GetVipOpenList(string openList)
        {
            string vipList = GlobalConfig.GetInstance().GetGameValueByKey(openList);
            JsonValue vipJson = JsonUtility.ToObjectFromJS(vipList);
            return vipJson;
        }

        public int GetMacrotiaMaxProduceNum()
        {
            // int.Parse throws if the config value is missing or not an integer. The shrine
            // getters below behave the same way.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey(MACROTIA_MAX_NUM));
        }

        public int GetShrineEveryUnitsExp()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("shrineExpPerUnit"));
        }

        public int GetShrineEveryTimeGetExp()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("shrineUnitMin"));
        }

        public int GetShrineMaxTimeGetExp()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("shrineUnitLimit"));
        }

        /// <summary>
        /// DispatchEidolonListItemController compares its control prefix to this value to decide
        /// whether to build the shrine slider.
        /// </summary>
        public string GetPreShrine()
        {
            return PRE_SHRINE;
        }

        public string GetPreGold()
        {
            return PRE_GOLD;
        }

        public string GetPreMacrotia()
        {
            return PRE_MACROTIA;
        }
    }
}
