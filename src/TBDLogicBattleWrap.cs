/*
 * Tracks which attacking and defending teams fight next in a chain of battles and builds each next
 * TBLogicBattle. A battle result is read as bits: 1 moves the attack index on and 2 moves the
 * defend index on. So 2 is an attacker win, 1 a defender win, and 0 or 3 rebuild both teams from
 * data. HasNextBattle checks that both next teams exist and, in GVG battles, applies a two-win
 * streak rule; CreateNextBattle then commits the indexes and builds the battle.
 */
using System;
using UnityEngine;
using Base;

public class TBDLogicBattleWrap
{
	private int defendIndex_ = 0;
	private int attackIndex_ = 0;
	private TBLogicBattle curBattle_;
	/// <summary>
	/// Per-team win counts for GVG, indexed by team index and handed to the battle context once
	/// either side runs out.
	/// </summary>
	private int[] attacksSkill = new int[5];
	private int[] defendsSkill = new int[5];
	/// <summary>
	/// Consecutive attacker wins (winCount) and defender wins (loseCount) in GVG; each resets the
	/// other.
	/// </summary>
	private int winCount;
	private int loseCount;
	public bool IsKillTeam = false;
	/// <summary>
	/// Nonzero once a GVG outcome is settled early; it uses the result codes 1 and 2 and overrides
	/// GetLastBattleResult.
	/// </summary>
	public int fixGvgResult;

	private int winBattleCount = 0;
	private JsonValue allKillAgents = JsonValue.Array ();

	public TBDLogicBattleWrap ()
	{
	}


