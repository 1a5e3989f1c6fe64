/*
 * Holds the battle scene's anchors and agent templates and turns each agent's grid slot into a
 * placed scene object. Awake registers the single instance and hides both templates. Every side
 * choice XORs the agent's attack flag with TBBattleContext's revert flag, so a reverted battle
 * swaps the sides on screen. CreateAgent clones the side's template under an artifact point or a
 * row anchor and positions it with GetViewAgentPos. The other methods give effects and UI the
 * matching anchors.
 */
using UnityEngine;
public class TBViewBattleData: MonoBehaviour
{
	public bool isSameHeightBar = false;//Mount与控制条的高度值一致
	/// <summary>
	/// Overwritten by each Awake, so the last scene object to wake becomes the instance.
	/// </summary>
	private static TBViewBattleData instance_ = null;
	public const string uiObjectStr = "ui_object";//mount表的key值
	public const string modelObjectStr = "model_object";//mount表的key值
	public bool isIsUILayer = true;////mount是加载在ui层还是加载在模型层
	
	public GameObject preAgent;
	public GameObject preDefendAgent;
	public GameObject attackAnchor;
	public GameObject defendAnchor;

	public GameObject attackArtifactPoint;
	public GameObject defendArtifactPoint;

	public GameObject attackFrontAnchor;
	public GameObject attackBehandAnchor;
	public GameObject defendFrontAnchor;
	public GameObject defendBehandAnchor;
	
	public Vector2 offset = new Vector2(1.5f, 2f);
	public Vector2 baseUnitSize;
	public float agentZ = 0;
	public float closeDisToAttack = 1.5f;
	public GameObject battleField;
	public GameObject[] unloadingObj = new GameObject[0];
	public TBDPlayerModel playerModel;
	
	void Awake()
	{
		instance_ = this;
		preAgent.SetActive(false);
		preDefendAgent.SetActive(false);
	}
	
	public static TBViewBattleData GetInstance()
	{
		return instance_;
	}
	
	public static void DestroyInstance()
	{
		instance_ = null;
	}
	public void StopBattle()//停止battle的播放与数据
	{
		foreach(GameObject go in unloadingObj)
		{
			Destroy(go);
		}
	}
	
	public GameObject CreateAgent(AgentProxy agentProxy)
	{
		// For example, an attacker in a reverted battle gives true ^ true = false, so it is placed
		// with the defend side's template and anchors.
		bool isAttack = agentProxy.IsAttack() ^ TBBattleContext.GetInstance().IsRevert();
		GameObject father = null;
		GameObject preObj = isAttack ? preAgent : preDefendAgent;
		GameObject frontAnchor =null;
		GameObject behandAnchor =null;
		Quaternion rotate = preObj.transform.rotation;//记录上次的rotation
		int position = agentProxy.GetAgentPosIndex();
		if (isAttack)
		{
			if(agentProxy.IsArtifact)
			{
				father = attackArtifactPoint;
			}
			else
			{
				father = attackAnchor;
			}
			
			frontAnchor = attackFrontAnchor;
			behandAnchor = attackBehandAnchor;
		}
		else
		{
			if(agentProxy.IsArtifact)
			{
				father = defendArtifactPoint;
			}
			else
			{
				father = defendAnchor;
			}
			frontAnchor = defendFrontAnchor;
			behandAnchor = defendBehandAnchor;
		}
		GameObject parent = null;
		if(agentProxy.IsArtifact)
		{
			parent = father;
			// Clearing the artifact point first keeps at most one artifact under each side's
			// point.
			NGUIUtility.ClearChildren(parent);
		}
		else
		{
			parent = GetRowAnchor(father, frontAnchor, behandAnchor, position);//获取子节点 
		}
			
		GameObject agentObj = NGUITools.AddChild(parent, preObj);
		agentObj.transform.localPosition = GetViewAgentPos(agentProxy);
		// The template was deactivated in Awake, so each clone must be switched on.
		agentObj.SetActive(true);
		return agentObj;
	}

