/*
 * Copies the inspector flag isDebug into BJDebug.EnableDebug once at Start; Update does nothing.
 */
using UnityEngine;

public class TestLogicBattleWrap : MonoBehaviour
{
    public bool isDebug = false;

    void Start()
    {
        BJDebug.EnableDebug = isDebug;
    }

    void Update()
    {

    }
}
