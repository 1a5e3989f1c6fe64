/*
 * Asks UIManager for a mask layer behind a panel on Awake and hands it back on destroy.
 */
using UnityEngine;

public class MaskLayerProducer : MonoBehaviour
{
    public UIPanel associatedPanel;
    public bool dontCreateUponBasePanel;
    private UIPanel maskPanel1_;


    void Awake()
    {
        // Skipped when the flag is set, a base panel exists and UIManager reports exactly 2 UIs.
        if (dontCreateUponBasePanel && UIManager.GetInstance().mBasePanel != null && UIManager.GetInstance().GetUICount() == 2)
        {
            return;
        }
    
        if (associatedPanel == null)
        {
            // Defaults to the UIPanel on this object.
            associatedPanel = gameObject.GetComponent<UIPanel>();
        }

        maskPanel1_ = UIManager.GetInstance().CreateMaskLayer(associatedPanel);
        BJDebug.Log("create mask layer");
    }

    void OnDestroy()
    {
        if (maskPanel1_ != null)
        {
            BJDebug.Log("destory mask layer");
            UIManager.GetInstance().DestroyMaskLayer(maskPanel1_);
        }
    }
}
