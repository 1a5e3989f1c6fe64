/*
 * Controls the local hero: it reports the hero's map position to the server while moving and again
 * when a move ends, and runs a ranged attack aimed by mouse click. DoAttack starts the
 * AttackOperate coroutine. Its isOperating flag is what DoNotOperateCheck returns, so a new attack
 * is refused until the current one finishes.
 */
using UnityEngine;
using System.Collections;

public class InterludeHeroController : InterludeCharacterController
{
    public AttackParm bullet;
    float timeCount = 0;
    bool isOperating = false;

    public virtual void DoAttack()
    {
        if (DoNotOperateCheck())
            return;

        StartCoroutine(AttackOperate());
    }

    /// <summary>
    /// timeCount grows only while the hero moves and keeps its value while the hero stands still.
    /// For example, with an interval of 0.5 s, a position is sent about every 0.5 s of movement.
    /// </summary>
    protected override void UpdateOperate()
    {
        if(IsMoving())
        {
            timeCount += Time.deltaTime;

            if (timeCount >= GlobalConfig.GetInstance().mainScenePlayerPosUpTime)
            {
                SendMyPosToServer();
                timeCount = 0;
            }
        }

    }

    /// <summary>
    /// Sends mapPos in string form under the field point. UpSuccess ignores the reply.
    /// </summary>
    void SendMyPosToServer()
    {
        var cmd = new SocketNetCommand(NetProtocol.ON_UP_POS_TO_SERVER, UpSuccess);
        cmd.AddField("point", mapPos.ToString());
        cmd.SetBlockType(BlockType.no_mask);
        SocketManager.GetInstance().Send(cmd);
    }


    void UpSuccess(JsonValue noUse)
    {
 
    }

    IEnumerator AttackOperate()
    {
        isOperating = true;

        //stop move
        StopMove();
        Vector3 targetPos = Vector3.zero;

        // Only hits tagged Interlude and named Terrain set the target. If several match, the last
        // one in the hit array wins. If there are hits but none on terrain, the target stays at
        // Vector3.zero.
        Ray ray = InterludeManager.Instance.mCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hitList = Physics.RaycastAll(ray, 5000);
        if (hitList.Length == 0)
        {
            isOperating = false;
            yield break;
        }
        foreach (RaycastHit item in hitList)
        {
            if (item.transform.CompareTag("Interlude"))
            {
                if(item.transform.gameObject.name == "Terrain")
                {
                    targetPos = item.point;
                }
            }
        } 

        // Converted into character space first, because both the facing direction and the bullet's
        // shot use this position.
        Vector3 realTargetPos = InterludeManager.Instance.ExchangeWorldPosToCharacterPos(targetPos);

        transform.LookAt(realTargetPos);
        DoAnim(TBBattleAnimTrigger.attack);

        // The bullet fires delayTime (1.8 s by default) after the attack animation starts.
        // isOperating stays true through this wait and through animTime after the shot.
        yield return new WaitForSeconds(bullet.delayTime);

        var bulletGo = GameObject.Instantiate(bullet.preItem);
        bulletGo.transform.localScale = bullet.scale;
        BJUtility.ChangeLayer(bulletGo, LayerMask.NameToLayer("Unit"), true);
        var bulletCtrl= bulletGo.AddComponent<InterludeBulletController>();
        bulletCtrl.InitMapPos(bullet.fromPoint.position);
        bulletCtrl.range = bullet.range;
        bulletCtrl.yOffset = bullet.yOffset;
        bulletCtrl.moveCtrlSpeed = bullet.speed;

        bulletCtrl.Update();//fixed child not move

        bulletCtrl.ShootTo(realTargetPos);

        yield return new WaitForSeconds(bullet.animTime);

        isOperating = false;
    }

    protected override void AlwaysRunOnMoveEnd()
    {
        base.AlwaysRunOnMoveEnd();
        SendMyPosToServer();
    }

    protected override bool DoNotOperateCheck()
    {
        return isOperating;
    }



    /// <summary>
    /// Serializable so its fields can be set in the Inspector. By default the bullet is scaled to
    /// 150, with speed 1000 and range 3000.
    /// </summary>
    [System.Serializable]
    public class AttackParm
    {
        public GameObject preItem;
        public Transform fromPoint;
        public Vector3 scale = new Vector3(150, 150, 150);
        public float yOffset = 0;
        public float animTime = 0;
        public float speed = 1000;
        public float range = 3000;
        public float delayTime = 1.8f; 
    }

}
