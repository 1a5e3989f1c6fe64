/*
 * Keeps two separately seeded BJRandom streams, one for battle rolls and one for AI rolls, so
 * drawing from one does not advance the other. CreateInstance replaces the shared instance on each
 * call. GetInstance returns null before that call or after ReleaseRandGenerator.
 */
using UnityEngine;
using BJ;

public class TBBattleRandGenerator {
  private static TBBattleRandGenerator instance_ = null;
  private BJRandom mRandom;
  private BJRandom mAIRandom;
  
  private TBBattleRandGenerator(ulong inSeed, ulong inAISeed) {
    InitRand(inSeed, inAISeed);
  }

  public static TBBattleRandGenerator CreateInstance(ulong inSeed, ulong inAISeed) {
    instance_ = new TBBattleRandGenerator(inSeed, inAISeed);
    return instance_;
  }

  public static TBBattleRandGenerator GetInstance() {
    return instance_;
  }

  public static void ReleaseRandGenerator() {
    instance_ = null;
  }
  
  public double GetRandValue(){
    double nextValue = mRandom.NextDouble();
    return nextValue;
  }

  public int GetRandNum() {
    return mRandom == null ? 0 : mRandom.GetRandNum();
  }

  public double GetAIRandValue() {
    double nextValue = mAIRandom.NextDouble();
    return nextValue;
  }

  private void InitRand(ulong inSeed, ulong inAISeed){
    mRandom = new BJRandom(inSeed);
    mAIRandom = new BJRandom(inAISeed);
  }
}
