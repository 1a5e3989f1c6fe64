/*
 * Fills one reward row of a ranking table from a JSON entry holding a rank range and a reward
 * list. The constructor looks up the rank icons and labels and clears them all, so SetRankPlace
 * only has to switch on the one that applies. Init then clones a reward icon for each entry under
 * a grid, lays them out once and freezes the grid.
 */
using UnityEngine;

namespace Base
{
    public class ShadowIslandRuleItemController
    {
        LSharpBehavior mBehavior;
        GameObject mRankFstIcon;
        GameObject mRankSndIcon;
        GameObject mRankTrdIcon;
        UILabel mRankNumLab;
        UILabel mRankNumLab1;
        UILabel mRanksNumLab;

        GameObject mRewardParent;
        GameObject mRewardItem;

        public ShadowIslandRuleItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }

        public static ShadowIslandRuleItemController Create(GameObject parent, GameObject item, JsonValue json)
        {
            GameObject tmpGo = NGUITools.AddChild(parent, item);
            ShadowIslandRuleItemController tmpController = BaseBehavior.GetControllerObj<ShadowIslandRuleItemController>(tmpGo);
            tmpController.Init(json);
            return tmpController;
        }

        void InitModol()
        {
            mRankFstIcon = mBehavior.GetCtrl("rankAward_rank_NO1");
            mRankSndIcon = mBehavior.GetCtrl("rankAward_rank_NO2");
            mRankTrdIcon = mBehavior.GetCtrl("rankAward_rank_NO3");
            mRankNumLab = mBehavior.GetLabel("rankAward_rank_lab");
            mRankNumLab1 = mBehavior.GetLabel("rankAward_rank_lab1");
            mRanksNumLab = mBehavior.GetLabel("rankAward_ranks_lab");
            mRankFstIcon.SetActive(false);
            mRankSndIcon.SetActive(false);
            mRankTrdIcon.SetActive(false);
            mRankNumLab.text = string.Empty;
            mRankNumLab1.text = string.Empty;
            mRanksNumLab.text = string.Empty;

            mRewardParent = mBehavior.GetCtrl("rankAward_goods_parent");
            mRewardItem = mBehavior.GetCtrl("reward_item_mount_obj");
        }

        void Init(JsonValue json)
        {
            GameObject dzObj = null;
            int placeStart = json.Get("rankStart").GetInt();
            int placeEnd = json.Get("rankEnd").GetInt();
            SetRankPlace(placeStart, placeEnd);

            // rewardInfo arrives as a string and is parsed again into a JSON array of entries,
            // each with a type and a num.
            JsonValue tmpjsonRewardInfo = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
            for (int j = 0; j < tmpjsonRewardInfo.GetLength(); ++j)
            {
                JsonValue tmpData = tmpjsonRewardInfo.Get(j);
                GameObject tmpGo = NGUITools.AddChild(mRewardParent, mRewardItem);
                tmpGo.GetComponent<KnapsackIconView>().Refresh(tmpData.Get("type").GetInt(), false);
                // num is read as a string and shown unchanged.
                tmpGo.GetComponentInChildren<UILabel>().text = tmpData.Get("num").GetString();

                // If several entries have type 1001, only the last one is kept for the offset
                // below.
                if(tmpData.Get("type").GetInt()==1001) 
                    dzObj = tmpGo;

            }

            // The template is hidden after all clones are made.
            mRewardItem.SetActive(false);
            mRewardParent.GetComponent<UIGrid>().Reposition();
            // The grid lays the icons out once and is then disabled, so its own updates no longer
            // reposition the children and the shift below stays in place.
            mRewardParent.GetComponent<UIGrid>().enabled = false;


            if (dzObj != null)
            {
                // Shifts that icon 30 units left on x, keeping y and z.
                dzObj.transform.localPosition = new Vector3(dzObj.transform.localPosition.x - 30f, dzObj.transform.localPosition.y, dzObj.transform.localPosition.z);
            }
                
        }

        /// <summary>
        /// Places 1 to 3 show only their icon and ignore placeEnd. Above 3, a single place writes
        /// the number to two labels, while a range such as 4 and 10 writes "4-10" to the third
        /// label. A start below 1 leaves everything hidden.
        /// </summary>
        void SetRankPlace(int placeStart, int placeEnd)
        {
            if (placeStart > 3)
            {
                if (placeStart == placeEnd)
                {
                    mRankNumLab.text = placeStart.ToString();
                    mRankNumLab1.text = placeStart.ToString();
                }
                else
                {
                    mRanksNumLab.text = placeStart.ToString() + "-" + placeEnd.ToString();
                }
            }
            else
            {
                if (placeStart == 1)
                {
                    mRankFstIcon.SetActive(true);
                }
                else if (placeStart == 2)
                {
                    mRankSndIcon.SetActive(true);
                }
                else if (placeStart == 3)
                {
                    mRankTrdIcon.SetActive(true);
                }
            }
        }
    }
}
