/*
 * Keeps one shared instance, created when the class is initialised, and returns it from
 * GetInstance.
 */
using System;
using System.Collections.Generic;

public class MonitorManager
{
    private Dictionary<Type, bool> data = new Dictionary<Type, bool>();

	private static MonitorManager instance = new MonitorManager() ;
	
	public static MonitorManager GetInstance()
	{               
		return instance ;
	}

    public void Add(Object o)
    {

    }

    public void Remove(Object o)
    {

    }
}
