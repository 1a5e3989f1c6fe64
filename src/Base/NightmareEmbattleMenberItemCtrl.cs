/*
 * Fills one member row in the team formation view from a member info: the icon, level and name,
 * plus a captain or ready badge. Create clones the prefab under a parent, gets the controller and
 * calls Init. Init can be called again later to refresh the same row.
 */
using UnityEngine;

namespace Base
{
    public class NightmareEmbattleMenberItemCtrl
    {
        private LSharpBehavior mBehavior = null;
        private UISprite iconSpr;
        private UILabel levelLabel;
        private UILabel nameLabel;
        private KnapsackIconView iconView;
        private GameObject captainStateObj;
        private UILabel captainStateLabel;
        private GameObject menberStateObj;
        private UILabel menberStateLabel;

        private NightmareTeamMenberInfo mInfo;
        /// <summary>
        /// Badge captions are set once here, and Init only toggles which badge shows.
        /// </summary>
        public NightmareEmbattleMenberItemCtrl(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            iconSpr = mBehavior.GetSprite("team_member_icon");
            levelLabel = mBehavior.GetLabel("team_member_level");
            nameLabel = mBehavior.GetLabel("member_name");
            iconView = mBehavior.GetCtrl("icon_view").GetComponent<KnapsackIconView>();
            captainStateObj = mBehavior.GetCtrl("captain_state_obj");
            captainStateLabel = mBehavior.GetLabel("captain_state_label");
            menberStateObj = mBehavior.GetCtrl("menber_state_obj");
            menberStateLabel = mBehavior.GetLabel("menber_state_label");

            captainStateLabel.text = LanguageManager.GetInstance().GetText("captain_label");
            menberStateLabel.text = LanguageManager.GetInstance().GetText("had_ready_label");
        }

        public static NightmareEmbattleMenberItemCtrl Create(GameObject preObj, GameObject parent, NightmareTeamMenberInfo info)
        {
            GameObject item = GameObject.Instantiate(preObj);
            NGUIUtility.SetParent(item, parent);
            NightmareEmbattleMenberItemCtrl ctrl = BaseBehavior.GetControllerObj<NightmareEmbattleMenberItemCtrl>(item);
            ctrl.Init(info);
            return ctrl;
        }

        public GameObject GetBehavior()
        {
            return mBehavior.gameObject;
        }

        public void Init(NightmareTeamMenberInfo info)
        {
            mInfo = info;
            captainStateObj.SetActive(false);
            menberStateObj.SetActive(false);

            // A null info shows an empty seat: the icon is hidden and both badges stay off.
            if (mInfo == null)
            {
                iconSpr.gameObject.SetActive(false);
                return;
            }
            iconSpr.gameObject.SetActive(true);
            iconView.Refresh(mInfo.icon_, false);
            levelLabel.text = mInfo.level_.ToString();
            nameLabel.text = mInfo.name_;
            // Index 0 shows the captain badge even when that member is marked ready. Other members
            // show the ready badge only when isReady_ is set.
            if (mInfo.index_ == 0)
            {
                captainStateObj.SetActive(true);
            }
            else if (mInfo.isReady_)
            {
                menberStateObj.SetActive(true);
            }
        }
    }
}