	/// <summary>
	/// Each call creates a new scene object and returns it to the caller. The back row sits 3 units
	/// along Z from the anchor, at +3 for the attack side and -3 for the defend side.
	/// </summary>
	public GameObject GetTeamAnchorPosition(bool isAttack,bool isFront)
	{ 
		bool isSelfAttack = isAttack ^ TBBattleContext.GetInstance().IsRevert();
		GameObject father = isSelfAttack ? attackAnchor : defendAnchor;		
		GameObject anchorObj = new GameObject();
		if(isSelfAttack)
		{
			Vector3 pos = isFront? new Vector3(0,0,0) : new Vector3(0,0,3);
			anchorObj.transform.position = father.transform.position + pos;
			return anchorObj;

		}
		else
		{
			Vector3 pos = isFront? new Vector3(0,0,0) : new Vector3(0,0,-3);
			anchorObj.transform.position = father.transform.position + pos;
			return anchorObj;
		}
	}

	public GameObject GetTeamAnchor(bool isAttack)
	{
		bool isSelfAttack = isAttack ^ TBBattleContext.GetInstance().IsRevert();
		GameObject father = isSelfAttack ? attackAnchor : defendAnchor;
		return father;
	}
	
	public GameObject GetTeamAnchorForEffect(bool isAttack)
	{
		GameObject father = GetTeamAnchor(isAttack);
		bool isSelfAttack = isAttack ^ TBBattleContext.GetInstance().IsRevert();
		
		if(isSelfAttack)
		{				
			// The effect anchor is created on the first call and found by name on later calls. The
			// defend side uses its team anchor directly.
			Transform tmpAnchor = father.transform.Find("mount_effect_team");
			if (tmpAnchor == null) 
			{

				GameObject tmpObj = new GameObject("mount_effect_team");//修复第一个单位释放技能时候，其他单位血条隐藏问题 
				NGUIUtility.SetParentToIdentity(tmpObj, father);
				tmpObj.transform.localEulerAngles = new Vector3 (0, 180, 0);
				if (attackFrontAnchor != null) 
				{
					tmpObj.transform.localPosition = new Vector3 (attackFrontAnchor.transform.localPosition.x, attackFrontAnchor.transform.localPosition.y, attackFrontAnchor.transform.localPosition.z);
				}
				return tmpObj;
			}
			else
			{
				return tmpAnchor.gameObject;
			}
		}
		else
		{
			return father;
		}
	}
	
	public Vector3 GetViewAgentPos(AgentProxy agentProxy)
	{
		float x = 0;
		float z = 0;
		float xUnit = offset.x;
		float zUnit = offset.y;
		Vector2i pos = agentProxy.GetAgentPos();
		// Slot x steps by baseUnitSize.x, and each row y also shifts by offset.x. With pos (1,2),
		// baseUnitSize (2,3) and offset (1.5,2), x = 2 + 3 = 5 and z = -6 - 2 = -8, which flips to
		// 8 on the attack side.
		x = pos.x*baseUnitSize.x + pos.y*xUnit;
		bool isAttack =agentProxy.IsAttack() ^ TBBattleContext.GetInstance().IsRevert();
		z = -pos.y*baseUnitSize.y - zUnit*pos.x;
		if(isAttack)
		{
			z = -z;
		}
		// agentZ is used as the height (Y) component.
		return new  Vector3(x, agentZ, z);
	}
	
	public BattleUIObject CreateMountObj(TBDViewAgent viewAgent)//创建操作面板
	{		
		string path = isIsUILayer ? uiObjectStr : modelObjectStr;
		GameObject mountObj = AssetBundleLoad.Instance.LoadObject<GameObject>(path,".prefab");
		BattleUIObject mountObject = BattleUIObject.Create(mountObj, viewAgent, isIsUILayer);
		return mountObject;
	}

	/// <summary>
	/// Slots 0 to 2 go to the front row and 3 and up to the back row. Either falls back to the main
	/// anchor when that row's anchor is null.
	/// </summary>
	public GameObject GetRowAnchor(GameObject anchorObj, GameObject frontAnchoObj, GameObject behandAnchorObj, int position)//根据一个父节点，一个前排的父节点，一个后排的父节点，和位置得到相应的父节点
	{
		if(behandAnchorObj!=null && position >=3)
			return behandAnchorObj;
		if (frontAnchoObj!=null && position < 3)
			return frontAnchoObj;
		return anchorObj;
	}
}
