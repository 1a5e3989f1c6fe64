/*
 * Response handler that calls the bundle manager's UnloadAllBundles.
 */
using UnityEngine;

public class RemoveAllAB : MonoBehaviour
{
    public void OnReponse()
    {
        BJABManager.GetInstance().UnloadAllBundles();
    }
}
