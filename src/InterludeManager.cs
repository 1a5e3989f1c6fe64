/*
 * Builds and runs the interlude scene. CreateInterludeScene clones the prefab, publishes it as
 * Instance, loads the map, spawns the hero and its follower, then loads the NPCs one per frame,
 * registering the hero and NPCs under unique names. Update keeps the camera's x on the hero inside
 * limits that Start computes from the background width and the view size. Update also polls the
 * server for other players, either on a timer or right after the main camera is re-enabled. A
 * coroutine applies each reply by updating, creating or destroying other-player models. Helpers
 * convert between map-local, world and ground-plane positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterludeManager : MonoBehaviour
{
    /// <summary>
    /// Resources path of the prefab that CreateInterludeScene clones; that prefab must carry this
    /// component.
    /// </summary>
    private const string PRE_PATH = "Interlude/Base/InterludeItem";
    /// <summary>
    /// Joined with the map id in CreateMap, so map 3 loads "Interlude/Map/interludeMap_3" from
    /// Resources.
    /// </summary>
    private const string MAP_NAME = "interludeMap_";

    public const string MY_MODEL_NAME = "HASAKI";
    public const string MY_FOLLOWER_NAME = "TOLIAGATONG";

    public Transform bgParent;
    public UITexture bgTexture;
    public GameObject characterParent;
    public Transform cameraTrans;
    public Camera mCamera;
    public GameObject shadowObj;
    public GameObject headObj;
    public InterludeRayShooter mShooter;
    public InterludePointerController pointController;

    public Camera otherCamera;
    public GameObject preOtherPlayer;
    /// <summary>
    /// Copied from GlobalConfig in Start. When true, other-player requests are sent even with
    /// dontInitOtherPlayer set, and ClearAllOtherPlayer does nothing unless otherPlayerLimit is 0.
    /// </summary>
    public bool isFakeHide;

    public float cameraLeftClamp
    {
        get;
        private set;
    }
    public float cameraRightClamp
    {
        get;
        private set;
    }
    /// <summary>
    /// True only in frames where Update actually shifted the camera; InterludeMapItemController
    /// reads it to drive parallax.
    /// </summary>
    public bool isCameraMoving
    {
        get;
        private set;
    }
    /// <summary>
    /// Assigned only in CreateInterludeScene and reset to null in DestroyInterlude.
    /// </summary>
    public static InterludeManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds the hero and the NPCs, keyed by the ids from _AddNewCharacter. Other players are kept
    /// in _otherPlayerDic instead.
    /// </summary>
    private Dictionary<string, InterludeCharacterController> _characterList = new Dictionary<string, InterludeCharacterController>();
    /// <summary>
    /// Per model name, how many extra models with that name have been registered. The count never
    /// goes down.
    /// </summary>
    private Dictionary<string, int> _sameIdRecorder = new Dictionary<string, int>();
    private InterludeHeroController _mCharacter;
    private HeroModel _heroModel;

    /// <summary>
    /// Filled by _CreateOneOtherPlayer under info.uid as a string. RequestSuccessImpl looks entries
    /// up by each reply's gpId.
    /// </summary>
    private Dictionary<string, InterludeOtherPlayerController> _otherPlayerDic = new Dictionary<string, InterludeOtherPlayerController>();
    /// <summary>
    /// Scratch list of shown player keys that the current reply has not mentioned yet; whatever is
    /// left at the end is destroyed.
    /// </summary>
    private List<string> _assistOtherPlayer = new List<string>();

    /// <summary>
    /// Last camera x written, so a change can be detected; it starts at 0.
    /// </summary>
    private float cameraTempX;

    void Start()
    {
        // Half the visible height at the background's depth is the distance times tan(half the
        // vertical FOV); times aspect gives half the width. For example, distance 1000 with FOV 60
        // gives 577, and aspect 16/9 gives about 1026.
        float h = Vector3.Distance(bgTexture.transform.position, mCamera.transform.position);
        float fovRad = mCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mCamera.aspect;
        float height = h * Mathf.Tan(fovRad);
        float width = height * aspect;

        // Half the scaled background width minus half the view width. For a 4000-wide background
        // at scale 1 and the 1026 above, the camera x is limited to ±974, so the view never passes
        // the background edge.
        cameraLeftClamp = bgTexture.width * bgParent.transform.localScale.x / 2f * -1f + width;
        cameraRightClamp = bgTexture.width * bgParent.transform.localScale.x / 2f - width;

        // Gives the shooter the UI checks that can swallow map taps and drags.
        mShooter.breakRayCrashFunc = UIRayBreak;
        mShooter.breakRayCrashHigherFunc = UIRayBreakHigher;

        // OnDestroy removes these listeners with new delegate instances; that works because
        // delegates compare equal by target and method.
        EventNotificationCenter.GetInstance().AddListener<int>("refresh_interlude_follower", new EventNotificationCenter.Callback<int>(RefreshFollower));
        EventNotificationCenter.GetInstance().AddListener("refresh_hero_fashion_model", new EventNotificationCenter.Callback(RefreshMyModel));

        isFakeHide = GlobalConfig.GetInstance().isFakeHide;
    }

    /// <summary>
    /// 1 means the main camera is off, 2 is the first enabled frame after that, and 3 is steady. It
    /// starts at 3, so the first poll waits for the timer.
    /// </summary>
    private int cameraState = 3;
    private void Update()
    {
        // Exactly one of the two cameras is enabled, driven by the main camera's state.
        otherCamera.enabled = !mCamera.enabled;

        //Because the two script may all exec in a same frame, so need use state switch
        if (mCamera.enabled && cameraState == 1)
        {
            cameraState = 2;
        }
        else if (mCamera.enabled && cameraState == 2)
        {
            cameraState = 3;
        }
        else if (!mCamera.enabled)
        {
            cameraState = 1;
        }

        // State 2 lasts one frame per re-enable and sends a full request with no id filter. State
        // 3 sends filtered requests each time mainScenePlayerRefreshTime seconds have accumulated.
        if (cameraState == 2)
        {
            _RequestOtherPlayerInfo(true);
        }
        else if (cameraState == 3)
        {
            requestTimeCount += Time.deltaTime;
            if (requestTimeCount > GlobalConfig.GetInstance().mainScenePlayerRefreshTime)
            {
                _RequestOtherPlayerInfo(false);
                requestTimeCount = 0f;
            }
        }

        // Polling above still runs before the hero exists; only the camera follow is skipped.
        if (_mCharacter == null)
        {
            return;
        }
        // Camera x follows the hero's map x, clamped. With limits ±974, a hero at -1200 puts the
        // camera at -974.
        float cameraX = _mCharacter.mapPos.x;
        if (cameraX < cameraLeftClamp)
        {
            cameraX = cameraLeftClamp;
        }
        else if (cameraX > cameraRightClamp)
        {
            cameraX = cameraRightClamp;
        }
        // This is an exact float comparison, so isCameraMoving is false once the hero stops or
        // sits past a clamp.
        if (cameraX != cameraTempX)
        {
            cameraTempX = cameraX;
            Vector3 newPos = cameraTrans.localPosition;
            newPos.x = cameraTempX;
            cameraTrans.localPosition = newPos;
            isCameraMoving = true;
        }
        else
        {
            isCameraMoving = false;
        }
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<int>("refresh_interlude_follower", new EventNotificationCenter.Callback<int>(RefreshFollower));
        EventNotificationCenter.GetInstance().RemoveListener("refresh_hero_fashion_model", new EventNotificationCenter.Callback(RefreshMyModel));
    }

    #region MyModel

    public static void CreateInterludeScene(int mapId, List<InterludeNpcData> npcList)
    {
        // The hero must exist before RefreshFollower, which forwards to it. NPCs load
        // asynchronously and appear over later frames. Start runs later, before the first Update,
        // so the camera clamps are set before Update uses them.
        GameObject go = Instantiate(Resources.Load(PRE_PATH)) as GameObject;
        InterludeManager mgr = go.GetComponent<InterludeManager>();
        Instance = mgr;
        Instance.CreateMap(mapId);
        Instance._CreateMyCharacter();
        Instance.RefreshFollower(PlayerInfo.GetInstance().GetInterludeFollower());
        Instance.CreateNpcCharacter(npcList);
    }

    public void CreateMap(int mapId)
    {
        // If no asset matches, Resources.Load returns null and the background gets no texture.
        bgTexture.mainTexture = Resources.Load<Texture>("Interlude/Map/" + MAP_NAME + mapId);
    }

    public void RefreshMyModel()
    {
        // The follower is a separate object under characterParent, so it is destroyed explicitly;
        // removing the hero alone would leave it behind.
        Vector2 oldPos = _mCharacter.mapPos;
        if (_mCharacter.follower != null)
        {
            Destroy(_mCharacter.follower.gameObject);
        }
        _RemoveACharacter(_mCharacter);
        // The new hero is registered again. Because _sameIdRecorder still holds its model name, it
        // gets a suffixed id such as name_1 rather than the plain name.
        _CreateMyCharacter();
        _mCharacter.mapPos = oldPos;
        // Runs the controller's Update once right away, as every creation path here does after
        // setting mapPos.
        _mCharacter.Update();
        RefreshFollower(PlayerInfo.GetInstance().GetInterludeFollower());
    }

    public void CreateNpcCharacter(List<InterludeNpcData> data)
    {
        StartCoroutine(_CreateNpcImpl(data));
    }

    public void CreateFollower(int modelId, InterludeCharacterController target, float delayTime = 0.5f)
    {
        // Hero and follower share the same scale, facing, tag, shadow and layer setup. The
        // callback runs when the async load finishes, not during this call.
        StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(modelId, characterParent, (modelObj) => 
        {
            modelObj.transform.localScale = new Vector3(150, 150, 150);
            modelObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
            modelObj.name = InterludeManager.MY_FOLLOWER_NAME;
            modelObj.tag = "Interlude";
            _AddShadowForModel(modelObj);

            InterludeFollowerController ctrl = modelObj.AddComponent<InterludeFollowerController>();
            ctrl.followDelayTime = delayTime;

            // When replacing an existing follower, the new one takes over the old one's position
            // so it does not jump. Otherwise it starts at the spot the target reports for
            // followers.
            if (target.follower != null)
            {
                ctrl.mapPos = target.follower.mapPos;
                Destroy(target.follower.gameObject);
            }
            else
            {
                ctrl.mapPos = target.GetFollowerMapPos();
            }

            ctrl.Update();
            _SetLayerIncludeChild(modelObj.transform);
            CleanModel(modelObj, true);

            // followTarget is assigned only after position and cleanup are done.
            ctrl.followTarget = target;
        }));
    }

    /// <summary>
    /// Also used as the "refresh_interlude_follower" event handler; the hero must already exist.
    /// </summary>
    public void RefreshFollower(int followerId)
    {
        _mCharacter.RefreshFollower(followerId);
    }

    /// <summary>
    /// Returns null for unknown ids. Ids look like those from _AddNewCharacter, e.g. name or
    /// name_2.
    /// </summary>
    public InterludeCharacterController GetNpcCharacterByUniqueId(string uniqueId)
    {
        if (_characterList.ContainsKey(uniqueId))
        {
            return _characterList[uniqueId];
        }
        return null;
    }

    public Vector2 GetMyCharacterMapPos()
    {
        return _mCharacter.mapPos;
    }

    public bool IsMyCharacterMoving()
    {
        return _mCharacter.IsMoving();
    }

    public bool MyCharacterHasMoveEndFunc()
    {
        return _mCharacter.HasMoveEndFunc();
    }

    public void ClearMyCharacterEndFunc()
    {
        _mCharacter.ClearMoveEndFunc();
    }

    /// <summary>
    /// localPos is in bgParent's local space; it is converted to world space and then handled as a
    /// world-position move.
    /// </summary>
    public void MoveMyCharacterTo(Vector2 localPos, InterludeMoveController.MoveEndFunc onMoveEnd = null, bool isDisplayPoint = false)
    {
        MoveMyCharacterToWorldPos(bgParent.TransformPoint(localPos), onMoveEnd, isDisplayPoint);
    }

    public void MoveMyCharacterToWorldPos(Vector3 worldPos, InterludeMoveController.MoveEndFunc onMoveEnd = null, bool isDisplayPoint = false)
    {
        _mCharacter.MoveTo(worldPos, onMoveEnd);

        // The marker is placed in map-local space by converting the world point back through
        // bgParent.
        if (isDisplayPoint)
        {
            Vector3 localPos = bgParent.InverseTransformPoint(worldPos);
            pointController.mapPos = localPos;
            pointController.TriggerAnim();
        }
    }

    public void MyCharacterLookAt(Interlude3DObjController target)
    {
        _mCharacter.LookAt(target);
    }

    public void DoModelClickFunc(GameObject characterObj)
    {
        // Clicked objects without a character controller are ignored.
        InterludeCharacterController ctrl = characterObj.GetComponent<InterludeCharacterController>();
        if (ctrl == null)
        {
            return;
        }

        ctrl.ClickFunc();
    }

    public Vector3 ExchangeMapPosToCharacterPos(Vector3 mapPos)
    {
        return ExchangeWorldPosToCharacterPos(bgParent.TransformPoint(mapPos));
    }

    public Vector3 ExchangeWorldPosToCharacterPos(Vector3 worldPos)
    {
        // Intersects the line from worldPos toward the camera with the plane y = 0, stepping
        // length unit vectors until y is 0. For a camera at (0,10,-10) and worldPos (0,5,0),
        // length is about -11.18, giving (0,0,10). If both have equal y, dir.y is 0 and the
        // division gives non-finite coordinates.
        Vector3 dir = mCamera.transform.position - worldPos;
        dir.Normalize();
        Vector3 org = worldPos;
        float length = (-1) * org.y / dir.y;
        return new Vector3(org.x + dir.x * length, 0f, org.z + dir.z * length);
    }

    public static void DestroyInterlude()
    {
        // Calling this with no scene is a no-op. Destroy takes effect at frame end, but Instance
        // is cleared immediately so callers see null at once.
        if (Instance == null)
        {
            return;
        }

        Destroy(Instance.gameObject);
        Instance = null;
    }

    public bool IsMyCharacter(InterludeCharacterController ctrl)
    {
        // Compares references.
        return (ctrl == _mCharacter);
    }

    /// <summary>
    /// The first model with a given name keeps the plain name; later ones get a counter suffix. For
    /// example, three models named npcA become npcA, npcA_1 and npcA_2. Removing one does not free
    /// its number.
    /// </summary>
    private void _AddNewCharacter(InterludeCharacterController newCtrl)
    {
        string modelName = newCtrl.GetModelName();
        string uniqueName = string.Empty;

        if (_sameIdRecorder.ContainsKey(modelName))
        {
            _sameIdRecorder[modelName] += 1;
            uniqueName = modelName + "_" + _sameIdRecorder[modelName];
        }
        else
        {
            _sameIdRecorder[modelName] = 0;
            uniqueName = modelName;
        }
        newCtrl.uniqueId = uniqueName;
        _characterList[uniqueName] = newCtrl;
    }

    private void _RemoveACharacter(InterludeCharacterController ctrl)
    {
        string id = ctrl.uniqueId;
        // With an empty or unknown id, only a warning is logged; the object is not destroyed.
        if (string.IsNullOrEmpty(id) || !_characterList.ContainsKey(id))
        {
            BJDebug.Log("∑(っ °Д °;)っ ！！！！ [Interlude Scene Warning]: --- --- --- --- --- Can't find Character you want to delete");
            return;
        }

        _characterList.Remove(id);
        Destroy(ctrl.gameObject);
    }

    /// <summary>
    /// Applies the Unit layer to the whole hierarchy, recursing into every child.
    /// </summary>
    public static void _SetLayerIncludeChild(Transform parent)
    {
        int unit = LayerMask.NameToLayer("Unit");
        parent.gameObject.layer = unit;
        foreach (Transform child in parent)
        {
            _SetLayerIncludeChild(child);
        }
    }

    /// <summary>
    /// The shadow is cloned as a child, so its size depends on the parent's scale. 33.75 equals
    /// 0.225 × 150, the scale this class gives hero, follower and NPC models; the isSpecial branch
    /// is used for other players.
    /// </summary>
    private void _AddShadowForModel(GameObject modelObj, bool isSpecial = false)
    {
        GameObject shadow = NGUITools.AddChild(modelObj, shadowObj);
        shadow.SetActive(true);
        if (isSpecial)
        {
            shadow.transform.localScale = new Vector3(33.75f, 33.75f, 33.75f);
        }
        else
        {
            shadow.transform.localScale = new Vector3(0.225f, 0.225f, 0.225f);
        }
    }

    public static void CleanModel(GameObject obj, bool includeCollider = false)
    {
        Destroy(obj.GetComponent<AgentMaterialController>());
        Destroy(obj.GetComponent<PlayerModel>());
        if (includeCollider)
        {
            Destroy(obj.GetComponent<BoxCollider>());
        }
    }

    private bool UIRayBreak()
    {
        // Any collider hit by the 2D UI camera's ray counts as a UI tap. The hero's pending
        // move-end callback is cleared so an earlier walk does not run its action.
        Ray uiRay = UIManager.GetInstance().camera2D.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(uiRay))
        {
            if (this.MyCharacterHasMoveEndFunc())
            {
                this.ClearMyCharacterEndFunc();
            }
            return true;
        }
        return false;
    }

    private bool UIRayBreakHigher()
    {
        // Map input is allowed only when the 3D UI camera exists and is enabled, at most one UI is
        // open and the base panel is showing. In every other case input is blocked and the pending
        // callback is cleared.
        if (UIManager.GetInstance().camera3D != null && UIManager.GetInstance().camera3D.enabled && (UIManager.GetInstance().GetUICount() <= 1) && (UIManager.GetInstance().IsBasePanel()))
        {
            return false;
        }

        if (this.MyCharacterHasMoveEndFunc())
        {
            this.ClearMyCharacterEndFunc();
        }
        return true;
    }

    #region hero model
    private void _CreateMyCharacter()
    {
        // The hero loads synchronously here, unlike followers and NPCs, so _mCharacter is set
        // before this method returns.
        List<int> fashions = HeroManager.GetInstance().GetHeroInfo().GetFashions();
        int heroId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();

        _heroModel = CharactorFactory.GetInstance().LoadHero(heroId, fashions, characterParent);

        GameObject modelObj = _heroModel.gameObject;
        InterludeHeadTipController headTip = InterludeHeadTipController.Create(headObj, modelObj, HeroManager.GetInstance().MUseHonorId, null, null, null);
        headTip.transform.localScale = new Vector3(0.99f, 0.99f, 0.99f);
        headTip.mHonorIcon.transform.localPosition = new Vector3(0, 0.16f, 0);
        headTip.AddListener();

        modelObj.transform.localScale = new Vector3(150, 150, 150);
        modelObj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        modelObj.name = MY_MODEL_NAME;
        modelObj.tag = "Interlude";
        _AddShadowForModel(modelObj);

        _mCharacter = modelObj.AddComponent<InterludeHeroController>();
        // Every new hero starts at map position (0, -300); RefreshMyModel then overwrites this
        // with the old position.
        _mCharacter.mapPos = new Vector2(0f, -300f);
        _mCharacter.Update();
        _AddNewCharacter(_mCharacter);
        _SetLayerIncludeChild(modelObj.transform);
        CleanModel(modelObj, true);
    }

    #endregion

    #region Npc model
    /// <summary>
    /// Loads NPCs one at a time, waiting for each load and then one more frame before the next. A
    /// null list throws when enumerated.
    /// </summary>
    private IEnumerator _CreateNpcImpl(List<InterludeNpcData> dataList)
    {
        foreach (InterludeNpcData data in dataList)
        {
            yield return CharactorFactory.GetInstance().LoadCharactorAsync(data.modelId, characterParent, (modelObj) => 
            {
                modelObj.transform.localScale = new Vector3(150, 150, 150);
                modelObj.transform.localRotation = Quaternion.Euler(0, data.defualtRotation, 0);
                modelObj.name = data.modelName;
                modelObj.tag = "Interlude";

                InterludeHeadTipController.Create(headObj, modelObj, data);
                _AddShadowForModel(modelObj);

                InterludeNpcController ctrl = modelObj.AddComponent<InterludeNpcController>();
                ctrl.data = data;
                ctrl.mapPos = data.initPos;
                ctrl.Update();
                _AddNewCharacter(ctrl);
                _SetLayerIncludeChild(modelObj.transform);
                // Unlike the hero and follower, CleanModel is called without includeCollider, so
                // any BoxCollider on the NPC stays.
                CleanModel(modelObj);
            });
            yield return 1;
        }
    }
    #endregion
    #endregion

    #region OtherPlayer
    /// <summary>
    /// Caps how many entries from each reply are processed. A value of 0 stops requests entirely
    /// and lets ClearAllOtherPlayer always clear.
    /// </summary>
    public static int otherPlayerLimit = 1000;
    /// <summary>
    /// Blocks requests unless isFakeHide is true.
    /// </summary>
    public static bool dontInitOtherPlayer = false;

    private float requestTimeCount;
    /// <summary>
    /// Allows only one request or apply pass at a time. It is cleared on failure, at the end of
    /// RequestSuccessImpl, or when ClearAllOtherPlayer stops that coroutine.
    /// </summary>
    private bool isRefreshingOtherPlayer = false;
    private Coroutine otherPlayerCoroutine;

    void _RequestOtherPlayerInfo(bool IsRefreshAll)
    {
        if (isRefreshingOtherPlayer || (dontInitOtherPlayer && !isFakeHide) || otherPlayerLimit == 0)
        {
            return;
        }
   
        isRefreshingOtherPlayer = true;
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_REQUEST_OTHER_PLAYER_POS, RequestSuccess, RequestFail);

        // An incremental request sends the ids of the players already shown as targetGpIds, and
        // leaves the field out when none are shown. A full refresh sends no list.
        if (!IsRefreshAll)
        {
            JsonValue jV = JsonValue.Array();
            foreach (InterludeOtherPlayerController ctrl in _otherPlayerDic.Values)
            {
                jV.Add(ctrl.friendInfo.uid.ToString());
            }
            if (jV.GetLength() > 0)
            {
                cmd.AddField("targetGpIds", jV);
            }
        }
        cmd.SetBlockType(BlockType.no_mask);

        SocketManager.GetInstance().Send(cmd);
    }

    void RequestSuccess(JsonValue jsonData)
    {
        // Replies arriving after DestroyInterlude are dropped; the flag is left set, but that
        // manager is gone.
        if(!InterludeManager.Instance){
            return;
        }
        otherPlayerCoroutine = StartCoroutine(RequestSuccessImpl(jsonData));
    }

    void RequestFail(JsonValue jsonData)
    {
        isRefreshingOtherPlayer = false;
    }

    IEnumerator RequestSuccessImpl(JsonValue jsonData)
    {
        // Every shown key starts as a candidate for removal and is struck off when the reply
        // mentions it. For example, shown {A,B} with reply [B,C] updates B, creates C and destroys
        // A.
        _assistOtherPlayer.Clear();
        foreach (string k in _otherPlayerDic.Keys)
        {
            _assistOtherPlayer.Add(k);
        }

        JsonValue jsonA = jsonData.Get("playerPointJa");
            
        // Takes the smaller of the reply length and the cap; 1500 entries with a cap of 1000
        // processes 1000.
        int max = jsonA.GetLength() < otherPlayerLimit ? jsonA.GetLength() : otherPlayerLimit;
        for (int i = 0; i < max; i++)
        {
            JsonValue playerJ = jsonA.Get(i);
            JsonValue infoJ = playerJ.Get("playerInfo");
            string gpId = infoJ.Get("gpId").GetString();
            Vector2 mapPos = _GetMapPosFromServer(playerJ.Get("point").GetString());
            bool isFriend = playerJ.Get("isFriend").GetInt() == 1 ? true : false;
            int follower = 0;
            bool isNeedRandom = false;

            // The follower is the first listed id, or 0 when the list is absent or empty.
            if (playerJ.HasKey("mainPagePlayerEidolonIds") && playerJ.Get("mainPagePlayerEidolonIds").GetLength() > 0)
            {
                follower = playerJ.Get("mainPagePlayerEidolonIds").Get(0).GetInt();
            }
            // isOnline 0 marks a player for random wandering and skips the move to the server
            // position. A missing key leaves random wandering off.
            if (playerJ.HasKey("isOnline"))
            {
                isNeedRandom = playerJ.Get("isOnline").GetInt() == 0 ? true : false;
            }

            if (_otherPlayerDic.ContainsKey(gpId))
            {
                if (!isNeedRandom)
                {
                    _otherPlayerDic[gpId].MoveToMapPos(mapPos);
                }
                _otherPlayerDic[gpId].RefreshInfo(infoJ, follower, isFriend);
                _otherPlayerDic[gpId].RefreshModel();
                _otherPlayerDic[gpId].randomMove = isNeedRandom;
                _assistOtherPlayer.Remove(gpId);
            }
            else
            {
                _CreateOneOtherPlayer(infoJ, mapPos, isFriend, follower, isNeedRandom);
            }

            // Handles one player per frame to spread the model work.
            yield return 1;
        }
        foreach (string k in _assistOtherPlayer)
        {
            // Keys are checked again because RemoveAllOtherPlayer may have removed them during the
            // frames this coroutine spent yielding.
            if (_otherPlayerDic.ContainsKey(k))
            {
                Destroy(_otherPlayerDic[k].gameObject);
                _otherPlayerDic.Remove(k);
            }
        }
        isRefreshingOtherPlayer = false;
    }

    public void ClearAllOtherPlayer()
    {
        // With fake hide on and a nonzero cap, shown players are kept.
        if (isFakeHide && otherPlayerLimit != 0)
        {
            return;
        }

        // If the refresh coroutine is stopped here, isRefreshingOtherPlayer is cleared so later
        // requests can still be sent.
        if (otherPlayerCoroutine != null)
        {
            StopCoroutine(otherPlayerCoroutine);
            otherPlayerCoroutine = null;
            isRefreshingOtherPlayer = false;
        }
        StartCoroutine(RemoveAllOtherPlayer());
    }

    IEnumerator RemoveAllOtherPlayer()
    {
        // Iterates over a copy of the keys, because removing from a Dictionary while enumerating
        // its Keys throws. One player is removed per frame.
        foreach (string k in new List<string>(_otherPlayerDic.Keys))
        {
            if (_otherPlayerDic.ContainsKey(k))
            {
                Destroy(_otherPlayerDic[k].gameObject);
                _otherPlayerDic.Remove(k);
            }
            yield return 1;
        }
        _assistOtherPlayer.Clear();
    }

    void _CreateOneOtherPlayer(JsonValue infoJson, Vector2 initPos, bool isFriend, int follower = 0, bool isNeedRandom = false)
    {
        FriendInfo info = new FriendInfo(infoJson);
        List<int> equipmentIds = new List<int>();
        JsonValue arrayE = infoJson.Get("equipmentIds");
        info.isFriend = isFriend;
        // Equipment ids are read from the same player-info JSON that FriendInfo was built from.
        for (int i = 0; i < arrayE.GetLength(); i++)
        {
            equipmentIds.Add(arrayE.Get(i).GetInt());
        }

        InterludeOtherPlayerController ctrl = InterludeOtherPlayerController.Create(preOtherPlayer, characterParent, info.heroId);
        GameObject playerObj = ctrl.gameObject;
        playerObj.name = info.uid.ToString();
        playerObj.tag = "Interlude";

        // Other players get a head tip with nickname and guild name, attached to the controller's
        // mount transform, and honor id 0.
        InterludeHeadTipController headTip = InterludeHeadTipController.Create(headObj, playerObj, 0, info.nickName, info.mGuildName, ctrl.mount.transform);
        headTip.transform.localScale = new Vector3(0.99f, 0.99f, 0.99f);
        _AddShadowForModel(playerObj, true);

        ctrl.mapPos = initPos;
        ctrl.headTip = headTip;
        ctrl.Update();
        ctrl.randomMove = isNeedRandom;
        _SetLayerIncludeChild(playerObj.transform);
        ctrl.RefreshInfo(equipmentIds, follower, info);

        // Stored under the uid string, the same text used as the object's name.
        _otherPlayerDic[info.uid.ToString()] = ctrl;
    }

    Vector2 _GetMapPosFromServer(string pointStr)
    {
        // Drops the first and last characters and splits on the comma, so "(12.5,-40)" becomes
        // (12.5, -40). float.Parse uses the current culture and throws on malformed text.
        pointStr = pointStr.Substring(1, pointStr.Length - 2);
        string[] strArr = pointStr.Split(',');
        return new Vector2(float.Parse(strArr[0]), float.Parse(strArr[1]));
    }
    #endregion
}
