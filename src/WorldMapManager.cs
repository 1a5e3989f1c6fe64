using UnityEngine;
using Base;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene controller for the 3D world map: holds the NPCs from config, walks the player's role (or
/// another player) to an NPC, shows the tap effect, and periodically syncs other online players
/// from the server.
/// </summary>
public class WorldMapManager : MonoBehaviour
{
    private const string NPC_CONFIG_NAME = "GameConfigNpc";

    public Camera mainCamera;
    public PlayerLocalCtrl myRole;
    public GameObject npcParent;
    public GameObject otherPlayerParent;
    public GameObject preOtherPlayer;
    public GameObject mouseEffect;

    public bool isHoldMainCamera;
    public bool isFakeHide;

    public static WorldMapManager Instance
    {
        get;
        private set;
    }

    private Dictionary<int, NpcInfo> _npcInfoDic = new Dictionary<int, NpcInfo>();
    private Dictionary<int, GameObject> _npcObjDic = new Dictionary<int, GameObject>();
    private Dictionary<string, OtherPlayerController> _otherPlayerDic = new Dictionary<string, OtherPlayerController>();
    private List<string> _assistOtherPlayer = new List<string>();

    private float activeOffset;

    void Awake()
    {
        Instance = this;
        LoadNpcConfig();
    }

    void Start()
    {
        isFakeHide = GlobalConfig.GetInstance().isFakeHide;
        StartCoroutine(_CreateNpcImpl());
    }

