/*
 * Integer battle outcome codes: none is 0, lose is 1, win is 2.
 */
using UnityEngine;                                                 

public class TBBattleResult {

  public const int none = 0;
  public const int win = 2;
  public const int lose = 1;
  public const int tied = 3;

	public TBBattleResult() {
	}
}
