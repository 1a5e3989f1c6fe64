/*
 * Defines one tier of a ranking reward table and the view controller that displays it.
 * RankRewardData parses a tier from JSON: a rank range, a power limit and a reward list that
 * arrives as a JSON-encoded string. RankRewardItemCtr shows a single rank from 1 to 3 as a medal
 * sprite and any other rank or range as text. It then fills its reward grid, reusing existing item
 * views and hiding or adding views as the reward count changes.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Because this is a struct, Init must be called on the variable itself. Passing it to
    /// RankRewardItemCtr.Init copies the fields, but the rewards array is shared.
    /// </summary>
    public struct RankRewardData
    {
        public int type;

        public int endValue_;
        public int startValue_;
        public int limitPower_;

        public KnapsackItem[] rewards;

        public void Init(JsonValue jsonValue)
        {
            type = jsonValue.Get("type").GetInt();
            startValue_ = jsonValue.Get("targetStart").GetInt();
            endValue_ = jsonValue.Get("targetEnd").GetInt();
            limitPower_ = jsonValue.Get("limitScore").GetInt();
            // rewardInfo holds a string rather than an array, so it is parsed a second time to get
            // the reward list. An empty list gives a zero-length rewards array.
            JsonValue knapsackItemJson = JsonUtility.ToObjectFromJS(jsonValue.Get("rewardInfo").GetString());
            rewards = new KnapsackItem[knapsackItemJson.GetLength()];
            for (int i = 0; i < rewards.Length; i++)
            {
                var js = knapsackItemJson.Get(i);
                // The num value is passed as both the second and the third argument of
                // KnapsackItem.Create.
                rewards[i] = KnapsackItem.Create(js.Get("type").GetInt(), js.Get("num").GetInt(), js.Get("num").GetInt());
            }
        }
    }


    public class RankRewardItemCtr
    {
        private LSharpBehavior mBehavior;

        //每一个奖励预设（该控件）
        private GameObject mRewardPreItem;
        //具体每个预设在一个奖池下的处理（grid）
        private UIGrid mItemParent;

        //排名结算显示
        private UILabel RankLab;
        private UISprite mTopThreeSprite;

        public RankRewardItemCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRewardPreItem = mBehavior.GetCtrl("actComKnapsackItem");
            mItemParent = mBehavior.GetGrid("rankRewardItemRewardGrid");

            RankLab = mBehavior.GetLabel("rankOtherLab");
            mTopThreeSprite = mBehavior.GetSprite("TopThreeSprite");
        }

        public void Init(RankRewardData data)
        {
            // A tier whose start equals its end is a single rank. Ranks 1, 2 and 3 show the
            // sprites zlph_01, zlph_02 and zlph_03 and hide the text.
            if (data.startValue_ == data.endValue_)
            {
                if (data.startValue_ == 1)
                {
                    mTopThreeSprite.gameObject.SetActive(true);
                    mTopThreeSprite.spriteName = "zlph_01";
                    RankLab.gameObject.SetActive(false);
                }
                else if (data.startValue_ == 2)
                {
                    mTopThreeSprite.gameObject.SetActive(true);
                    mTopThreeSprite.spriteName = "zlph_02";
                    RankLab.gameObject.SetActive(false);

                }
                else if (data.startValue_ == 3)
                {
                    mTopThreeSprite.gameObject.SetActive(true);
                    mTopThreeSprite.spriteName = "zlph_03";
                    RankLab.gameObject.SetActive(false);
                }
                else
                {
                    // Any other single rank shows just its number, for example 5.
                    mTopThreeSprite.gameObject.SetActive(false);
                    RankLab.gameObject.SetActive(true);
                    RankLab.text = data.startValue_ + string.Empty;
                }
            }
            else
            {
                mTopThreeSprite.gameObject.SetActive(false);
                RankLab.gameObject.SetActive(true);
                // A range shows start and end joined by a dash, so 4 and 10 give 4-10.
                RankLab.text = data.startValue_ + "-" + data.endValue_;
            }

            // The first use builds one item view per reward, and later calls reuse the grid's
            // children.
            if (mItemParent.transform.childCount == 0)
            {
                for (int i = 0; i < data.rewards.Length; i++)
                {
                    KnapsackItemController.Create(mRewardPreItem, mItemParent.gameObject, data.rewards[i]);
                }
                return;
            }

            //当这个奖池的道具列表长度小于当前存储长度，向下进行调整
            if (data.rewards.Length < mItemParent.transform.childCount)
            {
                for (int i = 0; i < mItemParent.transform.childCount; i++)
                {
                    if (i < data.rewards.Length)
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(true);
                        BaseBehavior.GetControllerObj<KnapsackItemController>(mItemParent.transform.GetChild(i).gameObject).Refresh(data.rewards[i]);
                    }
                    else
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            //当这个奖池的道具列表长度大于当前存储长度，向上进行调整
            else
            {
                // Equal counts also land here. With 2 children and 4 rewards, 2 views are
                // refreshed and 2 are created.
                for (int i = 0; i < data.rewards.Length; i++)
                {
                    if (i < mItemParent.transform.childCount)
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(true);
                        BaseBehavior.GetControllerObj<KnapsackItemController>(mItemParent.transform.GetChild(i).gameObject).Refresh(data.rewards[i]);
                    }
                    else
                    {
                        KnapsackItemController.Create(mRewardPreItem, mItemParent.gameObject, data.rewards[i]);
                    }
                }
            }

        }
    }



}
