/*
 * Loads function-open entries from the GameConfigFunOpen JSON config into a map keyed by story id,
 * then answers lookups by story id or by function id. Each new instance replaces the static one
 * that GetInstance returns, calling the previous instance's Destroy first. Init registers with the
 * monitor manager and rebuilds the map; Clear unregisters and empties it, so Init must run again
 * before lookups return anything.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class FunOpenManager : IBaseManager
    {
        private LSharpBehavior mBehavior;

        #region 单实例
        public FunOpenManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (mInstance != null)
            {
                mInstance.Destroy();
            }
            mInstance = this;
        }


        private static FunOpenManager mInstance = null;

        public static FunOpenManager GetInstance()
        {
            return mInstance;
        }

        private void Destroy()
        {
        }
        #endregion

        private const string FUN_OPEN_CONFIG = "GameConfigFunOpen";

        private Dictionary<int, FunctionOpenConfig> mFunOpenMap = new Dictionary<int, FunctionOpenConfig>();

        #region 接口

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            mFunOpenMap.Clear();
        }

        public System.Collections.IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            mFunOpenMap.Clear();
            //加载json数据
            JsonValue funOpenJson = BJUtility.LoadJsonConfig(FUN_OPEN_CONFIG);
            if (funOpenJson == null || funOpenJson.IsNull())
            {
                // With no config the map stays empty, so GetFunOpenConfig returns null and
                // GetOpenStoryIdByBuildId returns 0.
                yield break;
            }
            // Entries come from the root array; Dictionary.Add throws on a repeated story id,
            // which ends the coroutine with later entries unloaded.
            funOpenJson = funOpenJson.Get("root");
            for (int i = 0; i < funOpenJson.GetLength(); i++)
            {
                FunctionOpenConfig config = new FunctionOpenConfig(funOpenJson.Get(i));
                mFunOpenMap.Add(config.GetStoryId(), config);
            }
            yield return 1;
        }
        #endregion

        public FunctionOpenConfig GetFunOpenConfig(int storyId)
        {
            if (mFunOpenMap.ContainsKey(storyId))
            {
                return mFunOpenMap[storyId];
            }
            return null;
        }

        /// <summary>
        /// Linear scan over the map values, returning 0 when none match; Dictionary order is not
        /// defined, so if several entries share a function id, which story id comes back is not
        /// specified.
        /// </summary>
        public int GetOpenStoryIdByBuildId(int buildId)
        {
            foreach (FunctionOpenConfig info in mFunOpenMap.Values)
            {
                if (info.GetFunOpenId() == buildId)
                {
                    return info.GetStoryId();
                }
            }
            return 0;
        }

    }
}
