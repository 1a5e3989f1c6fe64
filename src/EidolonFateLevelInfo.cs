/*
 * Config row for one fate level: fate id, level, rune step, a packed star/step value, and
 * strengthen amounts by key. After loading, call Init, which replaces a null dictionary and caches
 * its first key for strengthenInfoFirstKey.
 */
using System.Collections.Generic;
using System.Linq;

public class EidolonFateLevelInfo
{
    private string firstKey = string.Empty;
    public int fateId { get; set; }


    public int fateLevel { get; set; }

    
     public int runeStep { get; set; }

    
     public int starStep { get; set; }

     public Dictionary<string, int> strengthenInfo { get; set; }

    public void Init()
    {
        if (strengthenInfo == null)
        {
            strengthenInfo = new Dictionary<string, int>(); 
        }
        if(strengthenInfo.Count>0)
        {
            // The first key in the dictionary's enumeration order. firstKey stays empty when there
            // are no entries.
            firstKey = strengthenInfo.Keys.ToArray()[0];
        }
        
    }

    public string strengthenInfoFirstKey()
    {
        return firstKey;
    }

    public int GetFateId()
    {
        return fateId;
    }

    public int GetFateLevel()
    {
        return fateLevel;
    }

    public Dictionary<string, int> GetStrengthenInfo()
    {
        return strengthenInfo;
    }

    public int GetRuneStep()
    {
        return runeStep;
    }

    /// <summary>
    /// starStep packs the star in the thousands. For 3005 this returns step 5 and GetStar returns
    /// 3.
    /// </summary>
    public int GetStarStep()
    {
        return starStep % 1000;
    }

    public int GetStar()
    {
        return starStep / 1000;
    }

}
