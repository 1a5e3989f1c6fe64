/*
 * Adapts the shared 3D formation screen to team nightmare battles, where each member owns two of
 * the six slots. The right-side slots whose index equals the member index, or the member index
 * plus 3, are shown. Models in other slots have their colliders disabled, and a drag that ends on
 * a slot the member does not own snaps back. Models are reloaded only when the role id in a slot
 * changes, which is tracked in modelPosList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
    /// <summary>
    /// 梦魇专用3D布阵控制器
    /// </summary>
    public class NightmareEmbattle3DController : Embattle3DController
    {
        /// <summary>
        /// Indexed by the slot number taken from each child's name, so the children must be named 0
        /// to 5.
        /// </summary>
        protected GameObject[] embattleRightObj = new GameObject[6];
        /// <summary>
        /// Role id last loaded into each slot, used to skip reloading slots that have not changed.
        /// </summary>
        protected Dictionary<int, int> modelPosList = new Dictionary<int, int>();
        protected int mIndex;
        public NightmareEmbattle3DController(LSharpBehavior behavior)
            :base(behavior)
        {
            GameObject rightObj = mBehavior.GetCtrl("embattle_right_panel");
            int childCount = rightObj.transform.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                GameObject childObj = rightObj.transform.GetChild(i).gameObject;
                childObj.SetActive(false);
                embattleRightObj[int.Parse(childObj.name)] = childObj;
            }
        }

        //重写
        public override void InitMember(NightmareTeamInfo teamInfo,NightmareTeamMenberInfo info)
        {
            base.InitMember(teamInfo, info);
            InitRightState();
            mIndex = mMenberInfo.index_;
            foreach (var item in teamInfo.menbers)
            {
                if(item.index_ == 0)
                {
                    // Equip ids are taken from the member whose index_ is 0. If several match, the
                    // last one wins.
                    mHeroEquipIdList = item.fashionIds_;
                }
            }
        }

        private void InitRightState()
        {
            for (int i = 0; i < embattleRightObj.Length; i++)
            {
                // Example: a member at index 1 sees slots 1 and 4.
                if (i == mMenberInfo.index_ || i - 3 == mMenberInfo.index_)
                {
                    embattleRightObj[i].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 拖动开始回调
        /// </summary>
        /// <param name="obj"></param>
        protected override void DragStartCallback(GameObject obj)
        {
            selectIndex = int.Parse(obj.name);
            EventNotificationCenter.GetInstance().Broadcast<int,bool>("embattle_adviace_show", mCurTeamIDs[selectIndex],true);
        }
        /// <summary>
        /// 拖动结束回调
        /// </summary>
        /// <param name="obj"></param>
        protected override void DragEndCallback(GameObject obj)
        {
            selectIndex = int.Parse(obj.name);
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", mCurTeamIDs[selectIndex], false);
            if (detectHandler != null)
            {
                detectHandler.SetAutoDetecte(false, true);
                bool result = detectHandler.Detect(obj.transform.position);
                GameObject selectObj = detectHandler.GetSelectObj();
                //如果放在原位置，显示出动画，把对应的队伍换成“空”
                if (result && obj.name.Equals(selectObj.name))
                {
                    obj.GetComponent<EmbattleRoleHandler>().Reset();
                    selectIndex = -1;
                    return;
                }
                // A drop onto a slot this member does not own is undone in the same way as a drop
                // back on the same slot. Any other case, including no detected target, goes on to
                // TriggerChange.
                if(result && !IsMineRightPos(int.Parse(selectObj.name)))
                {
                    obj.GetComponent<EmbattleRoleHandler>().Reset();
                    selectIndex = -1;
                    return;
                }
                detectHandler.TriggerChange();
            }
        }

        private bool IsMineRightPos(int index)
        {
            if(index == mIndex || index - 3 == mIndex)
            {
                return true;
            }
            return false;
        }

        //重写
        protected override IEnumerator CreatePlayersAsync(int[] teamList)
        {
            mTeamListCount = teamList.Length;
            for (int i = 0; i < teamList.Length; i++)
            {
                // Slots holding the same role id as before are skipped, so only changed slots are
                // cleared and reloaded.
                if (modelPosList.ContainsKey(i) && modelPosList[i] == teamList[i])
                    continue;

                //先清理，再加载，否则latefunc的时序加载会导致错误
                ClearRoleModle(i);

                yield return mBehavior.StartCoroutine(GetPlayerAsync(i, teamList[i],
                    (go)=>{
                        mPlayerModels[i] = go;
                        if (!modelPosList.ContainsKey(i))
                        {
                            modelPosList[i] = teamList[i];
                        }
                        else if(modelPosList[i] != teamList[i])
                        {
                            modelPosList[i] = teamList[i];
                        }
                        // Only slots this member owns keep a live collider, so other members'
                        // models cannot be dragged.
                        if (!IsMineRightPos(i) && mPlayerModels[i] != null)
                        {
                            //不是我的位置，不响应拖拽
                            mPlayerModels[i].GetComponent<BoxCollider>().enabled = false;
                        }
                        else if (IsMineRightPos(i) && mPlayerModels[i] != null)
                        {
                            //是我的位置
                            mPlayerModels[i].GetComponent<BoxCollider>().enabled = true;
                        }
                    }
                ));

                // The team id is recorded after the load coroutine finishes, whatever model came
                // back.
                mCurTeamIDs[i] = teamList[i];
            }
        }
    }
}
