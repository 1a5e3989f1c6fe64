using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's data modules: every IBaseManager with a static GetInstance or instance. PreLoad collects them
/// (a module built on an LSharpBehavior is built anew each load, as the bundle init has dropped its listeners),
/// LoadConfigs runs their Init one after another with progress in percent, and UnLoad clears
/// them. PreUnLoad stops a LoadConfigs still running.
/// </summary>
public class GameModuleManager
{
    private static GameModuleManager instance_ = new GameModuleManager();

    private List<IBaseManager> modules_ = new List<IBaseManager>();

    private bool isStopLoad_;

    private GameObject root_;

    public static GameModuleManager GetInstance()
    {
        return instance_;
    }

    public void PreLoad()
    {
        modules_.Clear();
        isStopLoad_ = false;
        foreach (Type type in typeof(IBaseManager).Assembly.GetTypes())
        {
            if (type.IsAbstract || !typeof(IBaseManager).IsAssignableFrom(type))
            {
                continue;
            }
            MethodInfo method = type.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)
                ?? type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static)?.GetGetMethod();
            if (method == null)
            {
                continue;
            }
            IBaseManager module = method.Invoke(null, null) as IBaseManager;
            if (type.GetConstructor(new Type[] { typeof(LSharpBehavior) }) != null)
            {
                module = BaseBehavior.Create(CreateModuleObject(type.Name), type.FullName).GetController() as IBaseManager;
            }
            if (module != null && !(module is UnityEngine.Object && (UnityEngine.Object)module == null))
            {
                modules_.Add(module);
            }
        }
        // The game values load first: other modules' Init read them (EidolonManager sizes its level table by eidolonMaxLevel).
        modules_ = modules_.OrderBy(m => !(m is GlobalConfig)).ToList();
    }

    // Managers bound to a behaviour live on their own object, kept across level loads.
    private GameObject CreateModuleObject(string name)
    {
        if (root_ == null)
        {
            root_ = new GameObject("GameModules");
            UnityEngine.Object.DontDestroyOnLoad(root_);
        }
        GameObject go = new GameObject(name);
        go.transform.parent = root_.transform;
        return go;
    }

    public IEnumerator LoadConfigs(SystemDelegate.IntDelegate progress)
    {
        for (int i = 0; i < modules_.Count; i++)
        {
            if (isStopLoad_)
            {
                yield break;
            }
            yield return modules_[i].Init();
            if (progress != null)
            {
                progress((i + 1) * 100 / modules_.Count);
            }
        }
    }

    public void PreUnLoad()
    {
        isStopLoad_ = true;
    }

    public void UnLoad()
    {
        for (int i = 0; i < modules_.Count; i++)
        {
            modules_[i].Clear();
        }
    }

    public void Clear()
    {
        UnLoad();
        modules_.Clear();
    }
}
