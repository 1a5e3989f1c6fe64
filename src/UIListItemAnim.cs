/*
 * Slides the children of this object's UIGrid or UITable into their laid-out positions. Start
 * finds the layout and the parent UIPanel, turns the chosen direction into a panel-sized offset,
 * then runs a coroutine. That coroutine shifts each child by the offset and tweens it back, each
 * child starting slightly later than the one before.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIListItemAnim : MonoBehaviour {

	public direction dir;
	public UITweener.Style playStyle;
	private UIPanel mPanel;
	private UIScrollView mScorllView;
	private UIGrid mGrid;
	private UITable mTable;
	private EventDelegate.Callback mFinishDel;
	private Vector3 mDirPos;

  public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1.337492f, 1.337492f), new Keyframe(0.6313297f, 0.8443982f, 1.032428f, 1.032428f), new Keyframe(0.9035912f, 1.042431f, 0.1436221f, 0.1436221f), new Keyframe(1f, 1f, -0.4401201f, -0.4401201f));
  public float duration = 0.4f;
  public int startDely = 1;
  public float delyAdd = 0.05f;

  private bool mIsGrid = true;
  private List<TweenPosition> tweens = new List<TweenPosition>();

  void Start(){
    if(GetComponent<UIGrid>() != null ){
      mGrid = GetComponent<UIGrid>();
    }else if(GetComponent<UITable>() != null){
      mTable = GetComponent<UITable>();
      mIsGrid = false;
    }
    mPanel =  NGUITools.FindInParents<UIPanel>(gameObject);
    mScorllView = mPanel.GetComponent<UIScrollView>();
    JudgeDirPos();

    StartCoroutine(PlayAnim());

  }

  /// <summary>
  /// The offset is where items start relative to their resting place. For rightToLeft with a
  /// 720-wide panel, a child at x=100 starts at x=820 and moves left.
  /// </summary>
  void JudgeDirPos(){
    switch (dir) {
      case direction.rightToLeft:
        mDirPos = new Vector3(mPanel.width,0,0);
        break;
      case direction.leftToRight:
        mDirPos = new Vector3(-mPanel.width,0,0);
        break;
      case direction.downToUp:
        mDirPos = new Vector3(0 , -mPanel.height,0);
        break;
      case direction.upToDown:
        mDirPos = new Vector3(0 , mPanel.height,0);
        break;
    }
  }

  void InitPos(){
    List<Transform> list = mIsGrid?mGrid.GetChildList():mTable.GetChildList();
    // Counting from 1 means even the first child waits one delyAdd, and i equals list.Count only
    // on the last child.
    int i = 1;
    foreach(Transform child in list){
      Vector3 target = child.localPosition;
      child.localPosition += mDirPos;
      TweenPosition tween;
      //最后一个tween添加完成回调
      if(i == list.Count){
        tween = AddTweenComponent(child.gameObject , child.localPosition , target , i , true);
      }else{
        tween = AddTweenComponent(child.gameObject , child.localPosition , target , i , false);
      }
      tweens.Add(tween);
      i++;
    }
  }

  IEnumerator PlayAnim(){
    // Unity treats a yielded int as a one-frame wait, not a frame count.
    yield return startDely;
    InitPos();
    foreach(TweenPosition tween in tweens){
      tween.PlayForward();
    }
  }

  /// <summary>
  /// This only takes effect if set before the coroutine runs InitPos, since the callback is
  /// attached there.
  /// </summary>
  public void SetFinishDel(EventDelegate.Callback del){
    mFinishDel = del;
  }

	TweenPosition AddTweenComponent(GameObject go , Vector3 from , Vector3 to , int i , bool isAddFinshDel = false){
    var tween = BJUtility.AddComponentIfNull<TweenPosition>(go);
    tween.from = from;
    tween.to = to;
    tween.style = playStyle;
    tween.animationCurve = animationCurve;
    tween.duration = duration;
    // With delyAdd 0.05, the third child starts after 0.15 seconds.
    tween.delay = i * 1f * delyAdd;
    // The tween removes itself once it finishes.
    tween.AddOnFinished(()=>{ 
      GameObject.Destroy(tween);
    });
    if(isAddFinshDel && mFinishDel != null){
      tween.AddOnFinished(mFinishDel);
    }
    return tween;
  }
}
