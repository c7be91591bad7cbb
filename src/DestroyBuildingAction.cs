/*
 * On activation, pushes each collider's Rigidbody on the Default layer within 30 units outward
 * with an explosion force from this object's position. Afterwards it deactivates this object.
 */
using UnityEngine;

public class DestroyBuildingAction : BaseAction
{
 
    protected override void DoOnActivate()
    {

        Debug.Log("BAM");
        base.DoOnActivate();
        Debug.Log("SMASH!");
        Collider[] colliders = Physics.OverlapSphere(transform.position, 30f, 1 << LayerMask.NameToLayer("Default"));

        foreach (Collider col in colliders)
        {
            if (col.GetComponent<Rigidbody>() != null) {
                col.GetComponent<Rigidbody>().AddExplosionForce(10000, transform.position, 200);
            }

        }
        gameObject.SetActive(false);
       

    }

}
