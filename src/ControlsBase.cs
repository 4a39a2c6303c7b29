/*
 * Creates T lazily on first Instance access, rechecking inside a lock so threads racing on first
 * use build one instance; Depose resets the field so the next access builds a fresh one.
 */
using System;
using UnityEngine;

public class ControlsBase<T> where T : new()
{
    protected static T _instance = default(T);
    static UnityEngine.Object _objLock = new UnityEngine.Object();
    protected ControlsBase() { }

    public static void Depose()
    {
        _instance = default(T);
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_objLock)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }
}
