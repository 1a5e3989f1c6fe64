/*
 * Attaches a controller object to a GameObject and forwards Unity lifecycle events to it by method
 * name through RefEnv. The static Create helpers reuse any BaseBehavior already on the object, or
 * add an LSharpBehavior or LSharpUpdateBehavior. They then either have RefEnv build the controller
 * from a class name, passing the behaviour as its one constructor argument, or bind an existing
 * instance. Init indexes the serialized nums array by name and must run before the typed getters
 * can find anything. Start runs Init and builds the controller when objName was set beforehand.
 */
using UnityEngine;
using System.Collections.Generic;
public class BaseBehavior : MonoBehaviour {
    public BJNumPair[] nums;
	private bool isInit_ = false;
	public string objName = null;
	public object controllerInst_ = null;
	public bool isRecordUI = true; 
	/// <summary>
	/// Filled once by Init from nums; when two entries share a name, the later one wins.
	/// </summary>
	private Dictionary<string, BJNumPair> numMap = new Dictionary<string, BJNumPair>();
    /// <summary>
    /// Returned by GetInt when the key is absent.
    /// </summary>
    public const int MAP_INT_NULL = -10;
	public virtual void Init() {
		if (isInit_) {
			return;
		}
		if (nums != null) {
			foreach(BJNumPair pair in nums) {
				numMap[pair.name] = pair;
			}
		}
		isInit_ = true;
	}
	public void Start() {
		Init();
		// Builds a controller only when none is bound, so a controller set up through Create
		// before Start is kept.
		if (controllerInst_ == null && objName != null && !objName.Equals(string.Empty)) {
			BaseBehavior.CreateByBaseBeh(this, objName);
		}
	}
	public static LSharpBehavior Create(GameObject mountObj, string className) {
		return CreateByUpdate(mountObj, className, false);
	}
	public static LSharpBehavior CreateByUpdate(GameObject mountObj, string className, bool isUpdate) {
		BaseBehavior lSharpBeh = mountObj.GetComponent<BaseBehavior>();
		if (lSharpBeh == null) {
			if (isUpdate) {
			    lSharpBeh = mountObj.AddComponent<LSharpUpdateBehavior>();
			} else {
				lSharpBeh = mountObj.AddComponent<LSharpBehavior>();
			}
		}
		return CreateByBaseBeh(lSharpBeh, className);
	}
	public static LSharpBehavior CreateByBaseBeh(BaseBehavior lSharpBeh, string className) {
		lSharpBeh.Init();
		// When a controller already exists, a second call with another class name leaves both
		// controllerInst_ and objName unchanged.
		if (lSharpBeh.controllerInst_ == null) {
			lSharpBeh.objName = className;
			lSharpBeh.controllerInst_ = RefEnv.Instance.Create(className, new System.Type[] { typeof(LSharpBehavior) }, new object[] { lSharpBeh });
		}
		// Explicit cast: throws InvalidCastException if the component found is a BaseBehavior that
		// is not an LSharpBehavior.
		return (LSharpBehavior)lSharpBeh;
	}

	public static LSharpBehavior Create(GameObject mountObj, object inst) {
		return CreateByInstAndUpdate(mountObj, inst, false);
	}
	
	public static LSharpBehavior CreateByInstAndUpdate(GameObject mountObj, object inst, bool isUpdate) {
		BaseBehavior lSharpBeh = mountObj.GetComponent<BaseBehavior>();
		if (lSharpBeh == null) {
			if (isUpdate) {
				lSharpBeh = mountObj.AddComponent<LSharpUpdateBehavior>();
			} else {
				lSharpBeh = mountObj.AddComponent<LSharpBehavior>();
			}
		}
		return CreateByBaseBehAndInst(lSharpBeh, inst);
	}
	public static LSharpBehavior CreateByBaseBehAndInst(BaseBehavior lSharpBeh, object inst) {
		lSharpBeh.Init();
		lSharpBeh.Bind(inst);
		return (LSharpBehavior)lSharpBeh;
	}
	private void Bind(object inst) {
		// objName is passed to RefEnv with every CallMethod, so it takes the bound instance's full
		// type name.
		objName = inst.GetType().FullName;
		controllerInst_ = inst;
	}
	
	public void CallMethod(string fn, bool warning = true) {
		CallMethod(fn, null, null, warning);
	}
	public void CallMethod(string fn, System.Type[] paramtype, object[] parameters, bool warning = true) {
		// Does nothing when no controller is bound, so lifecycle events before binding are
		// dropped.
		if (controllerInst_ != null) {
			RefEnv.Instance.Call(controllerInst_, objName, fn, paramtype, parameters);
		}
	}
	public void SetTabDepth() {
		// Requires a UIPanel on this GameObject; that panel's depth is the base handed to
		// AdjustPanelDepth.
		UIPanel panel=this.gameObject.GetComponent<UIPanel>();
		int depth=panel.depth;
		NGUIUtility.AdjustPanelDepth(this.gameObject,depth,true);
	}

	public static T GetControllerObj<T>(GameObject go) {
		// Requires an LSharpBehavior on go; the result is cast to T and throws if the controller
		// is of another type.
		LSharpBehavior bh = go.GetComponent<LSharpBehavior>();
		return (T) (bh.GetController());
	}
	public object GetController() {
		// Start returns early from Init and skips creation once a controller exists, so calling it
		// here only ensures a controller is built before Unity's own Start runs.
		this.Start();
		return this.controllerInst_;
	}
    /// <summary>
    /// The four getters fall back to -10, 0, an empty string or false for a missing name; before
    /// Init runs, every lookup misses.
    /// </summary>
    public int GetInt(string key) {
        if (!numMap.ContainsKey (key)) {
            return MAP_INT_NULL;
        }
        return numMap [key].GetInt();
    }
    public float GetFloat(string key) {
        if (!numMap.ContainsKey(key)) {
            return .0f;
        }
        return numMap[key].GetFloat();
    }
    public string GetString(string key) {
        if (!numMap.ContainsKey(key)) {
            return string.Empty;
        }
        return numMap[key].GetString();
    }
    public bool GetBool(string key) {
        if (!numMap.ContainsKey(key)) {
            return false;
        }
        return numMap[key].GetBool();
    }
    public virtual void OnDestroy() {
         CallMethod("OnDestroy", false);
    }
    protected void OnEnable() {
         CallMethod("OnEnable", true);
    }
    protected void OnDisable() {
         CallMethod("OnDisable", true);
    }
}
