/*
 * Builds character GameObjects from asset bundles and dresses hero models in fashion items
 * described by the GameConfigFashion JSON config. GetInstance lazily creates the singleton and
 * calls Init, which parses the config into three lookup tables: fashion id to type, fashion id to
 * model id, and suit model id to a hero number. The loaders share one path. A suit-type fashion in
 * the list replaces the base model id, and the prefab named by the prefix plus that id is created
 * or instantiated. Each non-suit fashion is then attached through Equip, and the model is
 * refreshed with SetDirty. The async variants are coroutines run on BJABManager's instance, and
 * they report the object through a callback.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 角色工厂 工具
/// </summary>
public class CharactorFactory
{

    private static CharactorFactory instance_ = null;

    /// <summary> 角色前缀 </summary>
    public const string name = "player";

    /// <summary> 默认角色名称 </summary>
    public const string DEFAULT_NAME = "player70024";

    public const int TEMP_PLAYER_ID = -1; // 临时Player 测试用

    /// <summary>
    /// Root array of the fashion config. It stays null until Init or GetFashionData loads it, and
    /// that null check is what keeps loading to one time.
    /// </summary>
    public JsonValue mFashionData = null;

    /// <summary>
    /// Fashion id to its type value, compared with HeroEquipType.EQUIP_TYPE_SUIT to tell whole-body
    /// suits from separate parts.
    /// </summary>
    Dictionary<int, int> mFashionType = new Dictionary<int, int>();
    /// <summary>
    /// Fashion id to the first number of its modelConnectInfo list. For suits this is the model
    /// prefab id; for parts it is the equipment id given to Equip.
    /// </summary>
    Dictionary<int, int> mFashionModel = new Dictionary<int, int>();

    /// <summary>
    /// Filled only from suit entries: a suit's model id maps to 2 when the fashion id is above
    /// 860000, otherwise to 1. Read by isHeroModel and GetHeroId.
    /// </summary>
    Dictionary<int, int> mModelidToHeroID = new Dictionary<int, int>();

    public CharactorFactory()
    {
    }

    /// <summary>
    /// Init runs on every call, but its work is guarded by the mFashionData null check, so the
    /// config is parsed only by the first call that loads it.
    /// </summary>
    public static CharactorFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new CharactorFactory();
        }

        instance_.Init();

        return instance_;
    }

    void Init()
    {
        if (mFashionData == null)
        {
            JsonValue data = BJUtility.LoadJsonConfig("GameConfigFashion");
            if (!data.IsNull())
            {
                mFashionData = data.Get("root");
            }

            // Each entry's modelConnectInfo is a string holding a JSON array, and only element 0
            // is kept. For example, an entry with id 5, a part type and modelConnectInfo "[1001]"
            // maps 5 to that type and 5 to 1001.
            for (int i = 0; i < mFashionData.GetLength(); ++i)
            {
                JsonValue item = mFashionData.Get(i);

                int fashionId = item.Get("id").GetInt();
                int type = item.Get("type").GetInt();
                JsonValue codeList = JsonUtility.ToObjectFromJS(item.Get("modelConnectInfo").GetString());
                int modelId = codeList.Get(0).GetInt();

                // Indexer assignment, so a repeated fashion id overwrites the earlier entry
                // instead of throwing.
                mFashionType[fashionId] = type;
                mFashionModel[fashionId] = modelId;

                if (type == (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (fashionId > 860000)
                    {
                        mModelidToHeroID[modelId] = 2;
                    }
                    else
                    {
                        mModelidToHeroID[modelId] = 1;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// True only for model ids registered from suit entries in Init.
    /// </summary>
    public bool isHeroModel(int modelId)
    {
        if (mModelidToHeroID != null)
            return mModelidToHeroID.ContainsKey(modelId);

        return false;
    }

    /// <summary>
    /// Expects a model id for which isHeroModel is true; for any other id the dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public int GetHeroId(int modelId)
    {
        if (mModelidToHeroID != null)
            return mModelidToHeroID[modelId];

        return modelId;
    }

    /// <summary>
    /// Joins the equip ids with no separator, then adds an underscore and the hero, so hero 3 with
    /// equips 10 and 20 gives "1020_3".
    /// </summary>
    string GetCachedKey(int hero, List<int> equipList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var equip in equipList)
        {
            sb.Append(equip);
        }
        sb.Append("_" + hero);

        return sb.ToString();
    }

    /// <summary>
    /// 加载套装
    /// </summary>
    public GameObject LoadSuitCharactor(AgentInfo info, GameObject parent)
    {
        // Non-heroes, and heroes with no equipment, keep the model id from the agent info.
        int modelId = info.GetModelId();
       
        if (info.IsHero() && info.GetEquipmentIds().Count > 0)
        {
            // The first suit-type fashion that has a model entry wins; later suits in the list are
            // ignored.
            foreach (int id in info.GetEquipmentIds())
            {
                if (mFashionType.ContainsKey(id) && mFashionType[id] == (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (mFashionModel.ContainsKey(id))
                    {
                        modelId = mFashionModel[id];
                        break;
                    }
                }
            }

        }
        
        GameObject go = LoadCharactor(modelId, parent);

        if (info.IsHero())
        {
            BJDebug.Log("hasHero:  "+ HeroManager.GetInstance().GetHeroInfo());
            for (int i = 0; i < info.GetEquipmentIds().Count; ++i)
            {
                BJDebug.Log("EquipmentIds:  "+ info.GetEquipmentIds()[i]);
            }
            List<int> equips = new List<int>();
            if (info.GetEquipmentIds().Count > 0)
            {
                equips = info.GetEquipmentIds();
                
            }
               

            // Parts are attached only if the loaded prefab carries a HeroModel. Suit fashions are
            // skipped here because they already chose the model above.
            HeroModel heroModel = go.GetComponent<HeroModel>();
            if (heroModel != null)
            {
                foreach (int id in equips)
                {
                    if (mFashionType.ContainsKey(id) && mFashionType[id] != (int)HeroEquipType.EQUIP_TYPE_SUIT)
                    {
                        if (mFashionModel.ContainsKey(id))
                        {
                            int resourceId = mFashionModel[id];
                            Equip(heroModel, resourceId);
                        }
                    }
                }
                // Cycles the object's active state after the parts are swapped in; see
                // HeroModel.SetDirty.
                heroModel.SetDirty();
            }
        }

        BJUtility.ChangeLayer(go, "Charactor", true);

        return go;
    }

    /// <summary>
    /// 异步加载 战斗场景 【需要这接口】
    /// </summary>
    public IEnumerator LoadBattleCharactorAsync(AgentInfo info, GameObject parent,
                                                       SystemDelegate.GoDelegate finishDel)
    {
        // Heroes go through LoadHeroAsnyc with their equipment list, others through plain
        // LoadCharactorAsync.
        int modelId = info.GetModelId();
        GameObject go = null;
        if (info.IsHero())
        {
            List<int> equipIdList = info.GetEquipmentIds();
            // Yielding the started coroutine makes this one wait until the nested load finishes.
            // go is set only if the nested loader calls back, so it can still be null afterwards.
            yield return BJABManager.GetInstance().StartCoroutine(LoadHeroAsnyc(modelId, equipIdList, parent, (GameObject obj) =>
            {
                go = obj;
            }));
        }
        else
        {
            yield return BJABManager.GetInstance().StartCoroutine(LoadCharactorAsync(modelId, parent, (GameObject obj) =>
            {
                go = obj;
            }));
        }

        BJUtility.ChangeLayer(go, "Charactor", true);

        if (finishDel != null)
        {
            // Called even when go is null, so the delegate must accept a null object.
            finishDel(go);
        }

        yield return 0;
    }

    /// <summary>
    /// 法宝异步加载 战斗
    /// </summary>
    public IEnumerator LoadBattleArtifactAsync(ArtifactAgentInfo info, GameObject parent,
                                                      SystemDelegate.GoDelegate finishDel)
    {
        // The artifact's id is used directly as the model id, with no suit or part handling.
        int modelId = info.GetID();
        GameObject go = null;

        yield return BJABManager.GetInstance().StartCoroutine(LoadCharactorAsync(modelId, parent, (GameObject obj) =>
        {
            go = obj;
        }));

        BJUtility.ChangeLayer(go, "Charactor",true);

        if (finishDel != null)
        {
            finishDel(go);
        }

        yield return 0;
    }

    /// <summary>
    /// 提升当前英雄下各个部分的优先级
    /// </summary>
    public void CachedHero(int heroId, List<int> equipList)
    {
        //只有英雄是这个优先级
        AssetBundleLoad.Instance.ChangePriority(BJABPriority.hero, BJABPriority.normal);
        //设置包名
        AssetBundleLoad.Instance.SetObjPriority(BJABPriority.hero, heroId.ToString());
        // Each equip id is registered at hero priority by its decimal string, the same key form
        // used for the hero id above.
        foreach (int equip in equipList)
        {
            AssetBundleLoad.Instance.SetObjPriority(BJABPriority.hero, equip.ToString());
        }
    }

    /// <summary>
    /// 加载时装
    /// </summary>
    public IEnumerator LoadHeroAsnyc(int heroId, List<int> fashionList, GameObject parent,
                                            SystemDelegate.LoadGODelegate loadGoDel = null)
    {
        GameObject resultGo = null;

        // Same suit selection as LoadSuitCharactor: the first suit fashion with a model replaces
        // heroId.
        if (fashionList.Count > 0)
        {
            foreach (int fashionId in fashionList)
            {
                if (mFashionType.ContainsKey(fashionId) && mFashionType[fashionId] == (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (mFashionModel.ContainsKey(fashionId))
                    {
                        heroId = mFashionModel[fashionId];
                        break;
                    }
                }
            }

        }
        yield return BJABManager.GetInstance().StartCoroutine(LoadCharactorAsync(heroId, parent, (GameObject go) =>
        {
            resultGo = go;
        }));

        // When the load produces no object, the method ends without calling loadGoDel.
        if (resultGo != null)
        {
            // heroModel may be null. Parts are then skipped, but the layer change and the callback
            // still happen.
            HeroModel heroModel = resultGo.GetComponent<HeroModel>();
            foreach (int fashionId in fashionList)
            {
                if (mFashionType.ContainsKey(fashionId) && mFashionType[fashionId] != (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (mFashionType.ContainsKey(fashionId) && mFashionType[fashionId] != (int)HeroEquipType.EQUIP_TYPE_SUIT)
                    {
                        if (heroModel != null && mFashionModel.ContainsKey(fashionId))
                        {
                            int resourceId = mFashionModel[fashionId];
                            Equip(heroModel, resourceId);
                        }
                    }
                }
            }

            if (heroModel != null)
            {
                heroModel.SetDirty();
            }

            BJUtility.ChangeLayer(resultGo, "Charactor", true);

            if (loadGoDel != null)
            {
                loadGoDel(resultGo);
            }
        }
    }

    /// <summary>
    /// Synchronously creates the prefab named prefix plus model id; model 70024 gives
    /// "player70024", which is also DEFAULT_NAME. Any model that fails to create falls back to that
    /// default.
    /// </summary>
    public GameObject LoadCharactor(int modelId, GameObject parent)
    {
        string playerName = name + modelId;
        GameObject resultGo = AssetBundleLoad.Instance.CreateGameObject(playerName);
        if (resultGo == null)
        {
            playerName = DEFAULT_NAME;
            resultGo = AssetBundleLoad.Instance.CreateGameObject(playerName);
        }
        if (parent != null)
        {
            NGUIUtility.SetParent(resultGo, parent);
        }

        return resultGo;
    }

    public IEnumerator LoadCharactorAsync(int modelId, GameObject parent,
                                                 SystemDelegate.LoadGODelegate loadGoDel = null)
    {
        // Captured before the yield so that a parent destroyed during the load can be told apart
        // from no parent being given.
        bool isHasParent = parent != null;
        string playerName = name + modelId;

        // Waits for the bundle, then takes the prefab out of it. A missing prefab falls back to a
        // synchronous create of DEFAULT_NAME.
        yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(playerName));

        GameObject preGo = AssetBundleLoad.Instance.LoadObject<GameObject>(playerName, ".prefab");
        GameObject resultGo = null;

        if (preGo == null)
        {
            playerName = DEFAULT_NAME;
            resultGo = AssetBundleLoad.Instance.CreateGameObject(playerName);
        }
        else
        {
            float start = Time.realtimeSinceStartup;
            resultGo = GameObject.Instantiate(preGo);
            BJDebug.LogCR(Time.realtimeSinceStartup + "Create GameObject  " + (Time.realtimeSinceStartup - start));
        }

        // If even the default fails, the coroutine ends without calling loadGoDel.
        if (resultGo == null) { yield break; }
		if (modelId == 70054){
			resultGo.transform.position += new Vector3(0.203f, 0f, 0f);
		}

        // Naming the object prefix plus model id lets CharactorOnlyAnimation parse the model id
        // back out of the name; fallback objects get DEFAULT_NAME instead.
        resultGo.name = playerName;

        // Unity's overloaded equality makes a destroyed parent compare equal to null. So if the
        // parent went away during the load, the new object is destroyed and no callback is made.
        if (parent == null && isHasParent)
        {
            GameObject.Destroy(resultGo);
            yield break;
        }

        if (parent != null)
        {
            NGUIUtility.SetParent(resultGo, parent);
        }

        if (loadGoDel != null)
        {
            loadGoDel(resultGo);
        }
    }

    /// <summary>
    /// Only brings the bundle into memory. The callback receives the prefab itself, possibly null,
    /// not an instance.
    /// </summary>
    public IEnumerator PreLoadCharactorAsync(int modelId,SystemDelegate.LoadGODelegate loadGoDel = null)
    {
        string playerName = name + modelId;

        yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(playerName));
        if (loadGoDel != null)
        {
            GameObject preGo = AssetBundleLoad.Instance.LoadObject<GameObject>(playerName, ".prefab");
            loadGoDel(preGo);
        }
    }

    /// <summary>
    /// Prepares a loaded model for UI display: the GUI layer on the hierarchy and a reset local
    /// rotation. When isSpin is set, it also adds a mouse-spin component and
    /// CharactorRandAnimation.
    /// </summary>
    public void AdaptToUIShow(GameObject go,bool isSpin = true)
    {
		BJUtility.ChangeLayer(go, "GUI", true);

        go.transform.localRotation = Quaternion.identity;
        if (isSpin == true)
        {
            BJUtility.AddComponentIfNull<SpinWithMouse>(go);
            CharactorRandAnimation.AddComponentIf(go);
        }
    }

    /// <summary>
    /// Same steps as AdaptToUIShow, but isSpin has no default.
    /// </summary>
    public void AdaptStoryToUIShow(GameObject go, bool isSpin)
    {
        BJUtility.ChangeLayer(go, "GUI", true);

        go.transform.localRotation = Quaternion.identity;
        if (isSpin == true)
        {
            BJUtility.AddComponentIfNull<SpinWithMouse>(go);
            CharactorRandAnimation.AddComponentIf(go);
        }
    }

    /// <summary>
    /// Like AdaptToUIShow, but attaches CharactorOnlyAnimation with the victory trigger instead of
    /// random animation.
    /// </summary>
    public void AdaptToUIShowOnlyAnim(GameObject go, bool isSpin,TBBattleAnimTrigger type)
    {
        BJUtility.ChangeLayer(go, "GUI", true);

        go.transform.localRotation = Quaternion.identity;
        if (isSpin == true)
        {
            BJUtility.AddComponentIfNull<SpinWithMouse>(go);
            CharactorOnlyAnimation.AddComponentIf(go, TBBattleAnimTrigger.victory);
        }
    }

    public void AdaptToParentShow(GameObject go,bool isSpin)
    {
        // Takes the parent's layer, so go must already have a parent transform.
        BJUtility.ChangeLayer(go, go.transform.parent.gameObject.layer, true);

        go.transform.localRotation = Quaternion.identity;
        if (isSpin == true)
        {
            BJUtility.AddComponentIfNull<SpinWithMouse>(go);
            CharactorRandAnimation.AddComponentIf(go);
        }
    }

    /// <summary>
    /// 加载时装
    /// </summary>
    public HeroModel LoadHero(int modelId, List<int> fashionList, GameObject parent)
    {
        // Synchronous counterpart of LoadHeroAsnyc. Returns the HeroModel, or null when no object
        // was created or it has no HeroModel, and calls neither SetDirty nor a layer change.
        if (fashionList.Count > 0)
        {
            foreach (int id in fashionList)
            {
                if (mFashionType.ContainsKey(id) && mFashionType[id] == (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (mFashionModel.ContainsKey(id))
                    {
                        modelId = mFashionModel[id];
                        break;
                    }
                }
            }

        }

        GameObject go = LoadCharactor(modelId, parent);
        HeroModel heroModel = go != null ? go.GetComponent<HeroModel>() : null;
        foreach (int id in fashionList)
        {
            if (mFashionType.ContainsKey(id) && mFashionType[id] != (int)HeroEquipType.EQUIP_TYPE_SUIT)
            {
                if (mFashionType.ContainsKey(id) && mFashionType[id] != (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    if (heroModel != null && mFashionModel.ContainsKey(id))
                    {
                        int resourceId = mFashionModel[id];
                        Equip(heroModel, resourceId);
                    }
                }
            }
        }

        return heroModel;
    }

    /// <summary>
    /// 异步加载 时装部件
    /// </summary>
    public IEnumerator LoadEquipAsync(HeroModel hero, int equipId, string layerName = "")
    {
        // The id goes through GlobalConfig.ConvertEquipId before its string is used as the bundle
        // and prefab name.
        equipId = GlobalConfig.ConvertEquipId(equipId);
        yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(equipId.ToString()));
        GameObject equipPre = AssetBundleLoad.Instance.GetPrefab(equipId.ToString());

        if (equipPre == null)
        {
            BJDebug.LogCR("null equip obj found");
            yield break;
        }

        GameObject equipObj = GameObject.Instantiate(equipPre);
        EquipModel equipModel = equipObj.GetComponent<EquipModel>();

        // Equipment without an EquipModel component is treated as a weapon.
        HeroEquipmentEnum equipType = HeroEquipmentEnum.weapon;
        if (equipModel != null)
        {
            equipType = equipModel.equipType;
        }

        // An empty layerName leaves the instantiated object's layers unchanged.
        if (string.IsNullOrEmpty(layerName) == false)
        {
            BJUtility.ChangeLayer(equipObj, layerName, true);
        }
        // SwitchEquip destroys any item already in that slot before attaching this one.
        hero.SwitchEquip(equipType, equipObj);
    }

    /// <summary>
    /// Returns the part model id for a fashion id, or 0 for a suit fashion. The scan does not stop
    /// at a match: if an id repeats, the last non-suit entry's modelConnectInfo is used, while a
    /// suit entry returns 0 as soon as it is reached.
    /// </summary>
    public int GetFashionData(int id)
    {
        if (mFashionData == null)
        {
            JsonValue data = BJUtility.LoadJsonConfig("GameConfigFashion");
            if (!data.IsNull())
            {
                mFashionData = data.Get("root");
            }
        }

        JsonValue modelConnectInfo = new JsonValue();

        for (int i = 0; i < mFashionData.GetLength(); ++i)
        {
            JsonValue item = mFashionData.Get(i);

            int fashionId = item.Get("id").GetInt();
            int type = item.Get("type").GetInt();

            if (fashionId == id)
            {
                if (type == (int)HeroEquipType.EQUIP_TYPE_SUIT)
                {
                    return 0;
                }
                modelConnectInfo = mFashionData.Get(i).Get("modelConnectInfo");
            }
        }

        return ParseModelInfo(modelConnectInfo);
    }

    // 解析模型信息
    private int ParseModelInfo(JsonValue json)
	{
		// modelConnectInfo is stored as a JSON string; "[2001,3]" parses to an array and 2001 is
		// returned.
		JsonValue modelConnectInfo =JsonUtility.ToObjectFromJS(json.GetString());
        return modelConnectInfo.Get(0).GetInt();
	}

    /// <summary>
    /// Synchronous counterpart of LoadEquipAsync: creates the part from its already available
    /// bundle and attaches it to the hero.
    /// </summary>
    public void Equip(HeroModel hero, int equipId, string layerName = "")
    {
        equipId = GlobalConfig.ConvertEquipId(equipId);
        GameObject equipObj = AssetBundleLoad.Instance.CreateGameObject(equipId.ToString());
        if (equipObj == null)
        {
            BJDebug.LogCR("null equip obj found");
            return;
        }

        EquipModel equipModel = equipObj.GetComponent<EquipModel>();
        HeroEquipmentEnum equipType = HeroEquipmentEnum.weapon;
        if (equipModel != null)
        {
            equipType = equipModel.equipType;
        }

        if (string.IsNullOrEmpty(layerName) == false)
        {
            BJUtility.ChangeLayer(equipObj, layerName, true);
        }
        hero.SwitchEquip(equipType, equipObj);
    }

    /// <summary>
    /// 脱部件
    /// </summary>
    public void TakeOff(HeroModel hero, HeroEquipmentEnum equipType)
    {
        // A null object makes SwitchEquip destroy the current item and show that slot's default
        // object, if one exists.
        hero.SwitchEquip(equipType, null);
    }
}
