/*
 * Sits on one child collider's object and forwards its trigger enter and exit, with itself as the
 * source, to the CompoundCollider set by AddTo; collision events are received but do nothing.
 */
using UnityEngine;

public class CompoundCollider_SubCollider : MonoBehaviour {
    CompoundCollider m_compound;
    public static void AddTo(CompoundCollider compound, GameObject gameObject) {
        CompoundCollider_SubCollider component = gameObject.AddComponent<CompoundCollider_SubCollider>();
        component.m_compound = compound;
    }
    void OnTriggerEnter(Collider other) {
        m_compound.SubcolliderTriggerEnter(this, other);
    }
    void OnTriggerExit(Collider other) {
        m_compound.SubcolliderTriggerExit(this, other);
    }
    void OnCollisionEnter(Collision collision) {
        
    }
    void OnCollisionExit(Collision collision) {
        
    }
}
