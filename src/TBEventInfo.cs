/*
 * Bundles an event's hp amount, target, percent and two flags. All of them are set once in the
 * constructor and have private setters, and delayHp defaults to true when the last argument is
 * omitted.
 */
using UnityEngine;

public class TBEventInfo {

  public TBEventInfo(int hpValue, int targetValue, float percentVal, bool isFinalValue, bool noTipWhenZeroValue, bool delay = true) {
    hp = hpValue;
    target = targetValue;
    percent = percentVal;
    isFinal = isFinalValue;
    noTipWhenZero = noTipWhenZeroValue;
    delayHp = delay;
  }
  
  public bool delayHp {
    get;
    private set;
  }
  
  public int hp {
    get; 
    private set;
  }

  public int target {
    get;
    private set;
  }

  public bool isFinal {
    get;
    private set;
  }
  
  public bool noTipWhenZero {
    get;
    private set;
  }

  public float percent {
    get;
    private set;
  }
}
