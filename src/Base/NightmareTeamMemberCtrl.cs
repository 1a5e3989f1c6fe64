/*
 * Shows one team member in a list row: icon, level and name, or hides the icon and name when given
 * no member. Create clones a template under a parent and binds it, while rows that already exist
 * are bound by calling Init directly.
 */
using UnityEngine;

namespace Base{
    public class NightmareTeamMemberCtrl
    {
        private LSharpBehavior mBehavior;
        private UISprite iconSpr;
        private UILabel levelLabel;
        private KnapsackIconView iconView;
        private UILabel nameLabel;
        private GameObject nameObj;
        public NightmareTeamMemberCtrl(LSharpBehavior behavior){
            mBehavior = behavior;
            iconSpr = mBehavior.GetSprite("team_member_icon");
            levelLabel = mBehavior.GetLabel("team_member_level");
            iconView = mBehavior.GetCtrl("icon_view").GetComponent<KnapsackIconView>();
            nameLabel = mBehavior.GetLabel("team_member_name");
            nameObj = mBehavior.GetCtrl("name_bg");
        }

        public static NightmareTeamMemberCtrl Create(GameObject preObj, GameObject parent, NightmareTeamMenberInfo info){
            GameObject go = Object.Instantiate(preObj);
            NGUIUtility.SetParent(go, parent);
            NightmareTeamMemberCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamMemberCtrl>(go);
            ctrl.Init(info);
            return ctrl;
        }

        /// <summary>
        /// With a null member only the icon and name are hidden. The level label is not touched, so
        /// it keeps whatever text it had before.
        /// </summary>
        public void Init(NightmareTeamMenberInfo info){
            mInfo = info;
            if(mInfo == null){
                iconSpr.gameObject.SetActive(false);
                nameObj.gameObject.SetActive(false);
            }
            else{
                iconSpr.gameObject.SetActive(true);
                nameObj.gameObject.SetActive(true);
                iconView.Refresh(mInfo.icon_, false);
                levelLabel.text = mInfo.level_.ToString();
                nameLabel.text = mInfo.name_;
            }
        }
        private NightmareTeamMenberInfo mInfo;
    }
}
