/*
 * Merges the trigger events of all colliders under this object into a single enter and a single
 * exit per overlapping collider. Awake adds a forwarding component to each child collider's
 * object, and those components report back here. A dictionary maps each other collider to the
 * subcolliders currently touching it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompoundCollider : MonoBehaviour
{
    protected virtual void Awake() {
        foreach(Collider c in GetComponentsInChildren<Collider>()) {
            CompoundCollider_SubCollider.AddTo(this, c.gameObject);
        }
    }
    public Action<Collider> OnCompoundColliderTriggerEnter;
    public Action<Collider> OnCompoundColliderTriggerExit;
    /// <summary>
    /// A key exists while at least one subcollider touches that collider, or until the deferred
    /// check removes it. The enter callback fires only when the key is first added.
    /// </summary>
    private Dictionary<Collider, List<CompoundCollider_SubCollider>> m_currentlyOverlappedTriggers = new Dictionary<Collider, List<CompoundCollider_SubCollider>>();
    internal void SubcolliderTriggerEnter(CompoundCollider_SubCollider subCollider, Collider other) {
        if(!m_currentlyOverlappedTriggers.ContainsKey(other)) {
            m_currentlyOverlappedTriggers.Add(other, new List<CompoundCollider_SubCollider>());
            if(OnCompoundColliderTriggerEnter != null) {
                OnCompoundColliderTriggerEnter(other);
            }
        }
        m_currentlyOverlappedTriggers[other].Add(subCollider);
    }
    /// <summary>
    /// When the last subcollider leaves, the exit is held until after the next fixed update. This
    /// way a hand-off between neighbouring subcolliders within the same step does not produce an
    /// exit and a re-enter.
    /// </summary>
    internal void SubcolliderTriggerExit(CompoundCollider_SubCollider subCollider, Collider other) {
        if(m_currentlyOverlappedTriggers.ContainsKey(other)) {
            m_currentlyOverlappedTriggers[other].Remove(subCollider);
            if(m_currentlyOverlappedTriggers[other].Count == 0) {
                StartCoroutine(CheckForNoOverlaps(other));
            }
        }
    }
    /// <summary>
    /// A re-entry during the wait leaves the list non-empty, so the key stays and no exit fires.
    /// </summary>
    IEnumerator CheckForNoOverlaps(Collider other) {
        yield return new WaitForFixedUpdate();
        if(m_currentlyOverlappedTriggers[other].Count == 0) {
            m_currentlyOverlappedTriggers.Remove(other);
            if(OnCompoundColliderTriggerExit != null) {
                OnCompoundColliderTriggerExit(other);
            }
        }
    }
    /// <summary>
    /// Draws editor outlines of the child box, sphere and mesh colliders.
    /// </summary>
    void OnDrawGizmos() {
        foreach(Collider c in GetComponentsInChildren<Collider>()) {
            if(c is BoxCollider) {
                BoxCollider bc = c as BoxCollider;
                Gizmos.matrix = bc.transform.localToWorldMatrix;
                Gizmos.DrawWireCube(bc.center, new Vector3(bc.transform.lossyScale.x*bc.size.x,
                                                           bc.transform.lossyScale.y*bc.size.y,
                                                           bc.transform.lossyScale.z*bc.size.z));
            }
            if(c is SphereCollider) {
                SphereCollider sc = c as SphereCollider;
                Gizmos.matrix = sc.transform.localToWorldMatrix;
                Gizmos.DrawWireSphere(sc.center, sc.radius*Mathf.Max(Mathf.Max(sc.transform.lossyScale.x,sc.transform.lossyScale.y),sc.transform.lossyScale.z));
            }
            Gizmos.matrix = Matrix4x4.identity;
            if(c is MeshCollider) {
                Gizmos.DrawWireMesh((c as MeshCollider).sharedMesh, c.transform.position, c.transform.rotation, c.transform.lossyScale);
            }
        }
    }
}
