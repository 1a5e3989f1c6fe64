/*
 * Tracks whether a UI object has finished initialising. SetReady attaches the component on demand
 * and sets IsDone, while IsUIReady treats a null object, or one without the component, as ready.
 * The IsDone setter broadcasts "ui_init_complete" only on a false-to-true change, and SetDone
 * writes the field directly without broadcasting.
 */
using UnityEngine;

public class GuidePause : MonoBehaviour {
	public bool isDone = false;
	public int Index = -1;


	public void SetDone(){
		isDone = true;
	}

	public static GuidePause AddReadyComponent(GameObject go){

		GuidePause pause = go.GetComponent<GuidePause> ();
		if (pause) {
			return pause;		
		}
		return go.AddComponent<GuidePause>();
	}

	public static bool IsUIReady(GameObject go)
	{
		if(go==null)
		{
			Debug.Log("ui ready with null gameObject");
			return true;
		}
		
		GuidePause uiInit = go.GetComponent<GuidePause>();
		if(uiInit ==null)
			return true;
		
		return uiInit.IsDone;
	}
	
	public static void SetReady(GameObject go,bool isReady)
	{
		GuidePause uiInit = GuidePause.AddReadyComponent(go);
		uiInit.IsDone = isReady;
	}
	public bool IsDone{
		set{
		
			if(!isDone && value)
			{
				EventNotificationCenter.GetInstance().Broadcast("ui_init_complete");			
			}
			isDone=value;
		}
		get {return isDone;}
	}

}
