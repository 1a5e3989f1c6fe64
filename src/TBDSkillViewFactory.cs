/*
 * A lazily created singleton that turns skill, suit skill, extra, buff play and buff loop ids into
 * prefab names, instantiates the prefab under a parent, and returns its TBDSkillPlayer. Skill
 * lookups try the EditorSkillOnPlaying instance first, when one exists. They then try a per-player
 * or per-suit GoContainer loaded through AssetBundleLoad, then a direct prefab load, and finally a
 * default prefab. The PreLoad coroutines load these containers and raise their priority, so the
 * later synchronous LoadObject calls can find them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBDSkillViewFactory
{
	private static TBDSkillViewFactory instance_;

	private const string SKILL_PREFIX = "TBDSkill";

	private const string BUFF_PLAY_PREFIX = "TBDBuffPlay";

	private const string BUFF_LOOP_PREFIX = "TBDBuffLoop";

	private const string SUIT_SKILL_PREFIX = "TBDSuitSkill";

	private const string EXTRA_KEY_PREFIX = "TBDSkillExtra";

	private const string SUIT_SKILL_DEFAULT = "TBDSuitSkillDefault";

	private const string BUFF_PLAY_DEFAULT = "TBDBuffPlayDefault";

	private const string LONG_SINGLE_SKILL = "TBDSkillLong";

	private const string SINGLE_SKILL = "TBDSkillSingle";

	private const string ARTIFACT_START = "TBDSkillArtifactStart";

	private const string EXTRA_KEY_DEFAULT = "TBDSkillExtraDefault";

	private const string BUFF_LOOP_CONTAINER = "TBDBuffLoopContainer";

	private const string CAMERA_POSTFIX = "_camera";

	private GoContainer mBuffLoopObjContainer;

	private bool isInitFinish;

	public TBDSkillViewFactory()
	{
	}
	
	public static TBDSkillViewFactory GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new TBDSkillViewFactory();
		}
		return instance_;
	}

	public GameObject CreateBox()
	{
		return AssetBundleLoad.Instance.CreateGameObject("box");
	}
	
	public IEnumerator PreLoadBuffLoopContainer()
	{
		// Callers poll IsInitFinish, which stays false until the container load below has
		// returned.
		isInitFinish = false;
		GameObject buffloopGo = AssetBundleLoad.Instance.LoadObject<GameObject>(BUFF_LOOP_CONTAINER, ".prefab");
		AssetBundleLoad.Instance.SetObjPriority(BJABPriority.scene, BUFF_LOOP_CONTAINER);
		isInitFinish = true;
		yield return 1;
	}

	public bool IsInitFinish()
	{
		return isInitFinish;
	}

	/// <summary>
	/// The first digits of a skill id name the casting player. For 8800001–69999999 or above
	/// 880000000 it takes 6 digits (8801234 → 880123). Below 10000 it takes 1 digit (1234 → 1).
	/// Otherwise it takes 5 digits (700011 → 70001). A negative id makes int.Parse throw.
	/// </summary>
	private int GetCastPlayerId(int skillId)
	{
		if ((skillId > 8800000 && skillId < 70000000) || skillId > 880000000)
		{
			string idStr = skillId.ToString();
			string playerStr = idStr.Substring(0, 6);
			return int.Parse(playerStr);
		}
		if (skillId < 10000)
		{
			return int.Parse(skillId.ToString().Substring(0, 1));
		}
		string skillStr = skillId.ToString();
		string castStr = skillStr.Substring(0, 5);
		return int.Parse(castStr);
	}

	private string GetSkillPlayerStr(int skillId)
	{
		int castPlayerId = GetCastPlayerId(skillId);
		// For example, skillId 700011 gives "TBDSkillSet70001".
		string playerStr = "TBDSkillSet" + castPlayerId;
		return playerStr;
	}

	private string GetSuitSkillStr(int skillId)
	{
		string suitStr = "TBDSuitSet" + skillId;
		return suitStr;
	}
	
	/// <summary>
	/// Each yield waits until the async load, run as a coroutine on BJABManager, has finished. The
	/// player's skill set container is loaded before the skill object. Suit skills load
	/// "TBDSuitSet" plus the id's last digit instead of "TBDSkill" plus the id.
	/// </summary>
	public IEnumerator PreLoadSkillObject(int skillId, bool isSuitSkill = false)
	{
		string skillPlayerStr = GetSkillPlayerStr(skillId);
		yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(skillPlayerStr));
		AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, skillPlayerStr);
		string skillObjStr = GetSkillPath(skillId);
		if (isSuitSkill)
		{
			skillObjStr = GetSuitSkillStr(skillId % 10);
		}
		BJDebug.Log("preload: skill object" + skillObjStr + "at " + Time.realtimeSinceStartup);
		yield return BJABManager.GetInstance().StartCoroutine(AssetBundleLoad.Instance.LoadGameObjectAsync(skillObjStr));
		AssetBundleLoad.Instance.SetObjPriority(BJABPriority.player, skillObjStr);
	}
	
	public TBDSkillPlayer CreateExtraSkillPlayer(int skillId, GameObject parent)
	{
		GameObject prefab = InitSkillObj(EXTRA_KEY_PREFIX + skillId);
		if (prefab == null)
		{
			prefab = InitSkillObj(EXTRA_KEY_DEFAULT);
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		return go.GetComponent<TBDSkillPlayer>();
	}
	
	/// <summary>
	/// The name looked up is "TBDSkill" plus skillId, with "_camera" added for camera skills. A hit
	/// in the editor objects clears containerGo, so the bundle container is not consulted.
	/// </summary>
	public TBDSkillPlayer CreateSkillPlayer(int skillId, GameObject parent, bool isCameraSkill)
	{
		string skillPlayerStr = GetSkillPlayerStr(skillId);
		GameObject containerGo = AssetBundleLoad.Instance.LoadObject<GameObject>(skillPlayerStr, ".prefab");
		GameObject prefab = null;
		if (EditorSkillOnPlaying.instance != null)
		{
			prefab = EditorSkillOnPlaying.instance.GetSkillObj(GetSkillPath(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
			if (prefab != null)
			{
				containerGo = null;
			}
		}
		if (containerGo != null)
		{
			GoContainer container = containerGo.GetComponent<GoContainer>();
			prefab = container.GetPrefab(GetSkillPath(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
		}
		if (prefab == null)
		{
			prefab = InitSkillObj(GetSkillPath(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
		}
		// Ids 8800001–8899998 not ending in 9 use the artifact start prefab, even for camera
		// requests (8800125). Any other miss retries a camera request as a non-camera one, and a
		// non-camera miss uses the single-skill prefab.
		if (prefab == null)
		{
			if (skillId > 8800000 && skillId < 8899999)
			{
				if (skillId % 10 != 9)
				{
					prefab = InitSkillObj(ARTIFACT_START);
				}
				else
				{
					if (isCameraSkill)
					{
						return CreateSkillPlayer(skillId, parent, false);
					}
					prefab = InitSkillObj(SINGLE_SKILL);
				}
			}
			else
			{
				if (isCameraSkill)
				{
					return CreateSkillPlayer(skillId, parent, false);
				}
				prefab = InitSkillObj(SINGLE_SKILL);
			}
		}
		TBDSkillRef skillRef = prefab.GetComponent<TBDSkillRef>();
		if (skillRef != null)
		{
			prefab = skillRef.realSkillObj;
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		return go.GetComponent<TBDSkillPlayer>();
	}

	/// <summary>
	/// For example, 1234567 maps to 7 + 1500 = 1507, which is looked up as "TBDSuitSkill1507".
	/// </summary>
	private int GetMapSuitSkillId(int skillId)
	{
		return skillId % 10 + 1500;
	}

	private string GetSuitSkillId(int skillId)
	{
		return SUIT_SKILL_PREFIX + skillId;
	}
	
	public TBDSkillPlayer CreateSuitSkillPlayer(int skillId, GameObject parent, bool isCameraSkill)
	{
		// The container is chosen by the last digit only, while prefab names inside it use the
		// full id and then the mapped id.
		string suitSkillStr = GetSuitSkillStr(skillId % 10);
		GameObject containerGo = AssetBundleLoad.Instance.LoadObject<GameObject>(suitSkillStr, ".prefab");
		GameObject prefab = null;
		if (EditorSkillOnPlaying.instance != null)
		{
			prefab = EditorSkillOnPlaying.instance.GetSkillObj(GetSuitSkillId(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
			if (prefab != null)
			{
				containerGo = null;
			}
		}
		BJDebug.Log("suit skill id " + GetSuitSkillId(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
		if (containerGo != null)
		{
			GoContainer container = containerGo.GetComponent<GoContainer>();
			prefab = container.GetPrefab(GetSuitSkillId(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
			if (prefab == null)
			{
				prefab = container.GetPrefab(GetSuitSkillId(GetMapSuitSkillId(skillId)) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
			}
		}
		BJDebug.Log("id is " + GetSuitSkillId(skillId) + (isCameraSkill ? CAMERA_POSTFIX : string.Empty));
		// A missing camera variant retries as non-camera; a non-camera miss falls back to the
		// default suit skill prefab.
		if (prefab == null)
		{
			if (isCameraSkill)
			{
				return CreateSuitSkillPlayer(skillId, parent, false);
			}
			prefab = InitSkillObj(SUIT_SKILL_DEFAULT);
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		return go.GetComponent<TBDSkillPlayer>();
	}
	
	public TBDSkillPlayer CreateBuffPlayPlayer(string skillId, GameObject parent)
	{
		// The id is a string here and is appended as is; an unknown id falls back to the default
		// buff play prefab.
		GameObject prefab = InitSkillObj(BUFF_PLAY_PREFIX + skillId);
		if (prefab == null)
		{
			prefab = InitSkillObj(BUFF_PLAY_DEFAULT);
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		return go.GetComponent<TBDSkillPlayer>();
	}
	
	public GameObject CreateBuffLoopGo(int eventId, GameObject parent)
	{
		string buffLoopName = BUFF_LOOP_PREFIX + eventId;
		// With asset bundles, only the preloaded buff loop container is searched. Unlike the other
		// create methods, no default is used, so a miss returns null.
		if (PlatformMetaData.Instance.isUseAssetBundle)
		{
			GameObject prefab = null;
			GameObject containerGo = AssetBundleLoad.Instance.LoadObject<GameObject>(BUFF_LOOP_CONTAINER, ".prefab");
			GoContainer container = containerGo.GetComponent<GoContainer>();
			if (container == null)
			{
				BJDebug.LogError("buff loop obj container could not be found ");
				return null;
			}
			prefab = container.GetPrefab(buffLoopName);
			if (prefab != null)
			{
				GameObject go = NGUITools.AddChild(parent, prefab);
				return go;
			}
			return null;
		}
		GameObject skillObj = InitSkillObj(buffLoopName);
		if (skillObj != null)
		{
			GameObject loopGo = NGUITools.AddChild(parent, skillObj);
			return loopGo;
		}
		return null;
	}

	public int GetSkillId(int agentId, int skillNum)
	{
		// This is the inverse of the 5-digit case of GetCastPlayerId: agentId 70001 and skillNum 1
		// give 700011, which maps back to 70001.
		return agentId * 10 + skillNum;
	}

	private string GetSkillPath(int skillId)
	{
		return SKILL_PREFIX + skillId;
	}

	protected GameObject InitSkillObj(string skillName)
	{
		GameObject skillObj = AssetBundleLoad.Instance.LoadObject<GameObject>(skillName, ".prefab");
		return skillObj;
	}
}
