/*
 * Lazily created single instance that stores plot configs keyed by MainPlotConfig.GetUniqueKey,
 * plus a flag that switches plot display on or off. GetPlot builds the key from its three
 * arguments and returns the stored config only when display is on and the key is present. In every
 * other case it returns null.
 */
using System.Collections.Generic;

/// <summary>
/// 主要用于在特定剧情节点播放剧情
/// </summary>
public class MainPlotManager
{
	public const string GAMEPLOTCONFIG = "GamePlotConfig";
    protected Dictionary<int, MainPlotConfig> mAllPlots = new Dictionary<int, MainPlotConfig>();
    /// <summary>
    /// False by default, so GetPlot returns null until SetShowPlot(true) is called.
    /// </summary>
    protected bool mShow;

    /// <summary>
    /// Protected so that instances come from GetInstance, which creates one on first call and
    /// returns it from then on.
    /// </summary>
    protected MainPlotManager()
    {
    }

    public static MainPlotManager GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = new MainPlotManager();
        }
        return sInstance;
    }

    /// <summary>
    /// 控制是否显示剧情
    /// </summary>
    /// <param name="show"></param>
    public void SetShowPlot(bool show)
    {
        mShow = show;
    }

    public bool IsShow()
    {
        return mShow;
    }

    public MainPlotConfig GetPlot(int sceneType, int storyId, int level)
    {
        // When display is off, null is returned without building the key, the same result as for a
        // plot that is not stored.
        if (mShow)
        {
            int key = MainPlotConfig.GetUniqueKey(sceneType, storyId, level);
            if (mAllPlots.ContainsKey(key))
            {
                return mAllPlots[key];
            }
        }
        return null;
    }
    protected static MainPlotManager sInstance = null;
}
