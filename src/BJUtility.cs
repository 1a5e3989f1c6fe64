/*
 * Static helpers shared across the game. They build paths into the persistent, streaming and
 * per-platform folders and read and write files and JSON. They store downloaded configs and battle
 * logs, convert times and manage GameObject hierarchies for NGUI screens. Most file helpers take a
 * path relative to Application.persistentDataPath and expand it through GetWritablePath, so
 * callers pass keys such as a config name instead of absolute paths. Reads return null for a
 * missing file instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class BJUtility
{
    private const string BATTLE_LOG_FOLDER = "BattleLog/";
    private const string CONFIG_FOLDER = "Configs/";

    public static string GetPlatformFolder()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android/";
            case RuntimePlatform.IPhonePlayer:
                return "iOS/";
            default:
                // Every platform other than Android and iPhone uses the Windows folder.
                return "StandaloneWindows/";
        }
    }

    public static string GetWritablePath(string path)
    {
        return Application.persistentDataPath + "/" + path;
    }

    public static string GetWritableWWWPath(string path)
    {
        return "file://" + GetWritablePath(path);
    }

    public static string GetStreamingAssetPath(string path)
    {
        return Application.streamingAssetsPath + "/" + path;
    }

    public static string GetStreamingWWWAssetPath(string path)
    {
        string fullPath = GetStreamingAssetPath(path);
        if (fullPath.Contains("://"))
        {
            return fullPath;
        }
        return "file://" + fullPath;
    }

    public static string ReadFile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    public static byte[] ReadByte(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    public static void WriteFile(string path, string content)
    {
        string dir = Path.GetDirectoryName(path);
        // The directory part is empty when the path has no folder. In that case nothing is created
        // and the file is written relative to the working directory.
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(path, content);
    }

    public static string WriteBytesToFile(byte[] bytes, string fileName)
    {
        string path = GetWritablePath(fileName);
        string dir = Path.GetDirectoryName(path);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllBytes(path, bytes);
        return path;
    }

    public static JsonValue ReadJsonFromFile(string fileName)
    {
        string text = ReadFile(GetWritablePath(fileName));
        if (text == null)
        {
            return null;
        }
        return JsonUtility.ToObject(text);
    }

    public static void WriteJsonToFile(JsonValue json, string fileName)
    {
        WriteFile(GetWritablePath(fileName), JsonUtility.ToString(json));
    }

    public static void RemoveSomeFile(string fileName)
    {
        string path = GetWritablePath(fileName);
        // The name may be a file or a folder. A folder is removed together with everything in it.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        else if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }

    public static JsonValue LoadJsonConfig(string configName)
    {
        // A downloaded copy under Configs/ takes precedence over the built-in Resources asset of
        // the same name. For example, "Hero" first tries persistentDataPath/Configs/Hero.json.
        string text = ReadFile(GetWritablePath(CONFIG_FOLDER + configName + ".json"));
        if (text == null)
        {
            TextAsset asset = Resources.Load<TextAsset>(configName);
            if (asset != null)
            {
                text = asset.text;
            }
        }
        return JsonUtility.ToObject(text);
    }

    public static void RemoveConfig(string configName)
    {
        string path = GetWritablePath(CONFIG_FOLDER + configName + ".json");
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void RemoveConfigs()
    {
        string path = GetWritablePath(CONFIG_FOLDER);
        if (Directory.Exists(path))
        {
            // Deletes every downloaded config, so later LoadJsonConfig calls fall back to
            // Resources.
            Directory.Delete(path, true);
        }
    }

    public static JsonValue ToJsonValue(string text)
    {
        return JsonUtility.ToObject(text);
    }

    public static void SaveBattleLog(string key, JsonValue json)
    {
        // Battle logs are stored as BattleLog/<key> with no extension added.
        WriteJsonToFile(json, BATTLE_LOG_FOLDER + key);
    }

    public static JsonValue LoadBattleLog(string key)
    {
        return ReadJsonFromFile(BATTLE_LOG_FOLDER + key);
    }

    public static void RemoveBattleLog(string key)
    {
        RemoveSomeFile(BATTLE_LOG_FOLDER + key);
    }

    public static AssetBundle LoadABFromMemory(byte[] bytes)
    {
        return AssetBundle.LoadFromMemory(bytes);
    }

    public static AssetBundle LoadABFromFile(string path)
    {
        return AssetBundle.LoadFromFile(path);
    }

    public static string GetPathWithoutParam(string path)
    {
        if (path == null)
        {
            return null;
        }
        // The path is cut at the first '?': "a/b.png?v=3" becomes "a/b.png".
        int index = path.IndexOf('?');
        return index < 0 ? path : path.Substring(0, index);
    }

    public static string EncodeBase64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    public static string EscapeSpecialString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        // Each bracket is doubled: "[b]" becomes "[[b]]".
        return text.Replace("[", "[[").Replace("]", "]]");
    }

    public static int ParseStringToInt(string text)
    {
        int value;
        if (int.TryParse(text, out value))
        {
            return value;
        }
        // Text that is invalid or overflows an int gives 0, the same result as "0".
        return 0;
    }

    public static void GetListValues(JsonValue json, List<int> list, string key)
    {
        list.Clear();
        JsonValue values = json.Get(key);
        for (int i = 0; i < values.GetLength(); ++i)
        {
            list.Add(values.Get(i).GetInt());
        }
    }

    /// <summary>
    /// The index is clamped to the list. For {5,6,7}, index 9 gives 7 and index -2 gives 5. A null
    /// or empty list gives 0.
    /// </summary>
    public static int GetArrayValue(List<int> list, int index)
    {
        if (list == null || list.Count == 0)
        {
            return 0;
        }
        if (index < 0)
        {
            index = 0;
        }
        if (index >= list.Count)
        {
            index = list.Count - 1;
        }
        return list[index];
    }

    public static string CreateStar(int star, string symbol = "xx|")
    {
        StringBuilder sb = new StringBuilder();
        // The symbol is repeated star times, so a star of zero or less gives an empty string.
        for (int i = 0; i < star; ++i)
        {
            sb.Append(symbol);
        }
        return sb.ToString();
    }

    public static string CreateQualityStar(int star)
    {
        return CreateStar(star, "bqx|");
    }

    public static string CreateQualityStarMini(int star)
    {
        return CreateStar(star, "bqx|");
    }

    public static string CreateQualityStar(int star, bool isMini)
    {
        return isMini ? CreateQualityStarMini(star) : CreateQualityStar(star);
    }

    public static void RefreshTextPair(LanguageTextPair[] texts)
    {
        if (texts == null)
        {
            return;
        }
        for (int i = 0; i < texts.Length; ++i)
        {
            if (texts[i] != null && texts[i].label != null)
            {
                texts[i].Refresh();
            }
        }
    }

    public static DateTime ToDataTime(long milliseconds)
    {
        // The input is milliseconds since the Unix epoch, and the result is in UTC.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
    }

    public static DateTime ToDataTimeSec(long seconds)
    {
        // Seconds are scaled to milliseconds and the result is shown in local time. For example,
        // 60 is one minute after the epoch, in the local zone.
        return ToDataTime(seconds * 1000L).ToLocalTime();
    }

    public static DateTime ConvertToTimeSec(string seconds)
    {
        long value;
        // Unparsable text leaves value at 0, which gives the epoch in local time.
        long.TryParse(seconds, out value);
        return ToDataTimeSec(value);
    }

    public static DateTime ConvertLongDateTime(long seconds)
    {
        return ToDataTimeSec(seconds);
    }

    public static DateTime ConvertToDateTime(string text)
    {
        DateTime time;
        // A failed parse leaves the default DateTime, DateTime.MinValue.
        DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time);
        return time;
    }

    public static long ConvertDateTimeLong(DateTime time, int timeZone)
    {
        // The time is read as wall-clock time in zone UTC+timeZone, and subtracting the offset
        // gives UTC. For example, 08:00 with timeZone 8 becomes 00:00 UTC. The cast drops
        // fractional seconds.
        DateTime utc = DateTime.SpecifyKind(time, DateTimeKind.Utc).AddHours(-timeZone);
        return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public static long GetCurrentTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static long GetStandardFileTime()
    {
        return DateTime.Now.ToFileTime();
    }

    public static T AddComponentIfNull<T>(this GameObject go) where T : Component
    {
        // An existing component is returned, so repeated calls add at most one.
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static void ChangeLayer(this GameObject go, string layerName, bool includeChildren)
    {
        ChangeLayer(go, LayerMask.NameToLayer(layerName), includeChildren);
    }

    public static void ChangeLayer(this GameObject go, int layer, bool includeChildren)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        if (includeChildren)
        {
            // GetComponentsInChildren(true) includes the object itself and inactive descendants,
            // so every depth changes layer.
            foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }
    }

    public static void ClearChild(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform;
        // Destroy is deferred to the end of the frame, so the children still appear under the
        // parent until then.
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            UnityEngine.Object.Destroy(trans.GetChild(i).gameObject);
        }
    }

    public static void ClearOtherChild(GameObject parent, GameObject keep, bool immediate)
    {
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform;
        // The loop walks backward so that, with DestroyImmediate, the indices still to be visited
        // stay valid as children disappear.
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            GameObject child = trans.GetChild(i).gameObject;
            if (child == keep)
            {
                continue;
            }
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static void PurgeChildren(GameObject parent, bool immediate = false, bool detach = false)
    {
        if (parent == null)
        {
            return;
        }
        Transform trans = parent.transform;
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            GameObject child = trans.GetChild(i).gameObject;
            if (detach)
            {
                // Detaching first makes the parent's child list reflect the removal at once, even
                // when Destroy is deferred.
                child.transform.parent = null;
            }
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static GameObject BuildPrefab(GameObject prefab, Transform parent)
    {
        return BuildPrefabImpl(prefab, parent);
    }

    public static GameObject BuildPrefabImpl(GameObject prefab, Transform parent)
    {
        // The copy is made at the root and then parented. Assigning transform.parent keeps the
        // world position, so the prefab's local position, rotation and scale are copied afterward.
        // Only the root object takes the parent's layer.
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = prefab.transform.localPosition;
            go.transform.localRotation = prefab.transform.localRotation;
            go.transform.localScale = prefab.transform.localScale;
            go.layer = parent.gameObject.layer;
        }
        return go;
    }

    public static void DragToShow(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The scroll view is searched upward from go. Without a scroll view, or without a
        // UICenterOnChild under it, nothing moves.
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(go);
        if (scrollView == null)
        {
            return;
        }
        UICenterOnChild center = scrollView.GetComponentInChildren<UICenterOnChild>();
        if (center != null)
        {
            center.CenterOn(go.transform);
        }
    }

    public static void OpenTween(GameObject left, GameObject right, GameObject parent, int offset)
    {
        // Both objects are reparented before tweening. Each then moves offset units along local x
        // in opposite directions over 0.2 seconds.
        left.transform.parent = parent.transform;
        right.transform.parent = parent.transform;
        TweenPosition.Begin(left, 0.2f, left.transform.localPosition + new Vector3(offset, 0, 0));
        TweenPosition.Begin(right, 0.2f, right.transform.localPosition - new Vector3(offset, 0, 0));
    }

    public static void ResumeParent(List<GameObject> objs, GameObject parent)
    {
        for (int i = 0; i < objs.Count; ++i)
        {
            if (objs[i] != null)
            {
                // Null entries are skipped, but parent itself must not be null.
                objs[i].transform.parent = parent.transform;
            }
        }
    }

    public static void LoadMainScence()
    {
        // The scene object is initialized before the scene manager receives it.
        MainScene mainScene = new MainScene();
        mainScene.Init();
        HTSceneManager.GetInstance().LoadScene(mainScene);
    }
}
