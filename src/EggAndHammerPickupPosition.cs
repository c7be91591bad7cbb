/*
 * Holds three force flags and draws its position as a green gizmo sphere of radius 4.
 */
using UnityEngine;

public class EggAndHammerPickupPosition : MonoBehaviour
{
    public bool forceHammerHere;

    public bool forceEggHere;

    public bool forceReviveTokenHere;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 4);
    }
}