    void Update()
    {
        // A tap on an NPC walks the role to that NPC, which then opens its chat.
        if (myRole != null && myRole.Npc != null)
        {
            GameObject npcObj = myRole.Npc;
            myRole.Npc = null;
            foreach (KeyValuePair<int, GameObject> pair in _npcObjDic)
            {
                if (pair.Value == npcObj)
                {
                    MovePlayerToTargetNpcPos(pair.Key);
                    break;
                }
            }
        }

        if (mainCamera == null || !mainCamera.enabled)
        {
            return;
        }

        requestTimeCount += Time.deltaTime;
        if (requestTimeCount > GlobalConfig.GetInstance().mainScenePlayerRefreshTime)
        {
            _RequestOtherPlayerInfo(false);
            requestTimeCount = 0f;
        }

        // Other players farther from the view centre than the offset are switched off.
        if (activeOffset > 0f)
        {
            Vector3 center = mainCamera.transform.position;
            foreach (OtherPlayerController ctrl in _otherPlayerDic.Values)
            {
                Vector3 pos = ctrl.transform.parent.position;
                float distance = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(center.x, center.z));
                ctrl.gameObject.SetActive(distance <= activeOffset);
            }
        }
    }

    void LateUpdate()
    {
        // While a panel holds the main camera, it stays on whatever the UI stack says.
        if (isHoldMainCamera && mainCamera != null)
        {
            mainCamera.enabled = true;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region Npc
    private void LoadNpcConfig()
    {
        _npcInfoDic.Clear();
        JsonValue json = BJUtility.LoadJsonConfig(NPC_CONFIG_NAME);
        if (JsonUtility.IsNull(json))
        {
            return;
        }
        json = json.Get("root");
        for (int i = 0; i < json.GetLength(); i++)
        {
            NpcInfo info = new NpcInfo();
            info.Init(json.Get(i));
            _npcInfoDic[info.id] = info;
        }
    }

    private IEnumerator _CreateNpcImpl()
    {
        foreach (NpcInfo info in _npcInfoDic.Values)
        {
            NpcInfo npcInfo = info;
            yield return CharactorFactory.GetInstance().LoadCharactorAsync(npcInfo.modelId, npcParent, (modelObj) =>
            {
                modelObj.name = npcInfo.modelName;
                modelObj.tag = "NPC";
                modelObj.transform.position = npcInfo.GetNpcWorldPos();
                modelObj.transform.rotation = Quaternion.Euler(0f, npcInfo.rotation, 0f);
                // A tap on the NPC (NGUI's UICamera on the main camera) chooses it for the role.
                UIEventListener.Get(modelObj).onClick = (go) => { myRole.Npc = go; };
                _npcObjDic[npcInfo.id] = modelObj;
            });
        }
        if (MainTaskManager.GetInstance() != null)
        {
            CheckNpcState(MainTaskManager.GetInstance().GetCurrentTaskId());
        }
    }

    public NpcInfo GetNpcInfoById(int npcId)
    {
        if (_npcInfoDic.ContainsKey(npcId))
        {
            return _npcInfoDic[npcId];
        }
        return null;
    }

    /// <summary>
    /// The NPC whose jumpId is the navigation id; -1 when none has it.
    /// </summary>
    public int GetNpcByNavId(int navId)
    {
        foreach (NpcInfo info in _npcInfoDic.Values)
        {
            if (info.jumpId == navId)
            {
                return info.id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Shows each NPC only while the main line task lists it.
    /// </summary>
    public void CheckNpcState(int mainLineId)
    {
        foreach (KeyValuePair<int, GameObject> pair in _npcObjDic)
        {
            pair.Value.SetActive(_npcInfoDic[pair.Key].IsShow(mainLineId));
        }
    }

    public void MovePlayerToTargetNpcPosByNavId(int navId)
    {
        MovePlayerToTargetNpcPos(GetNpcByNavId(navId));
    }

    /// <summary>
    /// Walks a player to the point half a unit in front of the NPC. With no player given, the
    /// player's own role goes, and its arrival opens the NPC's chat.
    /// </summary>
    public void MovePlayerToTargetNpcPos(int npcId, PlayerLocalCtrl player = null)
    {
        NpcInfo info = GetNpcInfoById(npcId);
        if (info == null)
        {
            return;
        }
        Vector3 targetPos = info.GetNpcWorldPos() + info.GetNpcPosOffset();
        if (player != null)
        {
            player.MovePlayerToTargetPos(targetPos, null);
            return;
        }
        myRole.MovePlayerToTargetPos(targetPos, () =>
        {
            EventNotificationCenter.GetInstance().Broadcast<NpcInfo>(SceneEvent.CHAT_WITH_NPC, info);
        });
    }
    #endregion

    public void ShowMouseEffect(Vector3 pos)
    {
        if (mouseEffect == null)
        {
            return;
        }
        mouseEffect.transform.position = pos;
        // Switching off and on restarts the effect at the new point.
        mouseEffect.SetActive(false);
        mouseEffect.SetActive(true);
    }

    /// <summary>
    /// The half diagonal of the camera view: other players beyond it from the view centre are
    /// switched off.
    /// </summary>
    public void SetActiveOffset(float distance)
    {
        activeOffset = distance;
    }

    /// <summary>
    /// False hides the other players and the role's follower (a full-screen panel is open); true
    /// shows them again.
    /// </summary>
    public void IsHideAllOtherPlayerAndFollower(bool isShow)
    {
        dontInitOtherPlayer = !isShow;
        if (myRole != null && myRole.follower != null)
        {
            myRole.follower.transform.parent.gameObject.SetActive(isShow);
        }
        if (isShow)
        {
            _RequestOtherPlayerInfo(true);
        }
        else
        {
            ClearAllOtherPlayer();
        }
    }

    #region OtherPlayer
    /// <summary>
    /// The same settings as the interlude scene's, which the session saves and restores.
    /// </summary>
    public static int otherPlayerLimit
    {
        get { return InterludeManager.otherPlayerLimit; }
        set { InterludeManager.otherPlayerLimit = value; }
    }
    public static bool dontInitOtherPlayer
    {
        get { return InterludeManager.dontInitOtherPlayer; }
        set { InterludeManager.dontInitOtherPlayer = value; }
    }

    private float requestTimeCount;
    private bool isRefreshingOtherPlayer = false;
    private Coroutine otherPlayerCoroutine;

    public void _RequestOtherPlayerInfo(bool IsRefreshAll)
    {
        if (isRefreshingOtherPlayer || (dontInitOtherPlayer && !isFakeHide) || otherPlayerLimit == 0)
        {
            return;
        }

        isRefreshingOtherPlayer = true;
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_REQUEST_OTHER_PLAYER_POS, RequestSuccess, RequestFail);

        // Incremental requests send the uids already shown; a full refresh omits the list.
        if (!IsRefreshAll)
        {
            JsonValue jV = JsonValue.Array();
            foreach (OtherPlayerController ctrl in _otherPlayerDic.Values)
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
        if (!WorldMapManager.Instance)
        {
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
        _assistOtherPlayer.Clear();
        foreach (string k in _otherPlayerDic.Keys)
        {
            _assistOtherPlayer.Add(k);
        }

        JsonValue jsonA = jsonData.Get("playerPointJa");

        int max = jsonA.GetLength() < otherPlayerLimit ? jsonA.GetLength() : otherPlayerLimit;
        for (int i = 0; i < max; i++)
        {
            JsonValue playerJ = jsonA.Get(i);
            JsonValue infoJ = playerJ.Get("playerInfo");
            string gpId = infoJ.Get("gpId").GetString();
            Vector3 pos = _GetWorldPosFromServer(playerJ.Get("point").GetString());
            bool isFriend = playerJ.Get("isFriend").GetInt() == 1;
            int titleType = infoJ.Get("titleType").GetInt();
            int follower = 0;
            bool isNeedRandom = false;

            if (playerJ.HasKey("mainPagePlayerEidolonIds") && playerJ.Get("mainPagePlayerEidolonIds").GetLength() > 0)
            {
                follower = playerJ.Get("mainPagePlayerEidolonIds").Get(0).GetInt();
            }
            if (playerJ.HasKey("isOnline"))
            {
                // Offline players wander between NPCs and ignore the server position.
                isNeedRandom = playerJ.Get("isOnline").GetInt() == 0;
            }

            if (!_otherPlayerDic.ContainsKey(gpId))
            {
                _CreateOneOtherPlayer(infoJ, gpId, pos);
            }
            else if (!isNeedRandom)
            {
                _otherPlayerDic[gpId].MovePlayerToTargetPos(pos, null);
            }
            OtherPlayerController ctrl = _otherPlayerDic[gpId];
            ctrl.RefreshModel();
            ctrl.RefreshInfo(infoJ, follower, isFriend, titleType);
            ctrl.randomMove = isNeedRandom;
            _assistOtherPlayer.Remove(gpId);

            yield return 1;
        }
        foreach (string k in _assistOtherPlayer)
        {
            if (_otherPlayerDic.ContainsKey(k))
            {
                Destroy(_otherPlayerDic[k].transform.parent.gameObject);
                _otherPlayerDic.Remove(k);
            }
        }
        isRefreshingOtherPlayer = false;
    }

    public void ClearAllOtherPlayer()
    {
        if (isFakeHide && otherPlayerLimit != 0)
        {
            return;
        }

        if (otherPlayerCoroutine != null)
        {
            StopCoroutine(otherPlayerCoroutine);
        }
        isRefreshingOtherPlayer = false;
        foreach (OtherPlayerController ctrl in _otherPlayerDic.Values)
        {
            Destroy(ctrl.transform.parent.gameObject);
        }
        _otherPlayerDic.Clear();
        _assistOtherPlayer.Clear();
    }

    /// <summary>
    /// The prefab's root is the moving body; the controller sits on its model child.
    /// </summary>
    void _CreateOneOtherPlayer(JsonValue infoJson, string gpId, Vector3 initPos)
    {
        GameObject playerObj = NGUITools.AddChild(otherPlayerParent, preOtherPlayer);
        playerObj.name = gpId;
        playerObj.transform.position = initPos;
        OtherPlayerController ctrl = playerObj.GetComponentInChildren<OtherPlayerController>();
        ctrl.Init(new FriendInfo(infoJson).heroId);
        ctrl.InputPoint = initPos;
        _otherPlayerDic[gpId] = ctrl;
    }

    /// <summary>
    /// The point is the text of a Vector2 holding the world x and z, e.g. "(1.0, 2.0)".
    /// </summary>
    Vector3 _GetWorldPosFromServer(string pointStr)
    {
        pointStr = pointStr.Substring(1, pointStr.Length - 2);
        string[] strArr = pointStr.Split(',');
        return new Vector3(float.Parse(strArr[0]), 0f, float.Parse(strArr[1]));
    }
    #endregion
}
