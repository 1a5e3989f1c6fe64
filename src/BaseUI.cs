/*
 * Adds typed NGUI accessors on top of the base class's name lookup. Each Get method fetches a
 * GameObject by name through GetCtrl, then returns the requested component, logging a warning when
 * either is missing. If the control is missing the method returns null; if the control lacks the
 * component it still returns after the warning. Other members set sprites from named atlases,
 * toggle visibility, refresh panels under an object and search children by name. They also convert
 * world positions with the current UI camera and wrap Unity's destroy calls.
 */
using UnityEngine;
public class BaseUI : BetterUI {
	/**
	 * Get ctrl
	 * @param name The name of UI object.
	 * @return UIObjcet instance.
	 */
	//--------------------------------------------------------------------------
	public GameObject GetCtrl(string name) {
		// The explicit cast throws if the entry found under this name is not a GameObject.
		GameObject ctrlObj = (GameObject)this.Get(name);
		// Comparing with false uses Unity's bool conversion, so a destroyed object counts as
		// missing just like null.
		if(ctrlObj == false)
			BJDebug.LogWarning("GetCtrl Failed!! Name:" + name + ",transform.name:" + transform.name + ",m_lstData" + m_lstData.Count);
		return ctrlObj;
	}
	//Add object.
	public void AddCtrl(GameObject obj) {
		this.Add(obj);
	}

	public UILabel GetLabel(string name) {
		GameObject ctrlObj = this.GetCtrl (name);
		// Returns straight away when the control is missing; GetCtrl has already logged that case.
		if (ctrlObj == false) {
			return null;
		}
		UILabel label = ctrlObj.GetComponent<UILabel> ();
		if (label == false) {
			BJDebug.LogWarning("GetLabel Failed!! Name:" + name);
		}
		return label;
	}
    public UIHtml GetHtml(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UIHtml html = ctrlObj.GetComponent<UIHtml>();
        if (html == false) {
            BJDebug.LogWarning("GetHtml Failed!! Name:" + name);
        }
        return html;
    }

    public BJLanguageTextPair GetTextPair(string name) {
        UILabel label = GetLabel(name);
        if (label == null) {
            return null;
        }
        // The pair's key becomes the label's GameObject name.
        return new BJLanguageTextPair(label);
    }

