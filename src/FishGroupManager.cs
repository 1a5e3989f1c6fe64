/*
 * Picks fish group prefabs by fish id with weights. Start expands groupsModels into a map from id
 * to a list holding each entry proRate times, so the uniform pick in GetGroup comes out weighted.
 * GetGroup needs Start to have run first, and it loads the chosen model by the last segment of its
 * path.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FishGroupItemPair
{
    public int proRate; //the rate this group will generator in interval
    public int id; //map to the fish id
    public string sid;
    public string modelPath;
    public bool isShow = true;    
}

public class FishGroupManager : MonoBehaviour {

    public FishGroupItemPair[] groupsModels;
    private Dictionary<int, List<FishGroupItemPair>> fishToGroupMap_ = new Dictionary<int, List<FishGroupItemPair>>();

    public void Start()
    {
        foreach (FishGroupItemPair item in groupsModels)
        {
            List<FishGroupItemPair> itemList = null;
            if (fishToGroupMap_.ContainsKey(item.id))
            {
                itemList = fishToGroupMap_[item.id];
            }
            else
            {
                itemList = new List<FishGroupItemPair>();
                fishToGroupMap_[item.id] = itemList;
            }
            // Entries that share an id merge into one list; proRate 3 and 1 give picks of 3 in 4
            // and 1 in 4, and a proRate of 0 or less adds nothing.
            for (int i = 0; i < item.proRate; i++)
            {
                itemList.Add(item);
            }
        }

    }

    public FishGroupItemPair GetPreGroup()
    {
        // Uniform over all entries, ignoring proRate and isShow.
        var index = Random.Range(0, groupsModels.Length);
        return groupsModels[index];
    }

    public GameObject GetGroup(int selectFish)
    {
        // An unknown id, or one whose entries all had proRate 0 or less, logs an error and falls
        // back to the first model.
        if (!fishToGroupMap_.ContainsKey(selectFish) || fishToGroupMap_[selectFish].Count == 0)
        {
            BJDebug.LogError("[error] no fish group models found " + selectFish);
            return AssetBundleLoad.Instance.CreateGameObject(GetLastParm(groupsModels[0].modelPath));
        }
        List<FishGroupItemPair> itemL = fishToGroupMap_[selectFish];
        var index = Random.Range(0, itemL.Count);
        return AssetBundleLoad.Instance.CreateGameObject(GetLastParm(itemL[index].modelPath));
    }

    public string GetLastParm(string path)
    {
        // "Fish/Groups/Big" gives "Big"; a path with no '/' is returned whole.
        var strL = path.Split('/');
        return strL[strL.Length-1];
    }
}
