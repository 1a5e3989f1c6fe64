/*
 * Shows a hero's honor badge under a given parent. Create instantiates the icon prefab, parents
 * it, records the parent and its starting rotation, and loads the badge for the given id. Refresh
 * replaces the badge prefab under mHonorSite when the id changes, and clears it for id 0.
 * AddListener ties Refresh to the "hero_honor_id_change" broadcast, which OnDestroy removes. With
 * isUpdata set, a per-frame coroutine holds the icon at its captured rotation and destroys it once
 * the parent is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class HonorIconCtr
    {
        private const string Path = "honor_icon_obj";
        private LSharpBehavior mBehavior;
        private GameObject mParent;

        public GameObject mGameObject;
        public GameObject mHonorSite;

        private Quaternion mRotation;

        /// <summary>
        /// Last id shown. It starts at 0, so Refresh(0) on a fresh icon returns at once.
        /// </summary>
        private int mHonorId;

        private HeroHonorConfig mConfig;

        private bool mIsUpdata;

        public HonorIconCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mHonorSite = mBehavior.GetCtrl("HonorSite");
            mGameObject = mBehavior.gameObject;

        }

        public static HonorIconCtr Create(GameObject parent, int honorId,bool isUpdata = false)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(Path);
            HonorIconCtr ctr = BaseBehavior.GetControllerObj<HonorIconCtr>(go);
            NGUIUtility.SetParent(go, parent);
            //修改位置
            Vector3 v = parent.transform.localPosition;
            // This zeroes the parent's local z, not the icon's.
            parent.transform.localPosition = new Vector3(v.x, v.y, 0);

            ctr.mParent = parent;
            // Rotation is captured after parenting. DoUpdate restores it every frame.
            ctr.mRotation = go.transform.rotation;
            ctr.mIsUpdata = isUpdata;
            
            ctr.init(honorId);
            return ctr;
        }

        /// <summary>
        /// Skips a repeated id. Id 0 clears the badge. When the config lookup returns null, the old
        /// badge stays. Otherwise the badge prefab named by the config's name key replaces it, and
        /// the key is logged if loading fails.
        /// </summary>
        public void Refresh(int honorId)
        {
            if (honorId == mHonorId)
            {
                return;
            }
            mHonorId = honorId;
            if (honorId == 0)
            {
                BJUtility.PurgeChildren(mHonorSite, false);
                return;
            }
            mConfig = HeroManager.GetInstance().GetHonorConfigById(honorId);
            if (mConfig != null)
            {
                BJUtility.PurgeChildren(mHonorSite, false);
                GameObject go = AssetBundleLoad.Instance.CreateGameObject(mConfig.GetNameKey());
                if (go)
                {
                    NGUIUtility.SetParent(go, mHonorSite);
                }
                else
                {
                    BJDebug.LogCG("" + mConfig.GetNameKey());
                }
            }
           
        }

        public void SetScale(float scale)
        {
            mGameObject.transform.localScale = new Vector3(scale, scale, scale);

        }

        private void init(int honorId)
        {
            Refresh(honorId);

            if (mIsUpdata)
            {
                mBehavior.StartCoroutine(DoUpdate());
            }
        }

        public void AddListener()
        {
            EventNotificationCenter.GetInstance().AddListener<int>("hero_honor_id_change", Refresh);
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("hero_honor_id_change", Refresh);
        }

        /// <summary>
        /// Keeps the icon from turning with its parent. Unity reports a destroyed parent as null,
        /// so the icon destroys itself and the loop ends.
        /// </summary>
        private IEnumerator DoUpdate()
        {
            while (true)
            {
                yield return 0;
                if (mParent != null)
                {
                    mGameObject.transform.rotation = mRotation;
                }
                else
                {
                    Object.Destroy(mGameObject);
                    break;
                }
            }
        }
    }

}
