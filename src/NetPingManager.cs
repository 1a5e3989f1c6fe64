/*
 * Collects round-trip times in a process-wide singleton. While a test run is on, each value is
 * stored in a list until TEST_COUNT values are in. Otherwise the value is logged and passed to the
 * registered delegate. The latest value is kept for GetP either way. NetEvent only holds the name
 * of the response event.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetEvent
{
	/// <summary>
	/// 网络回包通知的事件名称
	/// </summary>
	public const string RESPONSE_EVENT = "RESPONSE_EVENT";	
}
public class NetPingManager
{
    /// <summary>
    /// These thresholds are in milliseconds, the same unit AddPing logs.
    /// </summary>
    public const int LOW_PING_VAL = 100;      //低网速
    public const int MEDIUM_PING_VAL = 300;   //中网速
    public const int MEDIUM_B_PING_VAL = 500; //高中网速
    public const int HIGH_PING_VAL = 1000;    //高网速
    public const int NO_PING_VAL = -1;        //没网
    public const int TEST_COUNT = 10;         //测试10次


    private List<int> testPingList = new List<int>();    //测试网速的数组
    private bool isTest = false;
    private int lastSpanTime = 0;    //最近一次测试的值
    public SystemDelegate.IntDelegate UpdataPing;
    static private NetPingManager instance = new NetPingManager();
    static public NetPingManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// 添加网速
    /// </summary>
    /// <param name="spanTime"></param>
    public void AddPing( int spanTime )
    {
        lastSpanTime = spanTime;
        if(isTest)
        {
            testPingList.Add(spanTime);
            // The tenth sample brings Count to 10 and ends the test, so later samples go to the
            // log and the delegate instead.
            if(testPingList.Count >= TEST_COUNT)
            {
                isTest = false;
            }
        }
        else
        {
            BJDebug.LogCG("[NetPingManager] Ping: " + lastSpanTime + "ms");
            // Only one listener is held, and SetDelegate replaces any earlier one.
            if (UpdataPing != null)
            {
                UpdataPing(lastSpanTime);
            }
        }
    }

    public void SetDelegate(SystemDelegate.IntDelegate updataPing)
    {
        UpdataPing = updataPing;
    }

    public int GetP()
    {
        return lastSpanTime;
    }

    /// <summary>
    /// Reports finished whenever no test is running, including before any test has started.
    /// </summary>
    public bool IsFinishTest()
    {
        return !isTest;
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see samples added later.
    /// </summary>
    public List<int> GetTestPingList()
    {
        return testPingList;
    }

}