	public bool HasNextBattle (int battleResult)
	{
		// Example: indexes 0 and 0 with result 2 look up attack team 0 and defend team 1. Only
		// local copies change here; the index fields are written by CreateNextBattle.
		int nextAttackTeam = attackIndex_ + (((battleResult & 1) > 0) ? 1 : 0);
		int nextDefendTeam = defendIndex_ + (((battleResult & 2) > 0) ? 1 : 0);
		JsonValue attackTeamData = TBBattleContext.GetInstance ().GetAttackTeamData (nextAttackTeam);
		JsonValue defendTeamData = TBBattleContext.GetInstance ().GetDefendTeamData (nextDefendTeam);
		if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle){
			if (battleResult == 1) {
				defendsSkill[nextDefendTeam] += 1;
				winCount = 0;
				loseCount += 1;
				if (attackTeamData != null) {
					// After two defender wins in a row the winning defender is retired too, so the
					// following defending team is looked up; with none left the result is fixed as
					// 2.
					if (loseCount >= 2) {
						nextDefendTeam = nextDefendTeam + 1;
						defendTeamData = TBBattleContext.GetInstance ().GetDefendTeamData (nextDefendTeam);
						IsKillTeam = true;
						loseCount = 0;
						if (defendTeamData != null) {
							EventNotificationCenter.GetInstance().Broadcast<int, int, bool>("battle_gvg_ui_is_die_show", 1, nextAttackTeam, false);
							EventNotificationCenter.GetInstance().Broadcast<int, int, bool>("battle_gvg_ui_is_die_show", 0, nextDefendTeam, true);
						} else {
							WeakTipController.Create(LanguageManager.GetInstance().GetText("is_triple_kill_out_battle_tip"), true);
							fixGvgResult = 2;
						}
					} else {
						EventNotificationCenter.GetInstance().Broadcast<int, int, bool>("battle_gvg_ui_is_die_show", 1, nextAttackTeam, false);
					}
				} else {
					// No attacking team is left, so the result is fixed as 1.
					fixGvgResult = 1;
				}
			} else if (battleResult == 2) {
				attacksSkill [nextAttackTeam] += 1;
				winCount += 1;
				loseCount = 0;
				if (defendTeamData != null) {
					// Mirror rule for attackers: after two straight wins the winning attacker is
					// retired, and with no attacker left the result is fixed as 1.
					if (winCount >= 2) {
						nextAttackTeam = nextAttackTeam + 1;
						attackTeamData = TBBattleContext.GetInstance ().GetAttackTeamData (nextAttackTeam);
						IsKillTeam = true;
						winCount = 0;
						if (attackTeamData != null) {
							EventNotificationCenter.GetInstance ().Broadcast <int, int, bool> ("battle_gvg_ui_is_die_show", 1, nextAttackTeam, true);
							EventNotificationCenter.GetInstance ().Broadcast <int, int, bool> ("battle_gvg_ui_is_die_show", 0, nextDefendTeam, false);
						} else {
							WeakTipController.Create (LanguageManager.GetInstance ().GetText ("is_triple_kill_out_battle_tip"), true);
							fixGvgResult = 1;
						}
					} else {
						EventNotificationCenter.GetInstance ().Broadcast <int, int, bool> ("battle_gvg_ui_is_die_show", 0, nextDefendTeam, false);
					}
				} else {
					fixGvgResult = 2;
				}
			}
			if((attackTeamData == null || defendTeamData == null)){
				TBBattleContext.GetInstance().SetAttacksSkill(attacksSkill);
				TBBattleContext.GetInstance().SetDefendsSkill(defendsSkill);
			}
		}
		return attackTeamData != null && defendTeamData != null;
	}

	/// <summary>
	/// curBattle_ starts null and InitNextBattle builds from it, so the first battle must come from
	/// result 0 or 3; with result 0 it is team 0 against team 0.
	/// </summary>
	public TBLogicBattle CreateNextBattle (int battleResult)
	{
		switch(battleResult){
		case 0 : case 3 : InitNextBattleByTied (battleResult); break;
		default: InitNextBattle (battleResult); break;
		}
		return curBattle_;
	}

	public void ChangeWinBattleCount (int battleResult)
	{
		if (battleResult == 2) {
			winBattleCount++;
		}
	}


	public void AddKillAgents(JsonValue items){
		allKillAgents.Add (items);
	}


	/// <summary>
	/// The winner's team and artifact carry over, and the loser's side index moves on. If no team
	/// data exists at that index, the index has still advanced but curBattle_ stays the finished
	/// battle.
	/// </summary>
	protected void InitNextBattle (int battleResult)
	{
		TBLogicTeam attackTeam = null;
		TBLogicArtifactAgent artifact = null;
		bool attackWin = battleResult == 2;
		int nextIndex = 0;
		if (attackWin) {
			nextIndex = defendIndex_ += 1;
			TBBattleContext.GetInstance().UpdateBattleMaxTimeByIndex(defendIndex_);
			attackTeam = curBattle_.GetAttackTeam ();
			artifact = curBattle_.GetArtifact (attackWin);

		} else {
			nextIndex = attackIndex_ += 1;
			attackTeam = curBattle_.GetDefendTeam ();
			artifact = curBattle_.GetArtifact (attackWin);
		}
		JsonValue teamData = TBBattleContext.GetInstance ().GetTeamData (nextIndex, !attackWin);

		if (teamData != null) {
			TBLogicBattle nextBattle = new TBLogicBattle ();
			nextBattle.SetBattleParam(TBBattleContext.GetInstance().GetBattleParam());
			nextBattle.DoInitLogicBattle (teamData, attackTeam, artifact, !attackWin);
			curBattle_ = nextBattle;
		}

	}

	/// <summary>
	/// Both teams come fresh from data. The indexes are committed only after the battle is built,
	/// and the defend index sets the time limit.
	/// </summary>
	private void InitNextBattleByTied(int battleResult){
		int nextAttackTeam = attackIndex_ + (((battleResult & 1) > 0) ? 1 : 0);
		int nextDefendTeam = defendIndex_ + (((battleResult & 2) > 0) ? 1 : 0);
        JsonValue attackTeamData = TBBattleContext.GetInstance().GetAttackTeamData(nextAttackTeam);
		
        JsonValue defendTeamData = TBBattleContext.GetInstance().GetDefendTeamData(nextDefendTeam);

	    curBattle_ = new TBLogicBattle ();
		curBattle_.SetBattleParam(TBBattleContext.GetInstance().GetBattleParam());
		curBattle_.DoInitLogicBattle(attackTeamData,defendTeamData);

		attackIndex_ = nextAttackTeam;
		defendIndex_ = nextDefendTeam;
		TBBattleContext.GetInstance().UpdateBattleMaxTimeByIndex(defendIndex_);
	}

	public TBLogicBattle GetCurrentBattle(){
		return curBattle_;
	}

	public int GetAttackTeamIndex(){
		return attackIndex_;
	}

	public JsonValue GetAllKillAgents(){
		return allKillAgents;
	}

	public int GetDefendTeamIndex(){
		return defendIndex_;
	}

	public int GetBattleWinedCount(){
		return winBattleCount;
	}

	/// <summary>
	/// Without a GVG override, the run counts as an attacker win (2) once winBattleCount reaches
	/// GetShouldWinCount; with 3 needed and 2 won it returns 1.
	/// </summary>
	public int GetLastBattleResult(){
		if(TBBattleContext.GetInstance().GetBattleType() == TBBattleType.gvgBattle
		   && fixGvgResult != 0)
		{
			return fixGvgResult;
		}
		int shouldWinCount = TBBattleContext.GetInstance ().GetShouldWinCount ();
		if (winBattleCount >= shouldWinCount) {
			return 2;
		} else {
			return 1;
		}
	}
}
