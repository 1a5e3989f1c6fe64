/*
 * Keeps a single static instance: each new instance replaces the stored one and calls Destroy on
 * the previous one first.
 */
using UnityEngine;

namespace Base
{
    public class OneArmBanditManager
    {
        private static OneArmBanditManager instance_;
        private LSharpBehavior mBehavior;

        private const string CONFIG_PATH = "";
        private const string REWARD_PATH = "";

        public OneArmBanditManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
			if(instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;
        }
        public static OneArmBanditManager GetInstance()
        {
            return instance_;
        }
		
		private void Destroy()
		{
		}
		
		private void Clear()
		{
		}
    }
}
