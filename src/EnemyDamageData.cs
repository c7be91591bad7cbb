/*
 * A value type carrying one hit's damage: amount, type, and the hit's normal, position, dealer and
 * taker, exposed as properties. The constructor sets only the type and amount; the rest start as a
 * forward normal, zero position and null objects until assigned.
 */
using UnityEngine;

public struct EnemyDamageData : IDamageData
{
    private Vector3 m_normal;
    private Vector3 m_position;
    private GameObject m_damageDealer;
    private GameObject m_damageTaker;
    public enum DamageType
    {
        NonSpecific,
        PowerBomb,
        PowerShield,
        EyeRip
    };
    public int damageAmount;
    public DamageType damageType;

    /// <summary>
    /// Being a struct, it is copied on assignment, so setting a property on a copy leaves the
    /// original unchanged.
    /// </summary>
    public EnemyDamageData(DamageType _damageType, int _damageAmount)
    {
        damageType = _damageType;
        damageAmount = _damageAmount;
        m_normal = Vector3.forward;
        m_position = Vector3.zero;
        m_damageDealer = null;
        m_damageTaker = null;
    }

    public Vector3 Normal {
        get { 
            return m_normal;
        }
        set { 
            m_normal = value;
        }
    }
    
    public Vector3 Position {
        get {
            return m_position;
        }
        set {
            m_position = value;
        }
    }

    public GameObject DamageDealer {
        get {
            return m_damageDealer;
        }
        set {
            m_damageDealer = value;
        }
    }

    public GameObject DamageTaker {
        get {
            return m_damageTaker;
        }
        set {
            m_damageTaker = value;
        }
    }
}
