/*
 * Manager contract: Init runs as an IEnumerator coroutine, and Clear is a separate call.
 */
using System.Collections;

public interface IBaseManager
{
    IEnumerator Init();
    void Clear();
}
