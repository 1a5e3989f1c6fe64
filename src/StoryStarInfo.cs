/*
 * Holds the star state of one chapter: normal and difficulty star counts and, for each, the JSON
 * list of star thresholds already claimed. The Refresh*CanOpen methods store a reward config and
 * compute whether the next box can be opened. GetProgressValue reads those stored configs, so one
 * of the refresh methods has to run before it. Type 1 always means normal; any other type value
 * means difficulty.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using Base;
using ICSharpCode.SharpZipLib.GZip;

public class StoryStarInfo
{
    private int chapterId;
    private int normalStarCount;
    private int difficultyStarCount;
    private JsonValue normalJson;
    private JsonValue difficultJson;
    private bool isCanOpen;
    /// <summary>
    /// The config passed to the most recent refresh call, whichever type it was; GetProgressValue
    /// falls back to it when no config of the requested type is stored.
    /// </summary>
    private JsonValue starConfigJson;
    private JsonValue normalConfigJson;
    private JsonValue difficultConfigJson;
    private bool isNormalTrue;
    private bool isDifficulTrue;
    public StoryStarInfo(JsonValue json)
    {
        chapterId = json.Get("chapterId").GetInt();
        normalStarCount = json.Get("normalStarCount").GetInt();
        difficultyStarCount = json.Get("difficultyStarCount").GetInt();
        normalJson = json.Get("normalRecieveStarNums");
        difficultJson = json.Get("difficultyRecieveStarNums");
    }

    public int GetChapterId()
    {
        return chapterId;
    }

    public int GetNormalStarCount()
    {
        return normalStarCount;
    }

    public int GetStarCount(int type)
    {
        if (type == 1)
        {
            return normalStarCount;
        }
        return difficultyStarCount;
    }

    public void AddNormalStarCount(int num)
    {
        normalStarCount += num;
    }

    public int GetDifficultyStarCount()
    {
        return difficultyStarCount;
    }

     public void AddDifficultyStarCount(int num)
     {
         difficultyStarCount += num;
     }

     public JsonValue GetNormalStarJson()
     {
         return normalJson;
     }

     public JsonValue GetDifficulStarJson()
     {
         return difficultJson;
     }

     public void SetNormalStarJson(JsonValue json)
     {
         normalJson = json;
     }

     public void SetDifficulStarJson(JsonValue json)
     {
         difficultJson = json;
     }

     public void RefreshNormalCanOpen(JsonValue json)
     {
         starConfigJson = json;
         normalConfigJson = json;
         // The config is stored before this early return, so progress can still be computed with
         // zero stars. In that case isNormalTrue keeps its previous value.
         if (normalStarCount <= 0)
         {
             isCanOpen = false;
             return;
         }

         isNormalTrue = IsCanOpenBox(normalStarCount, json, normalJson);

     }

     public void RefreshDifficulCanOpen(JsonValue json)
     {
         starConfigJson = json;
         difficultConfigJson = json;
         if (normalStarCount <= 0)
         {
             isCanOpen = false;
             return;
         }

         isDifficulTrue = IsCanOpenBox(difficultyStarCount, json, difficultJson);
     }

    /// <summary>
    /// 设置是否能打开星星奖励宝箱
    /// </summary>
    /// <param name="val"></param>
    /// <param name="type"></param>
     public void SetIsCanOpenStarBox(bool val,int type)
     {
         if (type == 1)
         {
             isNormalTrue = val;
         }
         else
         { 
             isDifficulTrue = val;
         }
     }

    /// <summary>
    /// 新手引导用来判断是否应该强制引导
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool GetIsCanOpenStarBox(int type)
    {
        if (type == 1)
        {
            return isNormalTrue;
        }
        else
        {
            return isDifficulTrue;
        }
    }

    public bool GetIsCanOpenStarBox()
    {
        if (isNormalTrue || isDifficulTrue)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断宝箱是否能打开
    /// </summary>
    /// <param name="starCount"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    private bool IsCanOpenBox(int starCount,JsonValue json,JsonValue starJson)
    {
        // The claimed-list length doubles as the index of the next unclaimed box, which works when
        // boxes are claimed in config order.
        int starJsonLength = starJson.GetLength();
        
        // When every box is already claimed there is nothing left to open.
        if (starJsonLength == json.GetLength())
        {
            return false;
        }

        // Example: config thresholds 10, 20, 30 and one claimed box give a length of 1, so the box
        // can be opened once the star count reaches 20.
        if (starCount >= json.Get(starJsonLength).Get("num").GetInt())
        {
            return true;
        }
       
        return false;
    }

    /// <summary>
    /// 获得滑动条的值 
    /// </summary>
    /// <returns></returns>
    public float GetProgressValue(int type)
    {
        int mStarCount = 0;
        if (type == 1)
        {
            mStarCount = normalStarCount;
        }
        else 
        {
            mStarCount = difficultyStarCount;
        }

        // Uses the stored config for the requested type and, when that is null, the last config
        // passed to either refresh call.
        JsonValue starConfigJson = (type == 1 ? normalConfigJson : difficultConfigJson) ?? this.starConfigJson;
        int starConfigJsonLength = starConfigJson.GetLength();

        float progressValue = 0f;

        // Example with thresholds 10, 20, 30: 5 stars gives 0, 15 gives 0.5, 25 gives 1.5, and 30
        // or more gives 2. The result runs from 0 to 2.
        if (mStarCount < starConfigJson.Get(0).Get("num").GetInt())
        {
            return 0f;
        }
        else if (mStarCount >= starConfigJson.Get(1).Get("num").GetInt())
        {
            progressValue++;

            // Reaching the last threshold returns 2 straight away. With only two thresholds this
            // return comes before Get(2) is read.
            if (mStarCount >= starConfigJson.Get(starConfigJsonLength - 1).Get("num").GetInt())
            {
                return 2f;
            }


            int totalStarNum = starConfigJson.Get(2).Get("num").GetInt() - starConfigJson.Get(1).Get("num").GetInt();
            progressValue += ( mStarCount - starConfigJson.Get(1).Get("num").GetInt()) / (float)totalStarNum;
        }
        else
        {
            // Between the first and second threshold, the value is the fraction of that gap
            // covered. Example: (15 - 10) / (20 - 10) = 0.5.
            int totalStarNum = starConfigJson.Get(1).Get("num").GetInt() - starConfigJson.Get(0).Get("num").GetInt();
            progressValue += (mStarCount -  starConfigJson.Get(0).Get("num").GetInt()) / (float)totalStarNum;
        }

        return progressValue;
    }

   
}
