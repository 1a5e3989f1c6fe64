/*
 * Controls one row of the lucky rank list, cloned from a template under the grid. Init fills the
 * left half from a previous-day entry and the right half from today's entry. On the first fill
 * each side creates its reward icon from preRewardItem; later fills refresh that same icon. A null
 * entry hides parts of its side instead of filling them.
 */
using UnityEngine;
namespace Base
{
	public class ArenaLuckyRankItemController
	{
        private LSharpBehavior mBehavior;
        private GameObject leftObj;
        private UILabel leftRank;
        private UISprite sexIcon;
        private UILabel leftName;
        private GameObject leftRewardParent;
        private KnapsackItemController leftRewardCtrl;
        private GameObject rightObj;
        private UILabel rightRank;
        private GameObject rightRewardParent;
        private KnapsackItemController rightRewardCtrl;
        private GameObject preRewardItem;

        public ArenaLuckyRankItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            leftObj = mBehavior.GetCtrl("leftPart");
            leftRank = mBehavior.GetLabel("leftRank");
            sexIcon = mBehavior.GetSprite("sexIcon");
            leftName = mBehavior.GetLabel("leftName");
            leftRewardParent = mBehavior.GetCtrl("leftRewardParent");
            rightObj = mBehavior.GetCtrl("rightPart");
            rightRank = mBehavior.GetLabel("rightRank");
            rightRewardParent = mBehavior.GetCtrl("rightRewardParent");
            preRewardItem = mBehavior.GetCtrl("preRewardItem");
        }

        /// <summary>
        /// The clone is placed under the parent with NGUIUtility before its controller is taken.
        /// </summary>
        public static ArenaLuckyRankItemController Create(GameObject preObj, GameObject parent)
        {
            GameObject go = GameObject.Instantiate(preObj);
            NGUIUtility.SetParent(go, parent);
            ArenaLuckyRankItemController ctrl = BaseBehavior.GetControllerObj<ArenaLuckyRankItemController>(go);
            return ctrl;
        }

        public void Init(ArenaLuckyInfo leftInfo, ArenaLuckyInfo rightInfo)
        {
            InitLeft(leftInfo);
            InitRight(rightInfo);
        }


        private void InitLeft(ArenaLuckyInfo leftInfo)
        {
            if (leftInfo != null)
            {
                leftRank.gameObject.SetActive(true);
                sexIcon.gameObject.SetActive(true);
                leftRewardParent.SetActive(true);
                leftRank.text = leftInfo.rank.ToString();
                // sex holds the server heroId value; 1 picks the first sprite and any other value
                // picks the second.
                if (leftInfo.sex == 1) //男
                {
                    sexIcon.spriteName = "phb_xb_boy";
                }
                else  //女
                {
                    sexIcon.spriteName = "phb_xb_girl";
                }
                leftName.text = leftInfo.name;
                // The first fill creates the icon and keeps its controller, so repeated Init calls
                // refresh one icon instead of adding more.
                if (leftRewardCtrl == null)
                {
                    GameObject go = KnapsackItemController.Create(preRewardItem, leftRewardParent, leftInfo.rewardItem, false,false);
                    leftRewardCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                    leftRewardCtrl.RefreshSmallAtlas();
                }
                else
                {
                    leftRewardCtrl.Refresh(leftInfo.rewardItem, false, false);
                    leftRewardCtrl.RefreshSmallAtlas();
                }
            }
            else
            {
                // With no left entry, the rank, gender icon and reward are hidden and the name
                // label shows the empty text.
                leftRank.gameObject.SetActive(false);
                sexIcon.gameObject.SetActive(false);
                leftRewardParent.SetActive(false);
                leftName.text = LanguageManager.GetInstance().GetText("luck_rank_empty");

                // When previous-day data exists, a null left entry only means this row is past the
                // end of that list, so the whole left part is hidden instead.
                if (ArenaManager.GetInstance().CheckLuckyIsHasLastDay())
                {
                    leftObj.SetActive(false);
                }
            }
        }

        private void InitRight(ArenaLuckyInfo rightInfo)
        {
            if (rightInfo != null)
            {
                rightRank.text = rightInfo.rank.ToString();
                // Same create-once, refresh-later rule as the left reward icon.
                if (rightRewardCtrl == null)
                {
                    GameObject go = KnapsackItemController.Create(preRewardItem, rightRewardParent, rightInfo.rewardItem, false,false);
                    rightRewardCtrl = BaseBehavior.GetControllerObj<KnapsackItemController>(go);
                    rightRewardCtrl.RefreshSmallAtlas();
                }
                else
                {
                    rightRewardCtrl.Refresh(rightInfo.rewardItem, false, false);
                    rightRewardCtrl.RefreshSmallAtlas();
                }
            }
            else
            {
                // With no entry for today, the whole right part is hidden.
                rightObj.SetActive(false);
            }
        }
	}
}
