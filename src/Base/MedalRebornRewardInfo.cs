/*
 * Works out what recycling a medal returns. GetEquipRecycleReward fills a star list and a level
 * list from the given MedalInfo, then merges them into a new list through
 * EquipmentRecycleRewardInfo.AddReward, star items first. Both lists are fields reused between
 * calls, so each computation clears its own list first.
 */
namespace Base {
    using System.Collections.Generic;
    using UnityEngine;

    internal class MedalRebornRewardInfo {
        private int ornamentExpCoinRate_;
        private List<KnapsackItem> mLevelReward = new List<KnapsackItem>();
        private MedalInfo mInfo;
        private List<KnapsackItem> mStarReward = new List<KnapsackItem>();

        public MedalRebornRewardInfo() {
            // A missing config key yields 0, which makes the coin amount in the level reward 0.
            this.ornamentExpCoinRate_ = GlobalConfig.GetInstance().GetGameIntByKey("ornamentExpCoinRate", 0);
        }

        public List<KnapsackItem> GetEquipRecycleReward(MedalInfo info) {
            this.mInfo = info;
            List<KnapsackItem> dest = new List<KnapsackItem>();
            this.GetLevelReward();
            this.GetStarReward();
            EquipmentRecycleRewardInfo.AddReward(dest, this.mStarReward);
            EquipmentRecycleRewardInfo.AddReward(dest, this.mLevelReward);
            return dest;
        }

        private void GetLevelReward() {
            int exp = this.mInfo.GetExp();
            this.mLevelReward.Clear();
            List<KnapsackItem> source = new List<KnapsackItem>();
            Dictionary<int, int> dictionary = MedalManager.GetInstance().medalExp_[0];
            int[] keys = new int[dictionary.Count];
            dictionary.Keys.CopyTo(keys, 0);
            // This is a bubble sort of the keys by their dictionary value, largest first. A swap
            // happens only on strictly less, so equal values keep their copied order; for example,
            // values {a:10, b:30} leave the keys as [b, a].
            for (int i = 0; i < keys.Length; i++) {
                for (int j = 0; j < (keys.Length - 1); j++) {
                    if (dictionary[keys[j]] < dictionary[keys[j + 1]]) {
                        int swapKey = keys[j + 1];
                        keys[j + 1] = keys[j];
                        keys[j] = swapKey;
                    }
                }
            }
            // Nothing is added for zero or negative exp or for an empty table. Otherwise two items
            // are added: one for the key with the largest value, and one fixed item whose amount
            // is exp times ornamentExpCoinRate_, e.g. exp 50 at rate 20 gives 1000.
            if ((this.mInfo.GetExp() > 0) && (keys.Length > 0)) {
                KnapsackItem item = KnapsackItem.Create(keys[0], 0, 1);
                source.Add(item);
                KnapsackItem item2 = KnapsackItem.Create(0x3e9, this.mInfo.GetExp() * this.ornamentExpCoinRate_, 1);
                source.Add(item2);
            }
            EquipmentRecycleRewardInfo.AddReward(this.mLevelReward, source);
        }

        private void GetStarReward() {
            // Starts at 1 and grows by each star level's costOrnamentNum, so star 2 with costs 3
            // and 5 gives 9. Star levels without a config add nothing, and a star of 0 or less
            // leaves 1.
            int pieceNum = 1;
            int star = this.mInfo.GetStar();
            // Cleared so that a second call on the same instance does not add the star costs
            // twice. mLevelReward is cleared the same way in GetLevelReward.
            this.mStarReward.Clear();
            if (star != 0) {
                for (int i = 1; i <= star; i++) {
                    MedalStarConfig config = MedalManager.GetInstance().GetStarConfigBuyIdAndStar(this.mInfo.GetMedalId(), i);
                    if (config != null) {
                        pieceNum += config.GetCostOrnamentNum();
                        BJDebug.LogCG("-------------------------------------------------------" + Mathf.Max(config.GetCostInfo().GetCostItems().Count, 0));
                        EquipmentRecycleRewardInfo.AddReward(this.mStarReward, config.GetCostInfo().GetCostItems());
                    }
                }
            }
            List<KnapsackItem> source = new List<KnapsackItem>();
            KnapsackItem item = KnapsackItem.Create(this.mInfo.GetMedalId(), pieceNum, 0);
            source.Add(item);
            EquipmentRecycleRewardInfo.AddReward(this.mStarReward, source);
        }
    }
}
