/*
 * Controls one row in the artifact list panel, used in two modes. Init(int) fills the row from a
 * role (the player's hero or an eidolon) and shows which artifact assists it. InitArtifact fills
 * it from an artifact and shows which role it assists. The row's button reports the role id, the
 * artifact uid, or both, through whichever delegates were registered.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class ArtifactListItemController
    {
        public LSharpBehavior mBehavior;
        private const string PROP_NAME = "battle_prop_";
        private KnapsackIconView iconView;
        private UILabel mLevel;
        private GameObject mUpBtn;
        private UILabel mUpBtnLab;
        private UILabel mMessageLab;  //Prompt
        private UILabel mBattleCombate;
        private UILabel mBattleCombateValue;
        private UILabel mStar;
        private GameObject natureObj;
        private UILabel mNameLab;
        private int mEquipedRole = -1;
        /// <summary>
        /// Role id from Init; OnUp passes it to mCallBack.
        /// </summary>
        private int mTargetRoleId;
        /// <summary>
        /// Artifact uid from InitArtifact; OnUp passes it to mStringCallBack.
        /// </summary>
        private string mArtifactUid;
        private IntDelegate mCallBack;
        private StringDelegate mStringCallBack;
        /// <summary>
        /// Set by the panel before InitArtifact. When true, the button reads as replace instead of
        /// the assist text set in InitModel.
        /// </summary>
        public bool isLineup;

        public ArtifactListItemController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            natureObj = mBehavior.GetCtrl("eidolon_list_item_nature_sprite");
            mNameLab = mBehavior.GetLabel("knapsack_item_name_lab");
            iconView = mBehavior.GetCtrl("item_icon").GetComponent<KnapsackIconView>();
            mLevel = mBehavior.GetLabel("item_level_lab");
            mBattleCombate = mBehavior.GetLabel("battle_combate");
            mBattleCombate.text = LanguageManager.GetInstance().GetText("friend_fighting_capacity");
            mBattleCombateValue = mBehavior.GetLabel("battle_combattle_value");
            mUpBtn = mBehavior.GetCtrl("up_btn");
            mUpBtnLab = mBehavior.GetLabel("up_btn_lab");
            mMessageLab = mBehavior.GetLabel("message");
            mStar = mBehavior.GetLabel("knapsack_equip_star_lab");
            mUpBtnLab.text = LanguageManager.GetInstance().GetText("b_s_assist_tab_lab");
            UIEventListener.Get(mUpBtn).onClick = OnUp;
        }

        /// <summary>
        /// The hero branch is taken when id equals the hero's character id; it reads level, stars
        /// and battle combat from HeroManager and the name from PlayerInfo. Any other id is looked
        /// up as an eidolon.
        /// </summary>
        public void Init(int id)
        {
            mTargetRoleId = id;
            iconView.Refresh(id, false);    
            if (id == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mLevel.text = HeroManager.GetInstance().GetLevel().ToString();
                mStar.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
                
                mNameLab.text = PlayerInfo.GetInstance().GetName();
                mBattleCombateValue.text = HeroManager.GetInstance().GetHeroInfo().GetBattleCombat().ToString();
            } else
            {
                EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(id);
                mLevel.text = info.GetLevel().ToString();
                mStar.text = BJUtility.CreateQualityStarMini(info.GetStar());

                mNameLab.text = EidolonManager.GetInstance().GetEidolonConfig(id).GetName();
                mBattleCombateValue.text = info.GetBattleCombat().ToString();
            }

            // The message names the artifact assisting this role together with its step, as
            // "name+step", and is cleared when none is found.
            string artifactUid = EidolonManager.GetInstance().GetAssistArtifactUid(id);


            ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(artifactUid);
            if (artifactInfo != null)
            {
                mMessageLab.text = mMessageLab.text = string.Format(LanguageManager.GetInstance().GetText("assist_tip_artifact"), artifactInfo.GetName() + "+" + artifactInfo.step);

            }
            else
            {
                mMessageLab.text = string.Empty;
            }
        }

        /// <summary>
        /// Fills the row from an artifact and remembers its uid for OnUp; the nature sprite is
        /// hidden.
        /// </summary>
        internal void InitArtifact(ArtifactInfo artifactInfo)
        {
            mArtifactUid = artifactInfo.uid;
            iconView.Refresh(artifactInfo.id, false);
            natureObj.SetActive(false);
            mLevel.text = artifactInfo.level.ToString();
            mStar.text = BJUtility.CreateStar(artifactInfo.star, "xx|");
            mNameLab.text = artifactInfo.GetName();
            mBattleCombate.text = LanguageManager.GetInstance().GetText("friend_fighting_capacity");
            mBattleCombateValue.text = artifactInfo.GetBattleCombate().ToString();
            // Only sets text when true; a false value keeps the label from InitModel or an earlier
            // call.
            if (isLineup)
            {
                mUpBtnLab.text = LanguageManager.GetInstance().GetText("artifact_replace_label");
            }

            // When the artifact is assisting, the message names the player if the assist id is the
            // hero's character id, otherwise the eidolon's title from its config.
            if (artifactInfo.assistId != 0)
            {
                if (artifactInfo.assistId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {

                    mMessageLab.text = string.Format(LanguageManager.GetInstance().GetText("assist_tip_eidolon"), PlayerInfo.GetInstance().GetName());
                }
                else
                {
                    mMessageLab.text = string.Format(LanguageManager.GetInstance().GetText("assist_tip_eidolon"), EidolonManager.GetInstance().GetEidolonConfig(artifactInfo.assistId).GetEidolonTitle());
                }
            }
            else
            {
                mMessageLab.text = string.Empty;
            }
        }

        public void SetCallBack(IntDelegate callBack)
        {
            mCallBack = callBack;
        }

        public void SetStringCallBack(StringDelegate callBack)
        {
            mStringCallBack = callBack;
        }

        /// <summary>
        /// Both delegates fire if both are set; the panel registers SetCallBack for role rows and
        /// SetStringCallBack for artifact rows.
        /// </summary>
        private void OnUp(GameObject go)
        {
            if (mCallBack != null)
            {
                mCallBack(mTargetRoleId);    
            }

            if (mStringCallBack != null)
            {
                mStringCallBack(mArtifactUid);
            }
        }
    }
}
