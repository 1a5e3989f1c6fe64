/*
 * Controls one selectable dragon item. Create clones a prefab under a parent, and Init sets the
 * item's sprite and object name from the dragon id. A click calls the delegate set through
 * SetDelegate and then broadcasts embattle_adviace_show with the dragon id, so the advice panel
 * shows recommendations for that dragon.
 */
using UnityEngine;

namespace Base {
    public class EmbattleDragonItemController {
        /// <summary>
        /// 选中背景
        /// </summary>
        private UISprite dragonSprite;
        /// <summary>
        /// 龙神id
        /// </summary>
        private int id;
        private LSharpBehavior mBehavior;
        private SystemDelegate.IntDelegate callBack_;
        public EmbattleDragonItemController(LSharpBehavior behavior) {
            mBehavior = behavior;
            dragonSprite = mBehavior.GetSprite("embattle_dragon_sprite");
            // A click anywhere on the item's root object selects it.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnSelectDragon;
        }
        public static EmbattleDragonItemController Create(GameObject parent, GameObject preObj, int dragonId) {
            GameObject obj = NGUITools.AddChild(parent, preObj);
            obj.SetActive(true);
            EmbattleDragonItemController script = BaseBehavior.GetControllerObj<EmbattleDragonItemController>(obj);
            script.Init(dragonId);
            return script;
        }

        private void Init(int dragonId) {
            id = dragonId;
            // The sprite name is the id as text, so dragon 5 needs a sprite named "5" in the
            // atlas.
            dragonSprite.spriteName = id.ToString();
            mBehavior.gameObject.name = "embattle_dragon_obj" + dragonId;
        }
        public void SetDelegate(SystemDelegate.IntDelegate callBack) {
            callBack_ = callBack;
        }
        private void OnSelectDragon(GameObject go) {
            if (callBack_ != null) {
                callBack_(id);
            }
            // 更新显示推荐队伍
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", id, true);
        }

        public void SetGameObjectState(bool val) {
            mBehavior.gameObject.SetActive(val);
        }
        public int GetItemId() {
            return id;
        }
        public GameObject GetGameObject() {
            return mBehavior.gameObject;
        }


    }
}
