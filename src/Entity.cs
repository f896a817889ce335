/*
 * Abstract base for server-backed entities: an id kept in a CSecureVar with a protected setter,
 * plus Init for setting every field and Update for applying later JSON.
 */
using UnityEngine;
using System;
using SGuard;

[Serializable]
public abstract class Entity : ListDataBase
{
    protected CSecureVar<int> se_id = new CSecureVar<int>();

    /// <summary>
    /// Constructor (필요시 json데이터로 초기화)
    /// </summary>
    /// <param name="data">초기화를 위한 json데이터</param>
    public Entity (JSONObject data = null)
    {
        if(data != null)
            Init(data);
    }

    public int id
    {
        get { return se_id.Get(); }
        protected set { se_id.Set(value); }
    }

    public abstract void Init(JSONObject data);

    public abstract void Update(JSONObject data);

    
}
