/*
 * Drives one slot in a draggable team list. The constructor finds the slot's child widgets and its
 * DragTeamController, and SetInfo switches the slot between two looks: a waiting look with
 * dragging off, or a filled look built from a JSON entry with dragging on. The GameObject's name
 * holds the slot's integer index. The drag start callback parses that name into the drag item id,
 * and ResetItemIndex rewrites both together so they stay in step. IsCanDrag is changed together
 * with the drag component's enabled flag in SetInfo and DisableDrag.
 */
using UnityEngine;

namespace Base
{
    public class GuildLandOccupyTeamItemController
    {
        private LSharpBehavior mBehavior;
        private GameObject mNormalState;
        private GameObject mWaitState;

        protected GameObject iconReplace = null;

        protected UILabel lvLabel = null;
        protected UILabel nameLabel = null;
        protected UILabel powerNumLabel = null;
        protected BJLanguageTextPair[] mGuildLandOccupyLabs;

        /// <summary>
        /// Starts as an empty JsonValue, so GetJson returns non-null before the first SetInfo;
        /// SetInfo(null) replaces it with null.
        /// </summary>
        private JsonValue mJson = new JsonValue();
        private DragTeamController dragTeam;
        public bool IsCanDrag = false;

        public GuildLandOccupyTeamItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNormalState = mBehavior.GetCtrl("normal_state");
            mWaitState = mBehavior.GetCtrl("wait_state");
            iconReplace = mBehavior.GetCtrl("list_icon_repalce");
            lvLabel = mBehavior.GetLabel("friend_player_level_label");
            nameLabel = mBehavior.GetLabel("player_list_name_label");
            powerNumLabel = mBehavior.GetLabel("friend_fighting_num_label");

            mGuildLandOccupyLabs = new BJLanguageTextPair[2];
            mGuildLandOccupyLabs[0] = mBehavior.GetTextPair("friend_fighting_capacity");
            mGuildLandOccupyLabs[1] = mBehavior.GetTextPair("wait_state_label");
            dragTeam = mBehavior.GetComponent<DragTeamController>();
            // SetDragItemId runs when a drag starts, so the id is read from the object's name at
            // that moment, not at construction.
            dragTeam.SetStartCallBack(SetDragItemId);
            dragTeam.SetEndCallBack(DragEndFun);
            foreach (BJLanguageTextPair item in mGuildLandOccupyLabs)
            {
                item.Refresh();
            }
        }

        private void SetDragItemId()
        {
            // int.Parse throws unless the name is an integer, so the object must already be named
            // by its index, as ResetItemIndex does, before any drag starts.
            dragTeam.SetDragItemId(int.Parse(mBehavior.gameObject.name));
        }

        private void DragEndFun()
        {
        }

        public void SetInfo(JsonValue json = null)
        {
            mJson = json;
            // A null entry marks a waiting slot: the normal view is hidden and dragging is turned
            // off, so the slot cannot be picked up.
            if (mJson == null)
            {
                mWaitState.SetActive(true);
                mNormalState.SetActive(false);      
                dragTeam.enabled = false;
                IsCanDrag = false;
            }
            else
            {
                dragTeam.enabled = true;
                IsCanDrag = true;
                mWaitState.SetActive(false);
                mNormalState.SetActive(true);
                KnapsackIconView iconViewCtrl_ = iconReplace.GetComponent<KnapsackIconView>();
                iconViewCtrl_.Refresh(mJson.Get("icon").GetInt(), 0, true);

                lvLabel.text = mJson.Get("level").GetInt().ToString();
                nameLabel.text = mJson.Get("name").GetString();
                powerNumLabel.text = mJson.Get("battleCombat").GetInt().ToString();
            }
        }

        public void ResetItemIndex(int newIndex)
        {
            if (mBehavior == null)
            {
                return;
            }
            // Name and drag id are changed together; the next drag start reads the name again, so
            // both must hold the new index.
            mBehavior.gameObject.name = newIndex.ToString();
            dragTeam.SetDragItemId(newIndex);
        }

        public GameObject GetGameObject()
        {
            if (mBehavior != null)
            {
                return mBehavior.gameObject;
            }
            return null;
        }

        public void DisableDrag()
        {
            dragTeam.enabled = false;
            IsCanDrag = false;
        }

        public JsonValue GetJson()
        {
            return mJson;
        }
    }
}
