/*
 * Reads the magician's maximum magic points and its resume rate from GlobalConfig as integers. If
 * reading fails, it logs an error and the fields keep their default of 0.
 * FakeMagicianMainController multiplies the resume rate by 60 and uses it as the number of seconds
 * per point.
 */
using UnityEngine;

namespace Base
{
public class FakeMagicianConfig {

    int mMagicianMaxMp;
    int mMagicianMpResumPerMin;

    public FakeMagicianConfig()
    {
        try
        {
            // A failed parse skips any remaining reads. A field already parsed keeps its value,
            // and the rest stay 0.
            mMagicianMaxMp = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("maxFakeMagicialMp"));
            mMagicianMpResumPerMin = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("fakeMagicialMpResumeRate"));

        }
        catch
        {
            BJDebug.LogError("read fakemagician config error! use default data.");
        }
    }

    public int magicianMaxMp
    {
        get
        {
            return mMagicianMaxMp;
        }
    }

    public int magicianMpResumPerMin
    {
        get
        {
            return mMagicianMpResumPerMin;
        }
    }
}
}
