/*
 * Static helpers deliver damage as a TakeDamage message, so any component on the target with that
 * method receives it. ExplosionDamage hits each collider in a sphere once. Explosions started
 * while another is running share the same list of objects already hit, so a chain of explosions
 * damages each object only once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base damager class does not really only deal with damaging things.
/// It provides methods to damage things but also to handle special cases like explosions.
/// that affect more then a single thing.
/// </summary>
public class BaseDamager : MonoBehaviour
{
    /// <summary>
    /// Objects already damaged by the outermost explosion still in progress.
    /// </summary>
    static List<GameObject> explodedDuringThisExplosion = new List<GameObject>();
    static bool explosionInProgress = false;

    protected void Damage<T>(GameObject target, T damageData) where T : IDamageData
    {
        DamageFromTo(gameObject, target, damageData);
    }

    public static void ExplosionDamage<T>(GameObject dealer, T damageData, Vector3 position, float radius, LayerMask layerMask) where T : IDamageData
    {
        // Records whether this call is nested; only the outermost call clears the flag and the
        // list.
        var inProgress = explosionInProgress;
        explosionInProgress = true;
        var targets = Physics.OverlapSphere(position, radius, layerMask);
        for (int i = 0; i < targets.Length; i++)
        {
            // The dealer is skipped so that an explosion does not damage its source.
            if (targets[i].gameObject == dealer.gameObject) continue;
            if (explodedDuringThisExplosion.Contains(targets[i].gameObject)) continue;
            explodedDuringThisExplosion.Add(targets[i].gameObject);
            var cloned = damageData;
            // The normal points from the blast center out to this target.
            cloned.Normal = (targets[i].transform.position - position).normalized;
            DamageFromTo(dealer, targets[i].gameObject, cloned);
        }
        if (!inProgress)
        {
            explosionInProgress = false;
            explodedDuringThisExplosion.Clear();
        }

    }

    public static void DamageFromTo<T>(GameObject dealer, GameObject target, T damageData) where T : IDamageData
    {
        // Null or destroyed targets are skipped, and a target with no receiver is allowed.
        if (target)
        {
            target.SendMessage("TakeDamage", damageData, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Averages the contact normals: (0,1,0) and (1,0,0) sum to (1,1,0) and normalize to about
    /// (0.71,0.71,0). With no contacts the normal stays zero.
    /// </summary>
    public static void AverageContact<T>(ContactPoint[] contacts, ref T damageData) where T : IDamageData
    {
        damageData.Normal = Vector3.zero;
        for (int i = 0; i < contacts.Length; i++)
        {
            damageData.Normal += contacts[i].normal;
        }
        damageData.Normal = damageData.Normal.normalized;
    }
}
