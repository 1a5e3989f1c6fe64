/*
 * Loads script code from downloaded libraries and reaches types and members by name through
 * reflection. When dlls are enabled, LoadAllModule collects the config entries ending in "_dll",
 * sorts them and loads each; LoadLibBytes decrypts the bytes, loads an Assembly and sets
 * mIsLoadCodeByAssembly. With no such entries and the resource-binder flag set, lsharp_dll.txt is
 * loaded from streaming assets instead. GetClass searches the loaded assemblies before
 * Type.GetType and caches results, and Create, Call and CallStatic build on it to construct
 * objects and invoke methods. Once code is loaded, a newly downloaded library leads to a restart
 * prompt instead of a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


public class RefEnv:MonoBehaviour
{
	private const string RefPath = "lsharp_dll.txt";
	private const string AB_Dll = "_dll";

    /// <summary>
    /// Static, so the flag survives the component. It is set when any library loads and nothing
    /// here clears it, which is why a second LoadAllModule returns early.
    /// </summary>
    private static bool mIsLoadCodeByAssembly=false;


    /// <summary>
    /// A restart is requested only when code already came from a loaded assembly and the config
    /// manager reports a downloaded assembly library.
    /// </summary>
    public  bool IsRestartGame()
	{
			
		
		if(mIsLoadCodeByAssembly && ABConfigFileManager.IsDownAssemblyDLL())
		{
			return true;
		}

		return false;
	
		
	}

    /// <summary>
    /// Shows a dialog whose confirm button restarts the game, then returns true so the caller stops
    /// loading.
    /// </summary>
    public bool ShowRestartBox()
	{

		if(IsRestartGame())
		{	
			BJDebug.Log("need to restart the game " );
             
            BasicWidgetFactory.GetInstance().CreateInfoDlg(new UIEventListener.VoidDelegate(   (GameObject go)=>{

                GamePlatform.GetInstance().RestartGame();//重启游戏!!
            }),LanguageManager.GetInstance().GetText("sync_bundle_restart_request"));
			return true;
		}
		return false;
		
	}
	
	
	/// <summary>
	/// Cache of resolved types keyed by full name plus the load flag, e.g. "Game.Foo_True", so
	/// lookups made before and after assemblies load don't share entries.
	/// </summary>
	private Dictionary <string,Type> mapType=new Dictionary<string, Type>();
	private static RefEnv mInstance=null;
	public static RefEnv Instance
	{
		get{ return mInstance;}
	}
	
	void Awake()
	{
		// The object persists across scene loads, and the last Awake to run becomes Instance.
		DontDestroyOnLoad (gameObject);

		mInstance=this;

	}
	
	public IEnumerator LoadAllModule()
	{
		
		if (PlatformMetaData.Instance.isUseDll) {

            // Either early exit below skips loading entirely, leaving already-loaded assemblies in
            // place.
            bool IsRestartGame = ShowRestartBox();
            BJDebug.Log("IsRestartGame is" + IsRestartGame);
            BJDebug.Log("IsLoadCodeByAssembly is" + mIsLoadCodeByAssembly);
            if (IsRestartGame)
            {
                yield break;
            }
            if (mIsLoadCodeByAssembly)
            {
                yield break;
            }

			// A full load rebuilds the assembly list from scratch.
			assemblylist.Clear ();

			Dictionary<string, ABConfigFileItem> abConfigFileItems = ABConfigFileManager.GetABConfigFileItems();
			List<string> lst = new List<string>();
			foreach (string key in abConfigFileItems.Keys)
			{
				ABConfigFileItem item = abConfigFileItems[key];
				string configName = item.GetConfigName();
				if (configName.EndsWith(AB_Dll))
				{
					lst.Add(item.GetConfigName());
				}
			}
			BJDebug.Log("RefEnv LoadAllModule:"+lst.Count);
			if(lst.Count>0)
			{
				// Sorting makes the load order follow the names rather than dictionary order.
				lst.Sort();
				for (int i = 0; i < lst.Count; i++) {

					yield return StartCoroutine (LoadRefModule (lst[i]));
				}
			}
			else if(PlatformMetaData.Instance.isResBinder)
			{
				BJDebug.Log("isResBinder..");
				yield return StartCoroutine (LoadRefModule (RefPath));
			}
        }
        // Reached when dlls are disabled or loading finished, but not after the two early exits.
        yield return 1;

    }

    /// <summary>
    /// An entry in the config loads from the writable folder under its full name. A module without
    /// an entry is read from streaming assets only in resource-binder mode. Bytes that arrive are
    /// loaded as an Assembly and set the flag, while a failed read is only logged.
    /// </summary>
    IEnumerator LoadLibBytes(string moduleName)
	{
		
		Byte[]	libBytes =null;

		ABConfigFileItem item= ABConfigFileManager.GetABConfigFileItem(moduleName);

		if(item!=null)
		{
			MiniLoadDLLASync miniLoadByteASync=new MiniLoadDLLASync();
			
			yield return miniLoadByteASync.LoadWWWDLLAsync(item.GetFullName(), this,false);
			
		    libBytes=miniLoadByteASync.GetByte();
			BJDebug.Log(" ABConfigFileItem:"+ item.GetFullName());
			BJDebug.Log((libBytes != null ? libBytes.Length : 0) + " ABConfigFileItem:" + moduleName);
		}
		else if(PlatformMetaData.Instance.isResBinder)
		{
			MiniLoadDLLASync miniLoadByteASync=new MiniLoadDLLASync();
		
			yield return miniLoadByteASync.LoadWWWDLLAsync(moduleName, this,true);
					
			libBytes=miniLoadByteASync.GetByte();
			BJDebug.Log(" isResBinder:"+moduleName);
		}
		
		if (libBytes!=null)
		{
			BJDebug.Log(libBytes.Length+" dll libBytes success ");
			assemblylist.Add(Assembly.Load(libBytes));

			mIsLoadCodeByAssembly=true;
		}else
		{
			BJDebug.Log("no load  dll libBytes :"+moduleName);
        }
		yield return 0;
	}


	IEnumerator LoadRefModule(string moduleName)
	{
        
        // Skipped when dlls are off or the name is empty.
        if (PlatformMetaData.Instance.isUseDll  && ! string.IsNullOrEmpty (moduleName)) {
            yield return StartCoroutine (LoadLibBytes (moduleName));
         } 
        
        BJDebug.Log("mIsLoadCodeByAssembly:"+mIsLoadCodeByAssembly);
		
	}

    public List<Assembly> assemblylist = new List<Assembly>();

	/// <summary>
	/// Loaded assemblies are searched in list order, and the first match wins. Otherwise
	/// Type.GetType is used, which for a name without an assembly qualifier finds only types in the
	/// calling assembly or mscorlib.
	/// </summary>
	public Type GetClass(string fullname,bool isStatic=false)
	{
        Type wantType=null;
		string key = fullname+"_"+mIsLoadCodeByAssembly ;
		if(!mapType.TryGetValue(key,out wantType))
		{
			if(mIsLoadCodeByAssembly)
			{
				foreach (Assembly ass in assemblylist) {
					wantType=ass.GetType(fullname);
					if(wantType!=null)
						break;
					
				}
			}
			
			if(wantType==null)
			{
				wantType=Type.GetType(fullname);
			}
			

			
			// Static lookups bypass the cache. A null result from a non-static lookup is cached
			// too, so that miss is remembered until ClearMap.
			if(! isStatic)
				mapType.Add(key,wantType);
		}
	    
		return wantType;
	}
	
	public object Create(string ClassName,Type[] paramtype=null,object[] parameters=null)
	{
        
        Type wantType= GetClass(ClassName);
        

        if (wantType==null) {
            // An unresolved name is logged with its class name before construction is attempted.
            BJDebug.LogError(ClassName);
		}
		return GetMethod(wantType,".ctor",paramtype,parameters);
	}


	
	
	/// <summary>
	/// For ".ctor" this constructs and returns the new object. For any other name it only returns
	/// the MethodInfo matching the exact parameter types, or null if none matches, and leaves
	/// invoking to Call.
	/// </summary>
	public object GetMethod(Type wantType, string methodName,Type[] paramType=null,object[] parameters=null)
	{
		if(paramType==null)
			paramType=new Type[]{};
		if(parameters==null)
			parameters=new object[]{};

		if(methodName==".ctor")
		{
            try
            {
                // GetConstructor needs the exact parameter type list; the default empty array
                // selects the parameterless constructor.
                ConstructorInfo wantConstructor = wantType.GetConstructor(paramType);
                return wantConstructor.Invoke(parameters);
            }
            catch (Exception ex)
            {
                
                BJDebug.Log ("paramType"+paramType);
				BJDebug.Log ("wantType"+wantType.Name);
				// Logs the requested signature, then rethrows.
				throw ex;
			}
			
		}else
		{
			
			MethodInfo method = wantType.GetMethod(methodName,paramType);
			
			return method;
		}
		
	}

    public object Call(object instance, string className, string methodName)
    {
        return Call(instance,className,methodName,null,null);
    }
	public object Call(object instance, string className, string methodName,Type[] paramType,object[] parameters)
	{
		if(paramType==null)
			paramType=new Type[]{};
		if(parameters==null)
			parameters=new object[]{};



		
		Type wantType=GetClass(className);
		
		object result= GetMethod(wantType,methodName,paramType,parameters);
		
		// For ".ctor", the result is the new object and the instance argument plays no part.
		if(methodName!=".ctor")
		{
		MethodInfo method= (MethodInfo)result;
		if(method==null)
		{
                // A missing OnDestroy, OnEnable or OnDisable stays silent; any other missing
                // method logs a warning. Every missing method returns null.
                if (!methodName.Equals("OnDestroy") && !methodName.Equals("OnEnable") && !methodName.Equals("OnDisable"))
                {
                    BJDebug.LogWarning(methodName + " method Invoke Fail...");
                }

				return null;
		}
		return method.Invoke(instance, parameters);
		}else
		{
			//构造函数
			return result;
		}
		
	}
    
	
	
	//call static method
	public  object CallStatic(string className, string methodName,Type[] paramType,object[] parameters)
	{
		if(paramType==null)
			paramType=new Type[]{};
		if(parameters==null)
			parameters=new object[]{};
		
		// Passing isStatic keeps static lookups out of the type cache.
		Type wantType=GetClass(className,true);
		
		object result= GetMethod(wantType,methodName,paramType,parameters);
		
		if(methodName!=".ctor")
		{
			MethodInfo method= (MethodInfo)result;
			if(method==null)
			{
				return null;
			}
			// Invoke ignores the target for static methods, so passing the Type has no effect.
			return method.Invoke(wantType,parameters);
		}else
		{
			return result;
		}
		
	}
	
	/// <summary>
	/// After this, every name resolves afresh, including previously cached misses.
	/// </summary>
	public void ClearMap()
	{
		mapType.Clear();
	}
}
