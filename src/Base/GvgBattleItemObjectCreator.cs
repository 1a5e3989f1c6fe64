/*
 * Builds and drives one participant entry in the guild-vs-guild battle list. Create clones a
 * template under a parent and makes it active. It then fetches the controller bound to the clone
 * and calls Init with the side flag and slot index. Init fills level, icon and name from the
 * chosen member and resets the death visuals. The constructor subscribes IsShowDieSprite to the
 * "battle_gvg_ui_is_die_show" event, so every live entry receives each broadcast and filters by
 * side flag and index itself; Destroy removes that listener.
 */
using UnityEngine;

namespace Base {

    public class GvgBattleItemObjectCreator {

        private LSharpBehavior mBehaviour;

        private UILabel mLevelLabel;
        private UISprite mHeadIcon;
        private GameObject mHeadBg;
        private UILabel mNameLabel;
        private GameObject mIsDieBg;

        //头像的背景，黄框和蓝框
        private GameObject mNameBg;

        private UISprite mHeadIconDie;

        /// <summary>
        /// Side flag compared against the event's first argument; GvgBattleUIObjectCreator passes 1
        /// for "attacks" entries and 0 for "defends" entries.
        /// </summary>
        private int mIsAttack_;
        /// <summary>
        /// Zero-based position of this entry within its side's list.
        /// </summary>
        private int mIndex_;
        public GvgBattleItemObjectCreator(LSharpBehavior behaviour) {
            mBehaviour = behaviour;
            mLevelLabel = mBehaviour.GetLabel("level_label");
            mHeadIcon = mBehaviour.GetSprite("head_icon");
            mHeadIconDie = mBehaviour.GetSprite("head_icon_die");
            mNameLabel = mBehaviour.GetLabel("name_label");
            mIsDieBg = mBehaviour.GetCtrl("is_die_bg");
            mNameBg = mBehaviour.GetCtrl("name_bg");
            mHeadBg = mBehaviour.GetCtrl("head_bg");
            // Registered once per instance, so each entry adds its own handler to the shared
            // event.
            EventNotificationCenter.GetInstance().AddListener<int, int, bool>("battle_gvg_ui_is_die_show", IsShowDieSprite);
        }

        /// <summary>
        /// The controller is taken from the freshly cloned object, so Init runs on that clone's
        /// widgets rather than on the template's.
        /// </summary>
        public static GvgBattleItemObjectCreator Create(GameObject parent, GameObject preItem, JsonValue json, int _isAttack, int _index) {
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            GvgBattleItemObjectCreator handle = BaseBehavior.GetControllerObj<GvgBattleItemObjectCreator>(obj);
            handle.Init(json, _isAttack, _index);
            return handle;
        }

        public void SetName(string name) {
            mBehaviour.name = name;
        }
        //设置死亡UI的背景
        private void IsShowDieSprite(int isAttack, int index, bool IsDoubleKill) {
            if (mBehaviour == null) {
                return;
            }
            // The event's index counts one ahead of mIndex_. For example, event (1, 3, false)
            // marks attacker slot 2 as dead and moves the name background to attacker slot 3.
            if (isAttack == mIsAttack_) {
                if (mIndex_ == index - 1) {
                    //死亡后的背景
                    if (IsDoubleKill) {
                        mHeadIcon.gameObject.SetActive(true);
                        mHeadIconDie.gameObject.SetActive(false);
                        mIsDieBg.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("is_triple_kill");
                        WeakTipController.Create(LanguageManager.GetInstance().GetText("is_triple_kill_out_battle"));
                    } else {
                        mHeadIcon.gameObject.SetActive(false);
                        mHeadIconDie.gameObject.SetActive(true);
                        mIsDieBg.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("occupy_ui_die");
                    }
                    mIsDieBg.SetActive(true);
                }
                // Within the matching side, only the entry whose index equals the event's index
                // keeps its name background, so the highlight stays on a single entry.
                if (mIndex_ == index) {
                    mNameBg.SetActive(true);
                } else {
                    mNameBg.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the first member whose isHero is 1. If none has it, the last member read is
        /// returned, and an empty "members" array gives null.
        /// </summary>
        public JsonValue GetPlayerData(JsonValue json) {
            JsonValue player = null;
            for (int i = 0; i < json.Get("members").GetLength(); i++) {
                player = json.Get("members").Get(i);
                if (player.Get("isHero").GetInt() == 1) {
                    return player;
                }
            }
            return player;
        }

        public void Init(JsonValue json, int _isAttack, int _index) {
            JsonValue player = GetPlayerData(json);
            mIsAttack_ = _isAttack;
            mIndex_ = _index;
            mLevelLabel.text = player.Get("level").GetString();
            mHeadIcon.spriteName = player.Get("connectId").GetString();
            mHeadIconDie.spriteName = player.Get("connectId").GetString();
            mNameLabel.text = player.Get("name").GetString();
            // Only slot 0 starts highlighted; IsShowDieSprite moves the highlight afterwards.
            if (_index > 0) {
                mNameBg.SetActive(false);
            } else {
                mNameBg.SetActive(true);
            }
            mHeadBg.SetActive(true);
            //此处时用来显示圈图片的
            mIsDieBg.SetActive(false);
            mHeadIcon.gameObject.SetActive(true);
            mHeadIconDie.gameObject.SetActive(false);
        }
        /// <summary>
        /// Unsubscribes the same handler that the constructor added.
        /// </summary>
        void Destroy() {
            EventNotificationCenter.GetInstance().RemoveListener<int, int, bool>("battle_gvg_ui_is_die_show", IsShowDieSprite);
        }
    }
}
