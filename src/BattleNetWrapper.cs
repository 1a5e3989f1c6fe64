/*
 * Fills in member details for every attack and defend entry of a battle JSON by asking the server
 * once per entry, one request at a time. FetchDetailInfo is a coroutine that starts the chain and
 * yields each frame until the last reply arrives. Each success stores the returned agentInfos in
 * the current entry and sends the next request. mIsAttack and mIndex mark the entry in flight, and
 * all attacks are walked before any defends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BattleNetWrapper
{

    private MonoBehaviour mMono;

    private JsonValue mResultJson;
    private bool mIsOver;
    private int mIndex;

    private bool mIsAttack = true;
    private int mAttackLength;
    private int mDefendLength;

    public BattleNetWrapper()
    {
    }

    public IEnumerator FetchDetailInfo(MonoBehaviour mono, JsonValue battleJson)
    {
        mResultJson = battleJson;
        mMono = mono;
        Init();

        SendJsonCommand();
        while(!mIsOver)
        {
            yield return 1;
        }
        yield return 1;
    }

    public JsonValue GetResultjson()
    {
        return mResultJson;
    }

    private void Init()
    {
        mIsAttack = true;
        mIndex = 0;
        mIsOver = false;

        mAttackLength = mResultJson.Get("attacks").GetLength();
        mDefendLength = mResultJson.Get("defends").GetLength();
    }

    private void SendJsonCommand()
    {
        SocketNetCommand command = new SocketNetCommand(mMono, (short)CommandID.GET_SIMPLE_BATTLE_INFO, SendJsonSuccess, SendJsonFaild);
        command.UnAddGID();
        command.UnAddMac();
        command.SetIsBlock(false);
        command.SetHost(PlatformMetaData.Instance.slbHost);
        command.SetPort(PlatformMetaData.Instance.slbPort);
        command.AddField("paramJa", GetMemberArrJson());
        SocketManager.GetInstance().Send(command);
    }

    private void SendJsonSuccess(JsonValue jsonData)
    {
        string attackStr = mIsAttack ? "attacks" : "defends";
        // Stores the reply under members of the entry just requested; HasNext moves the cursor
        // only after this.
        mResultJson.Get(attackStr).Get(mIndex).Add("members", jsonData.Get("agentInfos"));
        if (HasNext())
        {
            SendJsonCommand();
        }
        else
        {
            mIsOver = true;
        }
    }

    private void SendJsonFaild(JsonValue jsonData)
    {
            // A failed request is sent again a second later, with no limit.
            mMono.StartCoroutine(SendJsonCommandLater());
    }

    private IEnumerator SendJsonCommandLater()
    {
        yield return new WaitForSeconds(1f);
        SendJsonCommand();
    }

    private JsonValue GetMemberArrJson()
    {
        string attackStr = mIsAttack ? "attacks" : "defends";
        JsonValue memberJson = mResultJson.Get(attackStr).Get(mIndex).Get("members");
        return memberJson;
    }

    /// <summary>
    /// Advances the cursor. With 2 attacks and 1 defend, successive calls move from attack 0 to
    /// attack 1, then to defend 0, and the next call returns false.
    /// </summary>
    private bool HasNext()
    {
        mIndex++;

        if(!mIsAttack && mIndex == mDefendLength)
        {
            return false;
        }

        if(mIsAttack && mIndex == mAttackLength)
        {
            mIsAttack = false;
            mIndex = 0;
        }

        return true;
    }
}
