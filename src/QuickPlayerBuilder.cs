/*
 * Builds a quick-login ID from the app's unique ID and a temporary name from the current standard
 * file time, both fixed once at construction.
 */
using UnityEngine;

public class QuickPlayerBuilder {

    private string id_;
    private string name_;

    //新手随机名创建规则
   
    private const string kLoginIDPrefix = "quick_";
    private const string kNamePrefix = "P00";

    public QuickPlayerBuilder()
    {
        id_ = kLoginIDPrefix + ApplicationManager.GetInstance().GetUniqueId();
        long standardTime = BJUtility.GetStandardFileTime();
        name_ = kNamePrefix + standardTime;
    }

    public string GetID()
    {
        return id_;
    }

    public string GetTempName()
    {
        return name_;
    }
}
