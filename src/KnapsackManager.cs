/*
 * A singleton Unity component that owns two bag containers (the main pack and a backup temp pack),
 * the configured item groups, and timing fields for recoverable resources. Init must run before
 * use: it sorts the groups, creates both containers and only then subscribes to the profile and
 * response events. LoadNetInfo rebuilds both bags from a profile. Refresh routes each later update
 * to the right bag and moves an item between bags when its temp flag changes. Lookups try the main
 * pack first, then the backup pack. The currency getters and setters work on fixed item types in
 * the main pack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class KnapsackManager : MonoBehaviour, IBaseManager
{
    /// <summary>
    /// Language keys are built by inserting the item type; for example, type 2005 gives
    /// knapsack_item_2005.
    /// </summary>
    public const string LOCAL_FORMAT = "knapsack_item_{0}";
    public const string LOCAL_DESC_FORMAT = "knapsack_item_{0}_desc";
    public const string LOCAL_DESC_FORMATTWO = "knapsack_item_{0}_desc2";
    private const string REWARD_FORMAT = "Reward{0}";

    /// <summary>
    /// Types at or above this value count as virtual in IsVirtualKnapsack. Being a public field, it
    /// can be set in the inspector.
    /// </summary>
    public int virtualDivideLine = 100000;

    /// <summary>
    /// Source for groupList_; its entries are copied and sorted in Init.
    /// </summary>
    public KnapsackGroup[] groups = new KnapsackGroup[0];
    /// <summary>
    /// Kept sorted by id, so GetGroupId returns the lowest-starting group whose range contains the
    /// type when ranges overlap.
    /// </summary>
    private List<KnapsackGroup> groupList_ = new List<KnapsackGroup>();
    private Dictionary<int, KnapsackGroup> groupsMap_ = new Dictionary<int, KnapsackGroup>();

    private static KnapsackManager instance_;

    /// <summary>
    /// Null until Init runs; the currency methods all read and write this pack.
    /// </summary>
    private KnapsackDataContainer pack_;
    private KnapsackDataContainer backUpPack_;
    /// <summary>
    /// Server timestamps that this class only stores and hands back.
    /// </summary>
    private long lastRecoverTime_;
    private long lastHscRecoverTime_;
    private long lrgpptTime_;
    private int maxPp_;
    private int maxHScost_;
    public string defaultPreIconBgName;
    /// <summary>
    /// Caches loaded background prefabs by name, so each prefab is loaded from the asset bundle
    /// once until Init or Clear empties the cache.
    /// </summary>
    private Dictionary<string, GameObject> preIconBgObjMap = new Dictionary<string, GameObject>();

    public static KnapsackManager GetInstance()
    {
        return instance_;
    }
    /// <summary>
    /// A second instance logs an error but still replaces instance_, so the newest component wins.
    /// </summary>
    public void Awake()
    {
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// The groups must be sorted before any GetGroupId call. Both containers must exist before
    /// fetch_player_info is delivered, which is why the listeners are added last.
    /// </summary>
    public IEnumerator Init()
    {
        MonitorManager.GetInstance().Add(this);
        foreach (var item in groups)
        {
            groupList_.Add(item);
        }
        groupList_.Sort();
        preIconBgObjMap.Clear();
        pack_ = new KnapsackDataContainer();
        backUpPack_ = new KnapsackDataContainer();
        EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadNetInfo);
        EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", GetListenerSetPp);
        yield return 0;
    }
    /// <summary>
    /// Clear leaves the bags and the group list untouched; it only empties the prefab cache,
    /// unsubscribes, and removes the component from MonitorManager.
    /// </summary>
    public void Clear()
    {
        MonitorManager.GetInstance().Remove(this);
        preIconBgObjMap.Clear();
        EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadNetInfo);
        EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", GetListenerSetPp);
    }

    public void OnLogout()
    {

    }

    /// <summary>
    /// Applies only the keys present in the response, whatever the code; absent keys leave the
    /// stored values as they are.
    /// </summary>
    protected void GetListenerSetPp(int code, JsonValue jsonData)
    {
        if (!jsonData.Get("pp").IsNull()) 
        {
            SetPp(jsonData.Get("pp").GetInt());
        }
        if (!jsonData.Get("lastRecoverPpTime").IsNull())
        {
            SetLastRecoverTime(jsonData.Get("lastRecoverPpTime").GetLong());
        }
        if (!jsonData.Get("hsc").IsNull())
        {
            SetHsc(jsonData.Get("hsc").GetInt());
        }
        if (!jsonData.Get("lastRecoverHscTime").IsNull())
        {
            SetHscLastRecoverTime(jsonData.Get("lastRecoverHscTime").GetLong());
        }
        if (!jsonData.Get("lrgppt").IsNull())
        {
            SetLrGpptTime(jsonData.Get("lrgppt").GetLong());
        }
    }

    /// <summary>
    /// A full reload. Both bags are emptied, then each bag entry is refreshed into pack_ with the
    /// temp flag forced false, and each tempBag.bagItems entry into backUpPack_ with it forced
    /// true. Entries go straight to the containers, bypassing this class's Refresh, so no moves
    /// between bags happen during the load.
    /// </summary>
    public void LoadNetInfo(JsonValue profileJson)
    {
        pack_.Clear();
        backUpPack_.Clear();
        lastRecoverTime_ = profileJson.Get("lastRecoverPpTime").GetLong();
        lastHscRecoverTime_ = profileJson.Get("lastRecoverHscTime").GetLong();
        lrgpptTime_ = profileJson.Get("lrgppt").GetLong();
        maxPp_ = profileJson.Get("maxPp").GetInt();
        maxHScost_ = profileJson.Get("maxHsc").GetInt() ;
        var bagJson = profileJson.Get("bag");
        // Without a bag array the backup bag also stays empty and no notification is sent.
        if ((bagJson == null) || bagJson.IsNull())
            return;

        for (int i = 0; i < bagJson.GetLength(); ++i)
        {
            var k = new KnapsackItem();
            k.Init(bagJson.Get(i), false);
            pack_.Refresh(k);
        }

        //初始化备份背包物品
        var backUpPackList = profileJson.Get("tempBag").Get("bagItems");
        for (int i = 0; i < backUpPackList.GetLength(); ++i)
        {
            var k = new KnapsackItem();
            k.Init(backUpPackList.Get(i), true);
            backUpPack_.Refresh(k);
        }

        // The UI is notified only when a panel controller exists and the backup bag holds
        // warehouse-range items.
        if (BasePanelController.GetInstance() != null && GetBackupPack().GetWarehouseCount() > 0)
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10017, true);
        }
    }

    /// <summary>
    /// Checks the cost's offset (the JSON "num"), not its current count, against the owned total; a
    /// null cost counts as affordable. For example, offset 5 with 3 owned gives false.
    /// </summary>
    public bool IsItemEnough(KnapsackItem costItem)
    {
        if (costItem == null)
            return true;

        int ownedNum = GetItemNum(costItem.GetItemType());
        if (costItem.GetOffset() > ownedNum)
        {
            return false;
        }
        return true;
    }

    public bool HasItem(int typeId)
    {
        return pack_.HasItem(typeId) || backUpPack_.HasItem(typeId);
    }

    /// <summary>
    /// The HasItem checks keep the containers' GetItem from inserting zero items, so a miss here
    /// returns null. The main pack wins when both bags hold the type.
    /// </summary>
    public KnapsackItem GetItem(int typeId)
    {
        if (pack_.HasItem(typeId))
        {
            return pack_.GetItem(typeId);
        }
        if (backUpPack_.HasItem(typeId))
        {
            return backUpPack_.GetItem(typeId);
        }
        return null;
    }

    /// <summary>
    /// Ids 800001–809999 are counted by HeroManager instead of the bags. For other ids, the backup
    /// bag is read only when the main count is 0, and the counts are not added. For example, main 0
    /// and backup 4 gives 4, while main 2 and backup 4 gives 2.
    /// </summary>
    public int GetItemNum(int typeId)
    {
        if (typeId >= 800001 && typeId <= 809999)
        {
            return HeroManager.GetInstance().GetEquipNumByIntId(typeId);
        }

        int count = pack_.GetItemNum(typeId);
        if (count == 0)
        {
            return backUpPack_.GetItemNum(typeId);
        }
        return count;
    }

    public KnapsackDataContainer GetPack()
    {
        return pack_;
    }
    public KnapsackDataContainer GetBackupPack()
    {
        return backUpPack_;
    }

    /// <summary>
    /// When the count drops to 0 or less, or the item moves between bags, the old entry is zeroed
    /// in its own bag, and a positive count is then stored in the new bag; basis
    /// currencies skip this step.
    /// </summary>
    public void Refresh(KnapsackItem k)
    {
        // This lookup does not insert, so oldItem is null when neither bag holds the type. For
        // example, a pack_ item arriving with the temp flag true and count 3 is zeroed out of
        // pack_ and then stored in backUpPack_.
        KnapsackItem oldItem = GetItem(k.GetItemType());
        if (oldItem != null && (k.GetNum() <= 0 || k.IsTempBagItem() != oldItem.IsTempBagItem()) && !k.IsBasisData())
        {
            // oldItem is the stored object, so the zero is set in place. Passing it back through
            // its own bag's Refresh drops it from that bag's map and views.
            KnapsackDataContainer pack = oldItem.IsTempBagItem() ? backUpPack_ : pack_;
            oldItem.SetNum(0);
            pack.Refresh(oldItem);
            // A non-positive update stops here, so it never creates an entry in the other bag.
            if (k.GetNum() <= 0)
            {
                return;
            }
        }

        if (k.IsTempBagItem())
        {
            backUpPack_.Refresh(k);
        }
        else
        {
            pack_.Refresh(k);
        }

        // Checked after every refresh, so the notification is sent again each time while the
        // backup warehouse list is non-empty.
        if (backUpPack_.GetWarehouseCount() > 0 && BasePanelController.GetInstance() != null)
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10017, true);
        }
    }

    /// <summary>
    /// Uses the same 1100–49999 range that the containers use to build their views.
    /// </summary>
    public bool IsWarehouseItem(int type)
    {
        return type >= 1100 && type < 50000;
    }

    /// <summary>
    /// Types strictly between 880000 and 889999 return the formatted key directly; all other types
    /// go through the LanguageManager lookup.
    /// </summary>
    public string GetItemName(int t)
    {
        if(t > 880000 && t < 889999)
        {
            return string.Format("artifact_{0}_name", t);
        }
        return LanguageManager.GetInstance().GetText(string.Format(LOCAL_FORMAT, t));
    }
    public string GetItemDesc(int t)
    {
        return LanguageManager.GetInstance().GetText(string.Format(LOCAL_DESC_FORMAT, t));
    }
    public string GetItemDescTwo(int t)
    {
        return LanguageManager.GetInstance().GetText(string.Format(LOCAL_DESC_FORMATTWO, t));
    }
    /// <summary>
    /// Returns the first group, in sorted order, whose range holds the type, or null when none
    /// does.
    /// </summary>
    public KnapsackGroup GetGroupId(int type)
    {
        foreach (var item in groupList_)
        {
            if (item.IsGroup(type))
            {
                return item;
            }
        }
        return null;
    }
    public KnapsackGroup GetItemGroupType(int type)
    {
        return GetGroupId(type);
    }
    /// <summary>
    /// The prefab name is the group's iconBgViewKey when set, otherwise defaultPreIconBgName. The
    /// prefab is cached by name and instantiated under parent with NGUITools.AddChild, and it must
    /// carry a KnapsackIconView component.
    /// </summary>
    private KnapsackIconView CreateBasicIconBgView(int itemType, GameObject parent, bool hideBattleType = false)
    {
        var group = GetItemGroupType(itemType);
        string preIconBgName = defaultPreIconBgName;
        if (group != null)
        {
            var iconBgViewKey = GetItemGroupType(itemType).iconBgViewKey;
            if (!string.IsNullOrEmpty(iconBgViewKey))
            {
                preIconBgName = iconBgViewKey;
            }
        }
        GameObject preIconBgObj = null;
        if (preIconBgObjMap.ContainsKey(preIconBgName))
        {
            preIconBgObj = preIconBgObjMap[preIconBgName];
        }
        else
        {
            preIconBgObj = AssetBundleLoad.Instance.LoadObject<GameObject>(preIconBgName, ".prefab");
            preIconBgObjMap[preIconBgName] = preIconBgObj;
        }
        var iconBgObj = NGUITools.AddChild(parent, preIconBgObj);

        var iconView = iconBgObj.GetComponent<KnapsackIconView>();
        if (hideBattleType)
        {
            iconView.hideBattleType = true;
        }
        return iconView;
    }

    /// <summary>
    /// Refreshes with border level 1.
    /// </summary>
    public KnapsackIconView CreateIconBgView(int itemType, GameObject parent, bool hideBattleType = false, bool hideQuality = false)
    {
        var iconView = CreateBasicIconBgView(itemType, parent, hideBattleType);
        iconView.Refresh(itemType, 1, hideQuality);
        return iconView;
    }

    /// <summary>
    /// The caller's atlas is recorded through RefreshAtlas; no quality or border step runs.
    /// </summary>
    public KnapsackIconView CreateIconBgView(int itemType, GameObject parent, string atlasName)
    {
        var iconView = CreateBasicIconBgView(itemType, parent);
        iconView.RefreshAtlas(itemType, atlasName);
        return iconView;
    }
    /// <summary>
    /// These setters reach the main pack through GetItem, which creates a missing entry, so they
    /// work before any profile has loaded.
    /// </summary>
    public void SetCoin(int coin)
    {
        pack_.GetItem(1001).SetNum(coin);
    }
    public bool IsCoinEnough(int cost)
    {
        return cost <= GetCoin();
    }
    /// <summary>
    /// Both limits must hold: index 0 is type 3004 and index 1 is type 3006.
    /// </summary>
    public bool IsAwakeCoinEnough(int costPrimary, int costSenior)
    {
        return costPrimary <= GetAwakeCoin()[0] && costSenior <= GetAwakeCoin()[1];
    }
    /// <summary>
    /// A negative argument leaves the matching count unchanged, so a caller can update just one of
    /// the two.
    /// </summary>
    public void SetAwakeCoin(int awakeCoinPrimary, int awakeCoinSenior)
    {
        if (awakeCoinPrimary >= 0)
        {
            pack_.GetItem(3004).SetNum(awakeCoinPrimary);
        }
        if ( awakeCoinSenior >= 0 && pack_.GetItem(3006) != null)
        {
            pack_.GetItem(3006).SetNum(awakeCoinSenior);
        }
    }
    public void SetGuildDevote(int guildDevote)
    {
        pack_.GetItem(1003).SetNum(guildDevote);
    }
    public bool IsGuildDevoteEnough(int cost)
    {
        return cost <= GetGuildDevote();
    }

    public void SetDiamond(int diamond)
    {
        pack_.GetItem(1002).SetNum(diamond);
    }
    public bool IsDiamondEnough(int cost)
    {
        return cost <= GetDiamond();
    }

    public void SetPp(int val)
    {
        pack_.GetItem(1004).SetNum(val);
    }
    public void SetHsc(int val)
    {
        pack_.GetItem(1006).SetNum(val);
    }
    public void SetGpp(int val)
    {
        pack_.GetItem(1007).SetNum(val);
    }
    public long GetLastRecoverTime()
    {
        return lastRecoverTime_;
    }

    public long GetLastHscRecoverTime()
    {
        return lastHscRecoverTime_;
    }

    public long GetLrGpptTime()
    {
        return lrgpptTime_;
    }

    public void SetLastRecoverTime(long time)
    {
        lastRecoverTime_ = time;
    }
    public void SetHscLastRecoverTime(long time)
    {
        lastHscRecoverTime_ = time;
    }
    public void SetLrGpptTime(long time)
    {
        lrgpptTime_ = time;
    }

    public int GetMaxPp()
    {
        return maxPp_;
    }
    public int GetMaxHScost()
    {
        return maxHScost_;
    }

    public void SetMaxPp(int val)
    {
        maxPp_ = val;
    }
    public void SetMaxHsc(int val)
    {
        maxHScost_ = val;
    }
    public bool IsPpEnough(int cost)
    {
        return cost <= GetPp();
    }
    public bool IsHScEnough(int cost)
    {
        return cost <= GetHSc();
    }

    /// <summary>
    /// With the default of 100000, type 100000 is virtual and 99999 is not.
    /// </summary>
    public bool IsVirtualKnapsack(KnapsackItem item)
    {
        return item.GetItemType() >= virtualDivideLine;
    }

    public bool IsEquipmentKnapsack(int itemType)
    {
        if (itemType >= 800001 && itemType <= 809999)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The range is inclusive: 830001–869999.
    /// </summary>
    public bool IsFashionKnapsack(int itemType)
    {
        if (itemType >= 830001 && itemType <= 869999)
        {
            return true;
        }
        return false;
    }

    public void SetHonor(int num)
    {
        pack_.GetItem(1005).SetNum(num);
    }
    public bool IsHonorEnough(int cost)
    {
        return cost <= GetHonor();
    }

    /// <summary>
    /// The getters also go through GetItem, so reading a missing currency creates a zero entry in
    /// the main pack and returns 0.
    /// </summary>
    public int GetCoin()
    {
        return pack_.GetItem(1001).GetNum();
    }
    /// <summary>
    /// Returns the counts of types 3004 and 3006, in that order; reading creates zero entries for
    /// either type not yet in the main pack.
    /// </summary>
    public int[] GetAwakeCoin()
    {
        var awakeCoinPrimary = 0;
        var awakeCoinSenior = 0;

        if (pack_.GetItem(3004) == null)
        {
            awakeCoinPrimary = 0;
        }
        if (pack_.GetItem(3006) == null)
        {
            awakeCoinSenior = 0;
        }
        if(pack_.GetItem(3004) != null)
        {
            awakeCoinPrimary = pack_.GetItem(3004).GetNum();
        }
        if(pack_.GetItem(3006) != null)
        {
            awakeCoinSenior = pack_.GetItem(3006).GetNum();
        }

        var awakeCoin = new int[] { awakeCoinPrimary, awakeCoinSenior };

        return awakeCoin;
    }
    public int GetDiamond()
    {
        return pack_.GetItem(1002).GetNum();
    }
    public int GetGuildDevote()
    {
        return pack_.GetItem(1003).GetNum();
    }
    public int GetPp()
    {
        return pack_.GetItem(1004).GetNum();
    }
    public int GetHSc()
    {
        return pack_.GetItem(1006).GetNum();
    }
    public int GetHonor()
    {
        return pack_.GetItem(1005).GetNum();
    }

}
