/*
 * Builds the two-sided guild-vs-guild battle header. Create clones the template at local y 475
 * under the parent and runs Init. Init clears both grids and adds one GvgBattleItemObjectCreator
 * entry per "attacks" element and per "defends" element, passing side flag 1 or 0 and the
 * zero-based index. When TBBattleContext reports a revert, the grids, templates and atk/def labels
 * are swapped, so attackers appear on the right. Both grids are then told to lay out again.
 */
using UnityEngine;

namespace Base {

    public class GvgBattleUIObjectCreator {

        private LSharpBehavior mBehaviour;
        private GameObject mLeftGrid_;
        private GameObject mLeftItem_;

        private GameObject mRightGrid_;
        private GameObject mRightItem_;


        private UILabel mVsLeft_;

        private UILabel mVsRight_;

        public GvgBattleUIObjectCreator(LSharpBehavior behaviour) {
            mBehaviour = behaviour;
            mLeftGrid_ = mBehaviour.GetCtrl("gvg_battle_left_item_list_tabel");
            mLeftItem_ = mBehaviour.GetCtrl("gvg_battle_left_item_object");
            mRightGrid_ = mBehaviour.GetCtrl("gvg_battle_right_item_list_tabel");
            mRightItem_ = mBehaviour.GetCtrl("gvg_battle_right_item_object");
            mVsLeft_ = mBehaviour.GetLabel("vs_left");
            mVsRight_ = mBehaviour.GetLabel("vs_right");
        }

        public static GvgBattleUIObjectCreator Create(GameObject parent, GameObject preItem, JsonValue json) {
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(0, 475, 0);
            GvgBattleUIObjectCreator handle = BaseBehavior.GetControllerObj<GvgBattleUIObjectCreator>(obj);
            handle.Init(json);
            return handle;
        }

        public void Init(JsonValue json) {
            // Clearing first means a repeated Init replaces the entries instead of stacking new
            // ones on the old.
            BJUtility.PurgeChildren(mLeftGrid_);
            BJUtility.PurgeChildren(mRightGrid_);

            GameObject leftGrid = mLeftGrid_;
            GameObject leftItem = mLeftItem_;
            GameObject rightGrid = mRightGrid_;
            GameObject rightItem = mRightItem_;

            // The swap only redirects which grid and template each list uses. The loops below
            // still pass side flag 1 for attacks and 0 for defends.
            if (TBBattleContext.GetInstance().IsRevert()) {
                leftGrid = mRightGrid_;
                leftItem = mRightItem_;
                rightGrid = mLeftGrid_;
                rightItem = mLeftItem_;
                mVsLeft_.text = LanguageManager.GetInstance().GetText("occupy_def");
                mVsRight_.text = LanguageManager.GetInstance().GetText("occupy_atk");
            } else {
                mVsLeft_.text = LanguageManager.GetInstance().GetText("occupy_atk");
                mVsRight_.text = LanguageManager.GetInstance().GetText("occupy_def");
            }

            for (int i = 0; i < json.Get("attacks").GetLength(); i++) {
                JsonValue data = json.Get("attacks").Get(i);
                // With 3 attacks and no revert, i = 0, 1, 2 are named _3, _2, _1. With a revert
                // they are named _1, _2, _3.
                GvgBattleItemObjectCreator item = GvgBattleItemObjectCreator.Create(leftGrid, leftItem, data, 1, i);
                if (TBBattleContext.GetInstance().IsRevert()) {
                    item.SetName("gvg_battle_left_item_object_" + (i + 1));
                } else {
                    item.SetName("gvg_battle_left_item_object_" + (json.Get("attacks").GetLength() - i));
                }
            }
            for (int i = 0; i < json.Get("defends").GetLength(); i++) {
                JsonValue data = json.Get("defends").Get(i);
                // Defends use the opposite numbering to attacks and the same name prefix. With 3
                // defends and no revert they are named _1, _2, _3.
                GvgBattleItemObjectCreator item = GvgBattleItemObjectCreator.Create(rightGrid, rightItem, data, 0, i);
                if (TBBattleContext.GetInstance().IsRevert()) {
                    item.SetName("gvg_battle_left_item_object_" + (json.Get("defends").GetLength() - i));
                } else {
                    item.SetName("gvg_battle_left_item_object_" + (i + 1));
                }
            }
            // The layout is requested on the stored grid fields, so both grids are refreshed
            // whichever way the revert swapped them.
            mLeftGrid_.GetComponent<UIGrid>().repositionNow = true;
            mRightGrid_.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
