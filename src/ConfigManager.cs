/*
 * Runs the configuration classes named in the inspector. Initialize walks LSharpConfigLst in order
 * and skips null or empty names. For each remaining name, RefEnv creates an instance by class name
 * and invokes its Start method, then the loop waits one frame. RefEnv.Instance must exist before
 * Initialize runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfigManager : MonoBehaviour
{
    [SerializeField]
    public string[] LSharpConfigLst;
    ConfigManager instance_;
    public ConfigManager Instance
    {
        get { return instance_; }
    }
    private void Awake()
    {
        instance_ = this;
    }
    public IEnumerator Initialize(string configName)
    {
        for (int i = 0; i < LSharpConfigLst.Length; i++)
        {
            if (LSharpConfigLst[i] != null && !LSharpConfigLst[i].Equals(string.Empty))
            {
                yield return StartCoroutine(LoadConfig(LSharpConfigLst[i]));
            }
        }
    }
    IEnumerator LoadConfig(string configName)
    {
        object new_configobj = RefEnv.Instance.Create(configName);
        RefEnv.Instance.Call(new_configobj, configName, "Start");
        yield return null;
    }
}
