/*
 * Throttles repeated guild actions per delegate. Call runs an action only if it has never run, or
 * if at least intervalTime has passed since its last run by GameManager time; otherwise it shows a
 * too-frequent tip. Last-run times live in one singleton dictionary. Remove forgets one action,
 * and Discard clears them all and drops the instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class GuildOperatorLimit
    {
        static private GuildOperatorLimit mInstance = null;
        private Dictionary<SystemDelegate.VoidDelegate, long> mActMap;

        private GuildOperatorLimit()
        {
            mActMap = new Dictionary<SystemDelegate.VoidDelegate, long>();
        }

        // 获取实例
        static public GuildOperatorLimit GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new GuildOperatorLimit();
            }

            return mInstance;
        }

        // 隔阈时间调用
        public void Call(SystemDelegate.VoidDelegate actTodo, long intervalTime)
        {
            // Delegates compare equal when they point at the same method on the same object, so
            // separately created delegates for one method share a single throttle entry.
            if (!mActMap.ContainsKey(actTodo))
            {
                mActMap.Add(actTodo, GameManager.GetInstance().GetCurrentTime());
                actTodo();
            }
            else if (GameManager.GetInstance().GetCurrentTime() - mActMap[actTodo] >= intervalTime)
            {
                // The timestamp moves only when the action actually runs, so rejected calls do not
                // extend the wait. With interval 5 and a run at 100, a call at 103 is rejected and
                // a call at 105 runs.
                mActMap[actTodo] = GameManager.GetInstance().GetCurrentTime();
                actTodo();
            }
            else
            { 
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_operator_to_ofter);
            }
        }

        public void Remove(SystemDelegate.VoidDelegate actTodo)
        {
            if (!mActMap.ContainsKey(actTodo))
                return;

            mActMap.Remove(actTodo);
        }

        public void Discard()
        {
            mActMap.Clear();
            // Nulling the instance makes the next GetInstance build a fresh, empty limiter.
            mInstance = null;
        }
    }

}
