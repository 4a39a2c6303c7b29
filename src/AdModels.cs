/*
 * Holds two read-write flags, IsLoad and IsShow, with no logic of their own.
 */
using UnityEngine;

public class AdModels : MonoBehaviour {

    private bool m_IsLoad;
    private bool m_IsShow;
    public bool IsLoad
    {
        get { return m_IsLoad; }
        set { m_IsLoad = value; }
    }

    public bool IsShow
    {
        get { return m_IsShow; }
        set { m_IsShow = value; }
    }

}
