/*
 * Holds a chain of rig bones from root to hand and copies their positions onto a tentacle on each
 * ApplyToTentacle call. LerpFromRoot opens a time window during which the bones are pulled toward
 * the root and then released, so the tentacle seems to grow out of it. Reset defers to the
 * JointResetter that Awake finds on the same object.
 */
using UnityEngine;

public class ClawRig : MonoBehaviour {
    public Transform root;
    public Transform clavicle;
    public Transform shoulder;
    public Transform elbow;
    public Transform wrist;
    public Transform hand;
    float squishToRootFraction = 0f;
    
    JointResetter m_jointResetter;
    public JointResetter JointResetter {
        get {
            return m_jointResetter;
        }
    }
    void Awake(){
        m_jointResetter = GetComponent<JointResetter>();
    }

    public void Reset() {
        m_jointResetter.Reset();
    }
    
    public void Disable() {
    }
    Vector3 rootPosition = default(Vector3);
    /// <summary>
    /// The squish fraction falls linearly from 1 to 0 across the window. Example: with a duration
    /// of 0.7 and 0.35 elapsed it is 0.5, so each bone sits halfway toward the root. When the time
    /// runs out, both fields return to -1, meaning no window.
    /// </summary>
    public void ApplyToTentacle(Tentacle tentacle, Transform clawTransform, float speed) {
        Vector3 rootDir =(clavicle.position-root.position).normalized;
        
        // Time.deltaTime is added on each call, so calling this more than once per frame shortens
        // the window.
        if(	lerpFromRootDuration > 0f) {
            lerpFromRootTime += Time.deltaTime;
            if(lerpFromRootTime>=lerpFromRootDuration) {
                squishToRootFraction = 0f;
                lerpFromRootDuration = -1f;
                lerpFromRootTime = -1f;	
            } else {
                squishToRootFraction = 1f - lerpFromRootTime/lerpFromRootDuration;
            }
        } else {
            squishToRootFraction = 0f;
        }
        
        if(squishToRootFraction > 0f) {
            rootPosition = root.position;
            tentacle.SetControlledPositions(rootDir,
                                        Vector3.Lerp(rootPosition, rootPosition, squishToRootFraction),
                                        Vector3.Lerp(clavicle.position, rootPosition, squishToRootFraction),
                                        Vector3.Lerp(shoulder.position, rootPosition, squishToRootFraction),
                                        Vector3.Lerp(elbow.position, rootPosition, squishToRootFraction),
                                        Vector3.Lerp(wrist.position, rootPosition, squishToRootFraction),
                                        clawTransform.position,speed);
        } else {
            tentacle.SetControlledPositions(rootDir,
                                        root.position,
                                        clavicle.position,
                                        shoulder.position,
                                        elbow.position,
                                        wrist.position,
                                        clawTransform.position,speed);
        }
    }
    
    float lerpFromRootDuration = -1;
    float lerpFromRootTime = -1f;
    public void LerpFromRoot(float duration) {
        lerpFromRootDuration = duration;
        lerpFromRootTime = 0f;
    }
}
