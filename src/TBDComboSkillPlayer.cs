/*
 * Plays a combo skill. Play reads the combo count, passes it to the animator, subscribes
 * OnComboAttack to the caster model and runs the base item sequence. Each combo callback starts
 * the matching comboAttacks entry. PostPlay waits until the last combo index has arrived and its
 * item has finished, then runs finishPlayer, unsubscribes and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class TBDComboSkillPlayer : TBDSkillPlayer
{
	public const string COMBO_CONDITION = "combo";
	public TBDSkillItemPlayer[] comboAttacks = new TBDSkillItemPlayer[4];
	public TBDSkillItemPlayer finishPlayer;
	private int comboCount_ = 4;
	private int curIndex = 1;
	private TBSkillEvent[] curComboEvents;
	private bool isCompleteCombo;
	public bool isTest;
	public int testCount = 4;
	protected TBDSkillItemPlayer curComboItem;

	protected override IEnumerator PostPlay()
	{
		while (!isCompleteCombo || (curComboItem != null && !curComboItem.IsFinish()))
		{
			yield return 0;
		}

		yield return StartCoroutine(finishPlayer.Execute(this));
		isFinish_ = true;
		cast_.GetModel().RemoveComboDelegate(OnComboAttack);
		Destroy(gameObject);
	}

	public void OnComboAttack(int index)
	{
		curIndex = index;
		// Indices above the combo count, and any that arrive after completion, are ignored: with
		// comboCount_ 4, index 4 sets isCompleteCombo and index 5 does nothing.
		if (isCompleteCombo || comboCount_ < index)
		{
			return;
		}

		isCompleteCombo = comboCount_ <= index;

		if (comboAttacks != null)
		{
			var len = comboAttacks.Length;
			if (len > 0)
			{
				// The index is 1-based, and an index past the array length falls back to the first
				// entry: with a combo count of 6 and 4 entries, index 5 plays comboAttacks[0].
				curComboItem = index <= len ? comboAttacks[index - 1] : comboAttacks[0];

				if (curComboItem != null)
				{
					StartCoroutine(curComboItem.Execute(this));
				}
			}
		}
	}

	public override IEnumerator Play()
	{
		cast_.GetModel().AddComboDelegate(OnComboAttack);
		if (isTest)
		{
			comboCount_ = testCount;
		}
		else
		{
			comboCount_ = skillEvent_.GetComboCount();
		}
		curComboEvents = new TBSkillEvent[comboCount_];
		cast_.GetAnimAgent().GetAnimator().SetInteger(COMBO_CONDITION, comboCount_);

		if (comboCount_ == 1)
		{
			curComboEvents[0] = skillEvent_.GetExtra("0");
			curComboEvents[0] = (curComboEvents[0] == null ? skillEvent_ : curComboEvents[0]);
		}
		else
		{
			for (int i = 0; i < comboCount_; i++)
			{
				curComboEvents[i] = skillEvent_.GetExtra("" + i);
			}
		}
		yield return StartCoroutine(base.Play());
	}
}