	public UITexture GetTexture(string name){
		GameObject ctrlObj = this.GetCtrl (name);
		if (ctrlObj == false) {
			return null;
		}
		UITexture sp = ctrlObj.GetComponent<UITexture> ();
		if (sp == false) {
			BJDebug.LogWarning("GetTexture Failed!! Name:" + name);
		}
		return sp;
	}
    public UIInput GetUIInput(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UIInput input = ctrlObj.GetComponent<UIInput>();
        if (input == false) {
            BJDebug.LogWarning("UIInput Failed!! Name:" + name);
        }
        return input;
    }
    public UIWidget GetWidget(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
           return null;
        }
        UIWidget widget = ctrlObj.GetComponent<UIWidget>();
        if (widget == false) {
            BJDebug.LogWarning("GetWidget Failed!! Name:" + name);
        }
        return widget;
    }
    public UISprite GetSprite(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UISprite sp = ctrlObj.GetComponent<UISprite>();
        if (sp == false) {
            BJDebug.LogWarning("GetSprite Failed!! Name:" + name);
        }
        return sp;
    }
    public UISprite SetSprite(UISprite sprite, string atlasName, string spriteName, int nWidth = 0, int nHeight = 0, int nDepth = -1) {
        // Unity's bool conversion treats a destroyed sprite as missing.
        if (sprite == false) {
            return null;
        }
        // Activation comes before the atlas lookup, so the sprite is shown even if that lookup
        // throws and the old atlas stays assigned.
        sprite.gameObject.SetActive(true);
        try {
            // The atlas comes from the same name store as controls; the cast inside GetAtlas
            // throws if the entry is not a UIAtlas, and the catch below logs it.
            UIAtlas atlas = GetAtlas(atlasName);
            // When both atlas and sprite name already match, no property is written.
            if (sprite.atlas == atlas && sprite.spriteName == spriteName) {
                return sprite;
            }
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            return sprite;
        } catch (System.Exception e) {
			// Logs the message with the object, atlas and sprite names, then falls through to
			// return the sprite unchanged.
			Debug.LogError(e.Message + "objectname:" + sprite.gameObject.name + "atlas:" + atlasName + "spritename:" + spriteName);
        }
        return sprite;
    }
    
    public static UISprite SetSprite(UISprite sprite, UIAtlas atlas, string spriteName) {
        // Unlike the instance overload, this one has no null check, activation or exception
        // handling, so sprite must be non-null.
        if (sprite.atlas == atlas && sprite.spriteName == spriteName) {
            return sprite;
        }
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }
    public UIButton GetBtn(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UIButton btn = ctrlObj.GetComponent<UIButton>();
        if (btn == false) {
            BJDebug.LogWarning("GetButton Failed!! Name:" + name);
        }
        return btn;
    }
    public UIAtlas GetAtlas(string atlas) {
        return (UIAtlas)this.Get(atlas);
    }
    public UIGrid GetGrid(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UIGrid grid = ctrlObj.GetComponent<UIGrid>();
        if (grid == false) {
            BJDebug.LogWarning("GetGrid Failed!! Name:" + name);
        }
        return grid;
    }
    public UITable GetTabel(string name) {
        GameObject ctrlObj = this.GetCtrl(name);
        if (ctrlObj == false) {
            return null;
        }
        UITable table = ctrlObj.GetComponent<UITable>();
        if (table == false) {
            BJDebug.LogWarning("GetTabel Failed!! Name:" + name);
        }
        return table;
    }
	/**
	 * Show or hide an object
	 * @param obj The UI object.
	 * @param state The flag to display or hide the UI object.
	 */
	//--------------------------------------------------------------------------
	public void Show(GameObject obj, bool state) {
		NGUITools.SetActive(obj, state);
	}
	/**
	 * Show ctrl
	 * @param objname The name of UI object.
	 * @param state The flag to display or hide the UI object.
	 */
	//--------------------------------------------------------------------------
	public void ShowCtrl(string objname, bool state) {
		GameObject ctrlObj = this.GetCtrl(objname);
		if (ctrlObj == false) {
			return;
		}
		NGUITools.SetActive(ctrlObj, state);
	}
	/**
	 * Enable button.
	 * @param objname The name of UI object.
	 * @param bEnable Enable or disable button.
	 */
	//--------------------------------------------------------------------------
	public void EnableBtn(string objname, bool bEnable) {
		// Returns quietly when no button is found; GetButton has already logged that case.
		UIButton btn = this.GetButton(objname);
		if (btn == false) {
			return;
		}
		btn.isEnabled = bEnable;
	}
	/**
	 * Set label text
	 * @param obj The UI object.
	 * @param text The text of the label.
	 */
	//--------------------------------------------------------------------------

	public void SetLabel(GameObject obj, string text) {
		// Logs an error rather than a warning when the object has no UILabel.
		if (obj == false) {
			return;
		}
		UILabel label = obj.GetComponent<UILabel> ();
		if (label == false) {
			Debug.LogError("SetLabel Failed!! Name:" + obj.name);
			return;
		}
		label.text = text;
	}

	public UIButton GetButton(string name) {
		GameObject ctrlObj = this.GetCtrl (name);
		if (ctrlObj == false)
			return null;

		UIButton btn = ctrlObj.GetComponent<UIButton> ();
		if (btn == false)
			BJDebug.LogWarning("GetLabel Failed!! Name:" + name);

		return btn;
	}
	//--------------------------------------------------------------------------
	public UISlider GetSlider(string name) {
		GameObject ctrlObj = this.GetCtrl(name);
		if(ctrlObj == false)
			return null;

		UISlider slider = ctrlObj.GetComponent<UISlider>();
		if(slider == false)
			BJDebug.LogWarning("GetSlider Failed!! Name:" + name);

		return slider;
	}
	//--------------------------------------------------------------------------
	public UIToggle GetCheck(string name) {
		GameObject ctrlObj = this.GetCtrl(name);
		if(ctrlObj == false)
			return null;
		
		UIToggle chk = ctrlObj.GetComponent<UIToggle>();
		if(chk == false)
			BJDebug.LogWarning("GetCheck Failed!! Name:" + name);
		
		return chk;
	}
	
	/**
	 * Get panel
	 * @param name The name of UI object.
	 * @return UIObjcet instance.
	 */
	//--------------------------------------------------------------------------
	public UIPanel GetPanel(string name) {
		GameObject ctrlObj = this.GetCtrl(name);
		if(ctrlObj == false) {
			return null;
		}
		UIPanel panel = ctrlObj.GetComponent<UIPanel>();
		
		if(panel == false) {
			BJDebug.LogWarning("GetPanel Failed!! Name:" + name);
		}
		return panel;
	}
	/**
	 * Refresh
	 * @param name The name of UI object.
	 */
	//--------------------------------------------------------------------------
	public void RefreshByName(string name) {
		// A null or empty name returns before GetCtrl, so no warning is logged.
		if (string.IsNullOrEmpty(name)) {
			return;
		}
		Refresh(GetCtrl(name));
	}
	public void Refresh(GameObject obj) {
		if(obj == false) {
			return;
		}
		// GetComponentsInChildren includes obj itself but skips inactive children, so panels under
		// hidden branches are not refreshed.
		UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>();
		if(panels == null || panels.Length <= 0) {
			return;
		}
		for(int i = 0; i < panels.Length; i++) {
			panels[i].Refresh();
		}
	}
	/**
	 * Take a 3D position and converts it to a 2D position 
	 * @param obj The UI Object.
	 * @return 2D position
	 */
	//--------------------------------------------------------------------------
	public Vector3 WorldToScreenPoint(GameObject obj) {
		// A missing object gives Vector3.zero rather than a screen point.
		if(obj == false) {
			return Vector3.zero;
		}
		// Relies on UICamera.currentCamera being set when this is called.
		return UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);
	}
	/**
	 * Get UICamera
	 * @return Current UICamera.
	 */
	//--------------------------------------------------------------------------
	public Camera GetCurUICamera() {
		return UICamera.currentCamera;
	}
	/**
	 * Get pixel adjustment
	 * @param obj The UI Object.
	 * @return adjustment value.
	 */
	//--------------------------------------------------------------------------
	public float GetPixelSizeAdjustment(GameObject obj) {
		// Walks up from obj to the nearest UIRoot; with no root the result is 0, so any size
		// scaled by it becomes 0.
		UIRoot root = NGUITools.FindInParents<UIRoot>(obj);
		if(root == false) {
			return 0f;
		}
		return root.pixelSizeAdjustment;
	}
	/**
	 * Destroy Component
	 * @param obj The UI Object.
	 */
	public void Destroy(Component obj) {
		// Removes only the component, not its GameObject; Unity defers the removal until the end
		// of the current frame.
		GameObject.Destroy(obj);
	}
	
	public void DestroyGameObject(GameObject obj) {
        GameObject.Destroy (obj);
	}
	
	public void DestroyGameObjectByTime(GameObject obj,float t) {
        // t is a delay in seconds before Unity destroys the object.
        GameObject.Destroy (obj, t);
	}
	
	public void DestroyImmediate(GameObject obj) {
		// Removes the object at once, within the current frame, unlike the deferred Destroy calls
		// above.
		GameObject.DestroyImmediate(obj);
	}

	/// <summary>
	/// First tries Transform.Find, which checks direct children or a slash path. If that fails, it
	/// scans every descendant, inactive ones included, and returns the first name match in
	/// hierarchy order. For example, "Icon" under "Panel/Row" misses the first step but is found by
	/// the scan.
	/// </summary>
	public static Transform FindChild(GameObject ObjParent, string strChildName)
	{
		Transform tsChild = ObjParent.transform.Find(strChildName);
		if (tsChild != null)
		{
			return tsChild;
		}
		
		// The array includes ObjParent itself, so a parent whose own name matches is returned when
		// the direct lookup fails.
		Transform[] tsAllChild = ObjParent.GetComponentsInChildren<Transform>(true);
		
		foreach (Transform tsi in tsAllChild)
		{
			if (tsi.gameObject.name == strChildName)
			{
				return tsi;
			}
		}
		
		return null;
	}
	
	public UILabel FindChildLabel(GameObject ObjParent, string strChildName)
	{
		Transform objChild = FindChild(ObjParent, strChildName);
		// A name not found anywhere in the hierarchy logs an error and returns null before any
		// component lookup.
		if (objChild == null)
		{
			Debug.LogError("SetLabel Failed!! Name:" + strChildName);
			return null;
		}
		
		UILabel label = objChild.GetComponent<UILabel> ();
		if (label == false) {
			BJDebug.LogWarning("GetLabel Failed!! Name:" + strChildName);
		}
		return label;
	}
	public UISlider FindChildSlider(GameObject ObjParent, string strChildName)
	{
		Transform objChild = FindChild(ObjParent, strChildName);
		if (objChild == null) {
			Debug.LogError("UISlider Failed!! Name:" + strChildName);
			return null;
		}
		UISlider child = objChild.gameObject.GetComponent<UISlider>();
		if (child == false) {
			BJDebug.LogWarning("UISlider Failed!! Name:" + strChildName);
		}
		return child;
	}
	
	public UISprite FindChildSprite(GameObject ObjParent, string strChildName)
	{
		Transform objChild = FindChild(ObjParent, strChildName);
		if (objChild == null)
		{
			Debug.LogError("SetLabel Failed!! Name:" + strChildName);
			return null;
		}
		
		UISprite label = objChild.gameObject.GetComponent<UISprite> ();
		if (label == false) {
			BJDebug.LogWarning("GetUISprite Failed!! Name:" + strChildName);
		}
		return label;
	}
	
	public GameObject Find(string name) {
		// GameObject.Find searches the whole scene, not just this UI, and only finds active
		// objects.
		return GameObject.Find(name);
	}
}
