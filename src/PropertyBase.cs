/*
 * Base for role-bound properties: it keeps the owning role and offers empty lifecycle hooks, with
 * Render and Update always returning true.
 */
using UnityEngine;

public class PropertyBase
{
    protected Role  m_cRole;
    public PropertyBase(Role role)
    {
        m_cRole = role;
    }
	// Use this for initialization
    public virtual void Init()
    {
	
	}
    public virtual void Destory()
    {
	}
    public virtual bool Render()
    {
        return true;
	}
    //update
    public virtual bool Update()  
    {
        return true;
	}
}
