/*
 * Draws a name tag above a character: a name line, a bracketed description line and an optional
 * honor icon, held at a fixed world rotation. Create parents an instance under the model's Mount
 * transform or under a given parent. One Init styles the tag for players (white and cyan, no
 * background) and the other for NPCs (gradient name, background shown). RefreshHonorIcon swaps the
 * icon's child object, and AddListener and OnDestroy keep the icon in step with honor-change
 * events.
 */
using UnityEngine;

public class InterludeHeadTipController : MonoBehaviour
{
    public Quaternion mRotation;
    public UISprite mHonorIcon;
    public UILabel mNameLabel;
    public UILabel mDescLabel;
    public GameObject upBg;

    int mHonorId = 0;

    Color32 npcUpUpColor = new Color32(255, 246, 0, 255);
    Color32 npcUpDownColor = new Color32(255, 168, 0, 255);
    Color32 npcDownColor = new Color32(255, 255, 255, 255);
    Color32 playerUpColor = new Color32(255, 255, 255, 255);
    Color32 playerDownColor = new Color32(48, 238, 246, 255);

    /// <summary>
    /// This call resolves to the overload with optional parameters. So the player-style Init runs
    /// first with null texts and honor 0, and Init(data) then overwrites the text and applies NPC
    /// styling.
    /// </summary>
    public static void Create(GameObject preItem, GameObject model, InterludeNpcData data)
    {
        var headTip = InterludeHeadTipController.Create(preItem, model);
        headTip.Init(data);
    }

	/// <summary>
	/// tipParent must not be null. When no parent is given, the model needs a descendant named Mount.
	/// That transform is recentred on X and Z, keeping its height, so the tag sits above the model.
	/// </summary>
	public static InterludeHeadTipController Create(GameObject preItem, GameObject model,int honorid = 0,string nameTxt = null,string funcTxt = null,Transform parent = null)
    {
        var go = GameObject.Instantiate(preItem);
        var tipParent = parent;
        if (parent == null)
        {
            tipParent = _Find(model.transform, "Mount");
        }
        tipParent.localPosition = new Vector3(0,tipParent.localPosition.y,0);        
        go.transform.parent = tipParent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(0.0066f, 0.0066f, 0.0066f);
        go.transform.rotation = Quaternion.Euler(Vector3.zero);
        var headTip = go.GetComponent<InterludeHeadTipController>();

        // Stored so that Update resets the rotation every frame, keeping the tag at identity
        // however the model turns.
        headTip.mRotation = go.transform.rotation;
        go.SetActive(true);
        headTip.mHonorIcon.spriteName = 0.ToString();
		headTip.Init(nameTxt,funcTxt,honorid);

        return headTip;
    }

    /// <summary>
    /// Performs the same depth-first lookup: the node itself first, then its children recursively.
    /// It returns the first match, or null.
    /// </summary>
    static Transform _Find(Transform trans, string target)
    {
        if (trans.name == target)
        {
            return trans;
        }
        foreach (Transform child in trans)
        {
            Transform find = _Find(child, target);
            if (find != null)
            {
                return find;
            } 
        }
        return null;
    }

    /// <summary>
    /// A null or empty text leaves that label's current text unchanged, but the colours are always
    /// reset to the player scheme. For example, funcTxt "Guild" is shown as 【Guild】.
    /// </summary>
    public void Init(string nameTxt,string funcTxt, int honorId = 0)
    {
        if (!string.IsNullOrEmpty(nameTxt))
        {
			mNameLabel.text = nameTxt;
        }
        if (!string.IsNullOrEmpty(funcTxt))
        {
			mDescLabel.text = "【" + funcTxt + "】";
        }
        RefreshHonorIcon(honorId);
        upBg.SetActive(false);
        mNameLabel.applyGradient = false;
        mNameLabel.color = playerUpColor;
        mDescLabel.color = playerDownColor;
    }

    public void Init(InterludeNpcData data)
    {
        mNameLabel.text = data.npcName;
        mDescLabel.text = data.funcName;
        upBg.SetActive(true);
        mNameLabel.applyGradient = true;
        mNameLabel.gradientTop = npcUpUpColor;
        mNameLabel.gradientBottom = npcUpDownColor;
        mDescLabel.color = npcDownColor;
    }

    public void AddListener()
    {
        // Create does not call this, so only tags that call it follow honor changes. OnDestroy
        // removes the listener in either case.
        EventNotificationCenter.GetInstance().AddListener<int>("hero_honor_id_change", RefreshHonorIcon);
    }

    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<int>("hero_honor_id_change", RefreshHonorIcon);
    }

    /// <summary>
    /// Returns early when the id equals the cached one, so because mHonorId starts at 0, a first
    /// call with 0 does nothing. Id 0 clears the icon's children and returns before the scale line
    /// runs. An id with no config leaves the old icon in place but still sets the scale.
    /// </summary>
    public void RefreshHonorIcon(int honorId)
    {
        if (honorId == mHonorId)
            return;
        mHonorId = honorId;
        if(honorId == 0)
        {
            BJUtility.PurgeChildren(mHonorIcon.gameObject, false, false);
            return;
        }
        HeroHonorConfig config = HeroManager.GetInstance().GetHonorConfigById(honorId);
        if(config != null)
        {
            BJUtility.PurgeChildren(mHonorIcon.gameObject, false, false);
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(config.GetNameKey());
            if (go)
            {
                NGUIUtility.SetParent(go, mHonorIcon.gameObject);
            }
            else
            {
                BJDebug.LogCG(string.Empty + config.GetNameKey());
            }
        }
        mHonorIcon.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);
    }

    void Update()
    {
        transform.rotation = mRotation;
    }
}
