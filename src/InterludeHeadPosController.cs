/*
 * Shows a model's mapPos coordinates on a tag attached to the model's Mount transform, and keeps
 * that tag at a fixed world rotation. Create instantiates the tag and wires it up, and Update
 * refreshes the text every frame.
 */
using UnityEngine;

public class InterludeHeadPosController : MonoBehaviour
{
    public Quaternion mRotation;
    public UILabel mNameLabel;
    public UILabel mDescLabel;
    public GameObject upBg;
    public InterludeCharacterController model;

    Color32 npcUpUpColor        = new Color32(255, 246, 0, 255);
    Color32 npcUpDownColor      = new Color32(255, 168, 0, 255);
    Color32 npcDownColor        = new Color32(255, 255, 255, 255);
    Color32 playerUpColor       = new Color32(255, 255, 255, 255);
    Color32 playerDownColor     = new Color32(48, 238, 246, 255);

    /// <summary>
    /// If the model has no descendant named Mount, parent is null and the tag stays unparented. The
    /// model must also carry an InterludeCharacterController, because Update reads its mapPos.
    /// </summary>
    public static InterludeHeadPosController Create(GameObject preItem, GameObject model)
    {
        var go = GameObject.Instantiate(preItem);
        var parent = _Find(model.transform, "Mount");
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(0.0066f, 0.0066f, 0.0066f);
        go.transform.rotation = Quaternion.Euler(Vector3.zero);
        var headPos = go.GetComponent<InterludeHeadPosController>();

        // Stores the identity rotation so that Update can reapply it every frame, cancelling any
        // rotation the tag inherits from the turning model.
        headPos.mRotation = go.transform.rotation;
        go.SetActive(true);
        headPos.model = model.GetComponent<InterludeCharacterController>();

        return headPos;
    }

    /// <summary>
    /// Searches depth-first, checking the node itself before recursing through its children in
    /// order. It returns the first match, or null if nothing matches.
    /// </summary>
    static Transform _Find(Transform trans, string target)
    {
        if (trans.name == target)
        {
            return trans;
        }
        foreach (Transform child in trans)
        {
            Transform find = _Find(child, target);
            if (find != null)
            {
                return find;
            }
        }
        return null;
    }

    void Update()
    {
        mNameLabel.text = " x : " + model.mapPos.x;
        mDescLabel.text = " y : " + model.mapPos.y;
        transform.rotation = mRotation;
    }
}
