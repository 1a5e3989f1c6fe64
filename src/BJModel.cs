/*
 * A component holds an inspector-editable array of entries, each pairing a Unity object with a
 * Type and a model kind. Entries can be shallow-copied, compared field by field, or cast to one
 * concrete UI type.
 */
using System;
using UnityEngine;


public class BJModel : MonoBehaviour {
    public BJModelPair [] models = new BJModelPair[1];
}

[Serializable]
public class BJModelPair {
    public UnityEngine.Object obj = null;
    public Type type = null;
    public BJModelType modelType;

    /// <summary>
    /// Copies references only, so the clone points at the same Unity object and Type as the source.
    /// </summary>
    public BJModelPair Clone() {
        return new BJModelPair() {
            obj = obj,
            type = type,
            modelType = modelType
        };
    }

    /// <summary>
    /// Each getter is a plain cast: a null obj gives null, and an obj of another type throws
    /// InvalidCastException.
    /// </summary>
    public UILabel GetLabel() {
        return (UILabel)obj;
    }

    public UIInput GetUIInput() {
        return (UIInput)obj;
    }

    public UIButton GetUIButton() {
        return (UIButton)obj;
    }

    public GameObject GetGameObject() {
        return (GameObject)obj;
    }
    public UISprite GetUISprite() {
        return (UISprite)obj;
    }

    public bool IsEqual(BJModelPair compare) {
        if (compare.obj != obj) {
            return false;
        }
        if (compare.type != type) {
            return false;
        }
        if (compare.modelType != modelType) {
            return false;
        }
        return true;
    }

}
