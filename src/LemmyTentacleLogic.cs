/*
 * Owns the tentacle tips and the single claw. Awake builds them from the equipped gear tentacle
 * prefab and the claw prefab. Death and spawn messages hide and show them. Each physics step adds
 * the pulls of the connected tips into one force on the rigidbody, steering it back toward the
 * main path near walls. Callers choose a tip to fire with GetNextTentacle or a claw with
 * GetAvailableClaw, while ShootTentaclesAtTransforms fires tips straight at given targets.
 */
using ElvaRen.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using System.Linq;
using Object = UnityEngine.Object;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class LemmyTentacleLogic : MonoBehaviour
{
    public GameObject body;
    public GameObject clawRoot;

    public Transform eyeEndLocation;
    public Transform chewLocation;

    /// <summary>
    /// Sets both the size of the combined tentacle and the number of tips. It is read only once, in
    /// Awake.
    /// </summary>
    public int tentacleCount = 3;
    private List<TentacleTip> tentacleTips = new List<TentacleTip>();
    private List<Claw> claws = new List<Claw>();
    public LemmyMaterialAnimator materialAnimator;
    private LemmyCombinedTentacle combinedTentacles;
    public LemmyCombinedTentacle combinedClawTentacles;

    public Material clawTentacleMaterial;

    public Tentacle clawTentaclePrefab;
    private Claw theOneClaw;

    [SerializeField]
    private PositionOnMainPath m_pathPosition;
    /// <summary>
    /// While true, GetAvailableClaw returns null no matter what state the claws are in.
    /// </summary>
    private bool m_clawDisabled;

    public void DisableClaw()
    {
        m_clawDisabled = true;
    }

    public void EnableClaw()
    {
        m_clawDisabled = false;
    }

    void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        MessageSystem.Register<ShootTentaclesAtTransforms>(ShootTentaclesAtTransforms, gameObject);
        MessageSystem.Register<LemmyDeath>(LemmyDeath, gameObject);
        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
        MessageSystem.Register<ReleaseAllTentacles>(ReleaseAllTentacles, gameObject);

        m_pathPosition = GetComponent<PositionOnMainPath>();

        // The vanity defaults are checked before GearTentacle is read, so the cast below has an
        // equipped item to read from.
        SessionHandler.Instance.CheckVanityDefaults();
        var prefab = (LemmyVanityItemsHandler.Instance
            .GearTentacle.VanityEffect as VanityEffectTentacle).Tentacle;

        combinedTentacles = LemmyCombinedTentacle.Create(tentacleCount);
        // Nine claw tentacles are created, but only index 0 is attached to a claw below.
        combinedClawTentacles = LemmyCombinedTentacle.Create(9);

        combinedTentacles.CreateBasedOn(prefab);
        combinedClawTentacles.CreateBasedOn(clawTentaclePrefab);

        for (int i = 0; i < tentacleCount; i++) {
            // Tip i is paired with combined tentacle i. ApplyTentacleToTips keeps this same index
            // pairing.
            var tip = TentacleTip.Create(body.transform, combinedTentacles.Tentacles[i]);
            tentacleTips.Add(tip);
        }

        theOneClaw = Claw.Create(clawRoot.transform, this, combinedClawTentacles.Tentacles[0]);
        claws.Add(theOneClaw);
    }

    private void LemmyDeath(LemmyDeath message)
    {
        HideTentacles();
    }

    public void HideTentacles()
    {
        for (int i = 0; i < tentacleTips.Count; i++) {
            // Unlike HideTipsAndClawsInBody, this deactivates the objects outright instead of
            // asking each tip or claw to retract.
            tentacleTips[i].tentacle.gameObject.SetActive(false);
        }

        combinedTentacles.gameObject.SetActive(false);
        theOneClaw.gameObject.SetActive(false);
    }

    internal void ResetRigs()
    {
        for (int i = 0; i < claws.Count; i++) {
            claws[i].ResetRig();
        }
    }

    private void LemmySpawned(LemmySpawned message)
    {
        ShowTentacles();
    }

    public void ShowTentacles()
    {
        combinedTentacles.gameObject.SetActive(true);
        for (int i = 0; i < tentacleTips.Count; i++) {
            tentacleTips[i].tentacle.gameObject.SetActive(true);
        }

        theOneClaw.gameObject.SetActive(true);
    }

    public void HideTipsAndClawsInBody()
    {
        for (int i = 0; i < tentacleTips.Count; i++) {
            tentacleTips[i].HideInBody();
        }

        for (int i = 0; i < claws.Count; i++) {
            claws[i].HideInBody();
        }
    }

    public void PopOutClaw()
    {
        theOneClaw.Reappear();
    }

    void FixedUpdate()
    {
        EvaluateTentacleConnectionForce();
    }

    private void ReleaseAllTentacles(ReleaseAllTentacles message)
    {
        for (int i = 0; i < tentacleTips.Count; i++) {
            // Only busy tips are sent back to idle; tips that are already available are left
            // alone.
            if (!tentacleTips[i].isAvailable) {
                tentacleTips[i].ToIdle();
            }
        }
    }

    void EvaluateTentacleConnectionForce()
    {
        Vector3 force = Vector3.zero;
        Vector3 firstShotForce = Vector3.zero;
        Vector3 lastShotForce = Vector3.zero;

        // A value of -1 means no connected tip has been seen yet.
        float firstTime = -1f;
        float lastTime = -1f;

        for (int i = 0; i < tentacleTips.Count; i++)
        {
            if (tentacleTips[i].isConnected)
            {
                Vector3 newForce = tentacleTips[i].GetConnectionForce(transform.position, Time.fixedDeltaTime);

                // After the loop, firstShotForce belongs to the tip with the smallest
                // connectionTime and lastShotForce to the one with the largest.
                if (firstTime == -1f || tentacleTips[i].connectionTime < firstTime)
                {
                    firstTime = tentacleTips[i].connectionTime;
                    firstShotForce = newForce;
                }

                if (lastTime == -1f || tentacleTips[i].connectionTime > lastTime)
                {
                    lastTime = tentacleTips[i].connectionTime;
                    lastShotForce = newForce;
                }

                force += newForce;
            }
        }

        // Each emphasis value e adds (e − 1) times one chosen tip's force. So e = 1 leaves the sum
        // unchanged and e = 2 counts that tip twice. With a single connected tip, both terms apply
        // to that tip.
        force += (TweakableData.Instance.emphasizeLastShotTentacle - 1f) * firstShotForce;
        force += (TweakableData.Instance.emphasizeFirstShotTentacle - 1f) * lastShotForce;

        RaycastHit hit;
        // Casts up to 10 units along the pull using the allWalls mask. On a hit, the pull is cut to
        // 75% and an equal-size push toward the main path position is added.
        if (Physics.Raycast(transform.position, force.normalized, out hit, 10f, TweakableData.allWalls))
        {
            force *= 0.75f;

            // For example, a pull of (100,0,0) becomes (75,0,0), and then 75 units along the
            // normalized direction to the path point are added.
            Vector3 dir = (m_pathPosition.CurrentWorldPosition() - transform.position).normalized;
            force += dir * force.magnitude;
        }

        // If no tip is connected, the force applied here is zero.
        GetComponent<Rigidbody>().AddForce(force);
    }

    /// <summary>
    /// Returns the first available tip at once. Otherwise it returns the connected tip with the
    /// largest connectionTime, then the shooting tip with the largest shootingTime. It returns null
    /// only when every tip is neither available, connected nor shooting.
    /// </summary>
    public TentacleTip GetNextTentacle() {
        float oldestTime = -1f;
        // The indices are stored as floats, checked against -1, and cast back to int when used.
        float firstOldestIndex = -1;

        float shootingTime = -1f;
        float firstShootinIndex = -1;

        for (int i = 0; i < tentacleTips.Count; i++) {
            if (tentacleTips[i].isAvailable) {
                return tentacleTips[i];
            }

            if (tentacleTips[i].isConnected) {
                if (oldestTime == -1f || tentacleTips[i].connectionTime > oldestTime) {
                    oldestTime = tentacleTips[i].connectionTime;
                    firstOldestIndex = i;
                }
            }

            if (tentacleTips[i].isShooting) {
                if (shootingTime == -1f || tentacleTips[i].shootingTime > shootingTime) {
                    shootingTime = tentacleTips[i].shootingTime;
                    firstShootinIndex = i;
                }
            }
        }

        if (firstOldestIndex != -1) {
            return tentacleTips[(int)firstOldestIndex];
        }

        if (firstShootinIndex != -1) {
            return tentacleTips[(int)firstShootinIndex];
        }

        return null;
    }

    public Claw GetAvailableClaw()
    {
        if (m_clawDisabled)
        {
            return null;
        }

        // Claws are scanned in list order and the first available one wins. Currently the list
        // holds only theOneClaw.
        for (int i = 0; i < claws.Count; i++)
        {
            if (claws[i].isAvailable)
            {
                return claws[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as any claw is shooting for a target.
    /// </summary>
    public bool IsShootingClaw()
    {
        for (int i = 0; i < claws.Count; i++)
        {
            if (claws[i].isShootingForTarget)
            {
                return true;
            }
        }

        return false;
    }

    public void ShootTentaclesAtTransforms(ShootTentaclesAtTransforms message)
    {
        var transforms = message.Tentacles;
        for (int i = 0; i < transforms.Length; i++)
        {
            // Targets beyond the number of tips are ignored. If there are fewer targets than tips,
            // the later tips are not fired.
            if (i >= tentacleTips.Count)
            {
                break;
            }

            // The shot direction is the unnormalized offset from this position to the target, so
            // its length equals the distance.
            tentacleTips[i].Shoot(transforms[i].position - transform.position, transform.position);
        }
    }

    public void ApplyTentacleToTips(Tentacle tentaclePrefab) {
        // The combined tentacle is rebuilt first, so Tentacles[i] refers to the new pieces before
        // each tip swaps onto them.
        combinedTentacles.CreateBasedOn(tentaclePrefab);

        for (int i = 0; i < tentacleTips.Count; i++) {
            tentacleTips[i].ChangeTentacle(tentaclePrefab, combinedTentacles.Tentacles[i]);
        }
    }
}
