/*
 * Holds the scene's guide flags on a singleton set in Awake, which also loads the system config. A
 * "guiding_state_change" event is broadcast when the guiding flag really changes. Static helpers
 * sort task types into battle and loop kinds. The nested enums name guide commands, completion
 * results, start conditions, point types, task types and weak-guide step types.
 */
using System;
using UnityEngine;

public class GuideManager : MonoBehaviour
{
	public bool IsGuide()
	{
		return this.isGuide;
	}

	public bool IsGuiding()
	{
		return this.mIsGuiding;
	}

	public void SetIsGuiding(bool isGuiding)
	{
		// While isJumpGuideBattle is set, the call is ignored: neither the flag nor any listener
		// changes.
		if (this.isJumpGuideBattle)
		{
			return;
		}
		// The event goes out only on a real transition, so repeated true calls send one event; it
		// fires before the field is written, so a listener calling IsGuiding() still sees the old
		// value.
		if (this.mIsGuiding != isGuiding)
		{
			EventNotificationCenter.GetInstance().Broadcast<bool>("guiding_state_change", isGuiding);
		}
		this.mIsGuiding = isGuiding;
	}

	/// <summary>
	/// G_Battle_Loop counts as both a battle type and a loop type.
	/// </summary>
	public static bool IsBattleType(GuideManager.TaskType taskType)
	{
		switch (taskType)
		{
		case GuideManager.TaskType.G_Battle:
		case GuideManager.TaskType.G_Battle_Loop:
			return true;
		default:
			return false;
		}
	}

	public static bool IsLoopType(GuideManager.TaskType taskType)
	{
		switch (taskType)
		{
		case GuideManager.TaskType.G_Loop:
		case GuideManager.TaskType.G_Battle_Loop:
		case GuideManager.TaskType.G_StoryLimit:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Null until a GuideManager's Awake runs; a later Awake overwrites it.
	/// </summary>
	public static GuideManager Instance
	{
		get
		{
			return GuideManager.instance_;
		}
	}

	private void Awake()
	{
		GuideManager.instance_ = this;
		SystemConfig.LoadSysCfg();
	}

	public bool isGuide;

	public bool isJumpGuideBattle;

	/// <summary>
	/// Not serialized by Unity, so it starts false on load.
	/// </summary>
	[NonSerialized]
	public bool isWeakGuide;

	private bool mIsGuiding;

	private static GuideManager instance_;

	public enum GuideCmd
	{
		G_Arrow_Point,

		G_3DArrow_Point,

		LeftDialog,

		RightDialog,

		EnterBattle,

		Building,

		UIObjDisplay,

		BattleNextWave,

		BattleShowPlayer,

		BattleReduction,

		EmbattleDrag,

		G_Arrow_PonintNoclick,

		BattleChangeSkillPlayer,

		BattleAddBattleDemo,

		OpenWindow,

		SetSpeed,

		SetAuto,

		customOperate,

		DragonCamra
	}

	public enum GuideComplete
	{
		G_Next_Step,

		G_Exit,

		G_Pause,

		G_Wait_UI,

		G_Complete_Task
	}

	public enum GuideStart
	{
		G_No,

		G_Wait_Init,

		G_Wait_UI,

		G_Wait_Unit,

		G_Battle_Pass,

		G_Scene_Pass,

		G_Not_Re_Login,

		G_Active_Guide
	}

	public enum PointType
	{
		normal,

		building
	}

	public enum TaskType
	{
		G_Strong,

		G_Weak,

		G_Battle,

		G_Loop,

		G_Battle_Loop,

		G_Upgrade,

		G_StoryLimit
	}

	public enum WeakGuideStepType
	{
		normal,

		manual
	}
}
