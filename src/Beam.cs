/*
 * Beam that grows from nothing to full length over timeToShootout seconds after Fire, stretching
 * its graphics and capsule trigger along local Z. Update advances the growth and the one-second
 * damage cooldown. OnTriggerStay damages Lemmy only while isActive is set and the cooldown has run
 * out. Stop clears isActive, hides the mesh and shrinks the collider.
 */
using UnityEngine;

public class Beam : MonoBehaviour
{
    public bool isActive;
    public float timeToShootout = 0.5f;
    public float length = 50.0f;
    public float width = 5.0f;
    public int damage = 100;
    public AnimationCurve shootoutCurve;
    public GameObject LineGraphics;

    SkinnedMeshRenderer meshRenderer;
    CapsuleCollider capsuleCollider;
    float currentLength;
    float progress;
    float invulnerableTimeLeft;

    public FabricAudioEventTrigger beamOnAudio;
    public FabricAudioEventTrigger beamOffAudio;

    void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        meshRenderer.enabled = false;
        // A near-zero height keeps the trigger practically empty until the beam grows.
        capsuleCollider.height = .001f;
        capsuleCollider.radius = width / 2.0f;
        capsuleCollider.center = new Vector3(0, 0, length / 2.0f);
    }

    public void Fire()
    {
        isActive = true;
        meshRenderer.enabled = true;
        LineGraphics.transform.localScale = new Vector3(1, 1, 0.001f);
        progress = 0;
        currentLength = 0;
        invulnerableTimeLeft = 0;

        beamOnAudio.PostEvent();
    }

    public void Update()
    {
        if (progress < 1)
        {
            // Progress runs from 0 to 1 over timeToShootout seconds; at 0.5 seconds and 60 fps it
            // gains about 0.033 per frame, and it may pass 1 slightly on the last step.
            progress += Time.deltaTime * (1 / timeToShootout);
            currentLength = (shootoutCurve.Evaluate(progress) * length);
        }

        // Graphics scale 0.005 per unit of length, so the full 50-unit beam has a Z scale of 0.25.
        LineGraphics.transform.localScale = new Vector3(1, 1, currentLength * .005f);

        capsuleCollider.height = currentLength + 0.01f;
        // The center sits at half the length, so the capsule reaches from the origin forward.
        capsuleCollider.center = new Vector3(0, 0, currentLength / 2.0f);
        invulnerableTimeLeft -= Time.deltaTime;
    }

    public void Stop()
    {
        isActive = false;
        meshRenderer.enabled = false;
        capsuleCollider.height = 0.001f;

        beamOffAudio.PostEvent();
    }

    public void OnTriggerStay(Collider other)
    {
        if (isActive && invulnerableTimeLeft < 0 && other.gameObject == Lemmy.Instance.gameObject)
        {
            // The push normal points from the beam's origin toward Lemmy.
            Vector3 normal = Lemmy.Instance.transform.position - transform.position;
            normal.Normalize();
            BaseDamager.DamageFromTo(gameObject, other.gameObject, new DamageData(gameObject, normal, damage));
            // One second of cooldown before the next hit; Update counts it down.
            invulnerableTimeLeft = 1;
        }
    }
}
