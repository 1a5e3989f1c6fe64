/*
 * Describes one step of a guide task: its UI target, arrow, image and speaker, plus start and end
 * trigger data parsed from JSON strings. Init must run before the start and end accessors, since
 * they read only the parsed objects. Each instance also acts as an equality comparer that treats
 * steps with the same syncKey as equal.
 */
using System.Collections.Generic;

namespace Base
{
    using Newtonsoft.Json;
    public class GuideStepData : IEqualityComparer<GuideStepData>
    {
        public int syncKey { get; set; }
        public int id { get; set; }
		public int step { get; set; }
        public bool isSkip { get; set; }
        public string path { get; set; }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set;  }
        public string startData { get; set; }
        public string endData { get; set; }
        public GuideManager.GuideComplete complete { get; set; }
        public GuideManager.GuideCmd cmd { get; set; }
        public int action { get; set; }
        public string content { get; set; }
        public ArrowPos arrowPos { get; set; }
        public AnchorType anchor { get; set; }
        public string image { get; set; }
        public int roleId { get; set; }
        public string speakerName { get; set; }

        public GuideManager.GuideStart start;
        JsonValue mStartData;
        JsonValue mEndData;

        /// <summary>
        /// Parses both raw strings and then clears them, so the JSON text is read only once and
        /// later reads go through the parsed fields.
        /// </summary>
        public void Init()
        {
            mStartData = JsonUtility.ToObjectFromJS(startData);
            mEndData = JsonUtility.ToObjectFromJS(endData);

            startData = null;
            endData = null;
        }

        /// <summary>
        /// Only syncKey counts; two steps with different ids or paths but the same syncKey are
        /// equal.
        /// </summary>
        public bool Equals(GuideStepData firstObj, GuideStepData secondObj)
        {
            return firstObj.syncKey == secondObj.syncKey;
        }

        public int GetHashCode(GuideStepData firstObj)
        {
            return firstObj.syncKey.GetHashCode();
        }

        public string speaker
        {
            get
            {
                return speakerName;
            }
        }

        public int roid
        {
            get
            {
                return roleId;
            }
        }

        public float startTime
        {
            get
            {
                return mStartData.Get("time").GetFloat();
            }
        }

        public string targetKey
        {
            get { return mStartData.Get("key").GetString(); }
        }

        /// <summary>
        /// True only when parsed start data exists, is not a JSON null and has a non-null key
        /// entry.
        /// </summary>
        public bool IsWaitUI()
        {
            if (mStartData == null || mStartData.IsNull() || mStartData.Get("key").IsNull())
            {
                return false;
            }
            return true;
        }

        public JsonValue startDataObject { get { return mStartData; } }
        public JsonValue endDataObject { get { return mEndData; } }

        public float endTime
        {
            get { return mEndData.Get("time").GetFloat(); }
        }

        public string GetEndWaitKey()
        {
            return mEndData.Get("key").GetString();
        }

        public string GetStartWaitKey()
        {
            return mStartData.Get("key").GetString();
        }

        public string picture
        {
            get
            {
                return image;
            }
        }

        /// <summary>
        /// 获取Task Data
        /// </summary>
        /// <returns></returns>
        public GuideTaskData GetGuideTaskData()
        {
            // id is the owning task's id, so this looks the task up in the GuideDataManager
            // singleton.
            return GuideDataManager.GetInstance().GetTaskDataConfig(id);
        }
    }
}
