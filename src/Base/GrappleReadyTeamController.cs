/*
 * Controls one of the three team slots on the ready panel. Init takes the 1-based slot number,
 * sets the buff icon, title and number, builds the member icons from the matching attack team in
 * GrappleInfo and registers the drag callbacks. RefreshItem changes only the number and object
 * name, not the team data, so a team dragged to a new slot keeps its members. Dragging lifts the
 * slot's panel depth by 10 and dropping lowers it again.
 */
using UnityEngine;
using Base;

namespace Base
{
    public class GrappleReadyTeamController
    {
        LSharpBehavior mBehaviour;

        UILabel titleText;
        UILabel titleText1;
        UILabel titleIndex;
        UILabel titleIndex1;

        GameObject iconParent;
        GameObject iconObj;
        
        /// <summary>
        /// 1-based slot number; it picks this team's entry in GrappleInfo's attack teams.
        /// </summary>
        int index_;
        int attackPower;
        DragTeamController dragTeam;
        JsonValue attackTeamJ;

        UISprite buffIconSpr;

        /// <summary>
        /// Control lookups run in the constructor, so they are ready before Init is called.
        /// </summary>
        public GrappleReadyTeamController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            titleText = mBehaviour.GetLabel("team_lab");
            titleText1 = mBehaviour.GetLabel("team_lab1");
            titleIndex = mBehaviour.GetLabel("team_val_lab");
            titleIndex1 = mBehaviour.GetLabel("team_val_lab1");
            iconParent = mBehaviour.GetCtrl("teamSprite_parent");
            iconObj = mBehaviour.GetCtrl("icon_obj");
            buffIconSpr = mBehaviour.GetSprite("myBuff_icon");
            dragTeam = mBehaviour.GetComponent<DragTeamController>();
        }

        /// <summary>
        /// Requires GrappleInfo to hold at least index buffs and attack teams, since both are read
        /// at index - 1. RefreshItem must run before CreateTeamItem because it sets index_.
        /// </summary>
        public void Init(int index)
        {
            GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            buffIconSpr.spriteName = info.GetAttackBuffs()[index - 1].ToString();
            titleText.text = LanguageManager.GetInstance().GetText("grapple_team_title_text");
            titleText1.text = titleText.text;
            RefreshItem(index);
            CreateTeamItem();
            dragTeam.SetStartCallBack(SetDragItemId);
            dragTeam.SetEndCallBack(DragEndFun);
        }

        /// <summary>
        /// The game object's name also becomes the number, so it changes whenever a swap renumbers
        /// this slot.
        /// </summary>
        public void RefreshItem(int index)
        {
            index_ = index;
            titleIndex.text = index.ToString();
            titleIndex1.text = index.ToString();
            mBehaviour.gameObject.name = index_.ToString();
        }

        /// <summary>
        /// Reports this slot's current number to the drag component and raises the panel so it
        /// draws above the other slots while dragged.
        /// </summary>
        void SetDragItemId()
        {
            dragTeam.SetDragItemId(index_);
            mBehaviour.GetComponent<UIPanel>().depth += 10;
        }

        /// <summary>
        /// Undoes the depth raise made in SetDragItemId.
        /// </summary>
        void DragEndFun()
        {
            mBehaviour.GetComponent<UIPanel>().depth -= 10;
        }

        /// <summary>
        /// Creates one icon per member id above zero and adds up their battleCombat values. Old
        /// icons are cleared and the power reset only when the parent has more than one child.
        /// Example: team [101, 0, 205] with combats 500 and 700 gives two icons and a power of
        /// 1200.
        /// </summary>
        void CreateTeamItem()
        {
            GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            JsonValue jo = info.GetMemberInfoJson();
            attackTeamJ = info.GetAttackTeam().Get(index_ - 1);

            if(iconParent.transform.childCount > 1)
            {
                BJUtility.ClearChild(iconParent);
                attackPower = 0;
            }

            for(int i = 0; i < attackTeamJ.GetLength(); ++i)
            {
                int itemId = attackTeamJ.Get(i).GetInt();
                if(itemId > 0)
                {
                    attackPower += jo.Get(itemId.ToString()).Get("battleCombat").GetInt();
                    GrappleRoundsItemController.Create(iconParent, iconObj, jo.Get(itemId.ToString()), string.Empty);
                }
            }

            iconParent.GetComponent<UIGrid>().repositionNow = true;
        }

        public int GetTeamPower()
        {
            return attackPower;
        }

        /// <summary>
        /// Returns the team JSON read in CreateTeamItem; OnDragEnd collects these in slot order to
        /// build the team change request.
        /// </summary>
        public JsonValue GetAttackTeamJson()
        {
            return attackTeamJ;
        }
    }
}
