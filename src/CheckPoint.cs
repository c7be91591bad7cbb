/*
 * Marks a spawn point, drawn in the editor as an icon. On Init it caches its nearest position and
 * node on a camera path and disables its spawn camera.
 */
using UnityEngine;
public class CheckPoint: MonoBehaviour
{
	private void OnDrawGizmos() 
	{
		Gizmos.color = Color.Lerp(Color.green, new Color(0,0,0,0), 0.3f );
		Gizmos.DrawIcon( transform.position, "icon_level_start" );
	}
	
	public Transform[] AttachTentacles;
	public Camera SpawnCamera;

	public CurveNode camPathNode;
	public float	 camPathPosition;
    
    public void Init(CurveNodePath cameraPath) {;
        camPathPosition = cameraPath.GetClosestPathPosition(transform.position);
        camPathNode     = cameraPath.NodeAtDistance(camPathPosition);
        SpawnCamera.enabled = false;
    }
}
