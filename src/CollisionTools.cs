/*
 * Static physics query helpers built on Unity's raycasts and sphere casts. They approximate shapes
 * the engine does not cast directly: a star of rays or spheres around a point, a sphere swept at
 * several growing radii, and a cone built from short sphere-cast segments. The Star and Onion
 * casts report the closest hit they find. PseudoConeCast returns the first hit and draws a debug
 * line to it.
 */
using System.Collections.Generic;

using UnityEngine;

public class CollisionTools {
	
	public enum RaycastOnSphereSamples {
		forwardBackUpDownRightLeft6,
		forwardBackUpDownRightLeft14,
		forwardBackUpDownRightLeft24,
		geoSphere4, geoSphere12, geoSphere36 
	}
	
	static readonly Vector3[] 
		forwardBackUpDownRightLeft6 = new Vector3[]{
		new Vector3(1,0,0), new Vector3(-1, 0,0), new Vector3(0, 1,0), new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1)};
		
	/// <summary>
	/// The point is the mean of all contact points, but the normal is only summed and then
	/// normalized, so each contact's normal counts equally toward the final direction.
	/// </summary>
	public static void AverageContact(ContactPoint[] contacts, out Vector3 point, out Vector3 normal){
		point = Vector3.zero;
		normal = Vector3.zero;
		for (int i=0; i<contacts.Length; i++){
			point += contacts[i].point;
			normal += contacts[i].normal;
		}
		point /= contacts.Length;
		normal.Normalize();
	}
	
	/// <summary>
	/// Casts one ray along each of the six axis directions in forwardBackUpDownRightLeft6, turned
	/// by rotation. Every hit is appended to rhList, which is not cleared first. The method returns
	/// true if at least one ray hit.
	/// </summary>
	public static bool RaycastOnSphere(Vector3 origin, float radius, List<RaycastHit> rhList, RaycastOnSphereSamples samples, LayerMask layerMask, Quaternion rotation){
		
		bool ret = false;
		RaycastHit hit;

		foreach (Vector3 item in forwardBackUpDownRightLeft6) {
			Vector3 direction = rotation * item;
			if (Physics.Raycast(origin, direction, out hit, radius, layerMask)) {
				ret = true;
				rhList.Add(hit);
			}
		}
		return ret;
		
	}
	
	static Vector3[] StarDirections = new Vector3[]{
	Vector3.forward,
	Vector3.back,
	Vector3.up,
	Vector3.down,
	Vector3.left,
	Vector3.right,
	(Vector3.forward + Vector3.up).normalized,
	(Vector3.forward + Vector3.down).normalized,
	(Vector3.forward + Vector3.left).normalized,
	(Vector3.forward + Vector3.right).normalized,
	(Vector3.back + Vector3.up).normalized,
	(Vector3.back + Vector3.down).normalized,
	(Vector3.back + Vector3.left).normalized,
	(Vector3.back + Vector3.right).normalized
	};
	
	/// <summary>
	/// Returns false at once when nothing overlaps the sphere. Otherwise it sweeps spheres of
	/// growing radius and stops at the first shell that hits anything. With radius 1 and
	/// onionLayers 4, the shells are 0.25, 0.5, 0.75 and 1.0.
	/// </summary>
	public static bool OnionCast(Vector3 position, float radius, Vector3 direction, out RaycastHit hit, float distance, LayerMask layerMask, int onionLayers){
		RaycastHit item = new RaycastHit();
		hit = item;
		
		if (!Physics.CheckSphere(position, radius, layerMask))
			return false;
		
		float onionInterval = radius / onionLayers;
		item.distance = float.MaxValue;
		
		for (int i=0; i<onionLayers; i++){
			RaycastHit[] casts = Physics.SphereCastAll(position, onionInterval * (i+1), direction, distance, layerMask);
			for (int j=0; j<casts.Length; j++){
				// Keeps the closest hit across the shell's results; item.distance starts at
				// float.MaxValue so the first valid hit always wins.
				if (casts[j].collider != null && casts[j].distance < item.distance){
					item = casts[j];
					// Sphere casts report a zero point for colliders already overlapping at the
					// start. A point is then made up on the line toward the collider's transform,
					// at the current shell radius.
					if (item.point == Vector3.zero){
						item.point = position + (casts[j].collider.transform.position - position).normalized * onionInterval * (i+1);
						item.distance = onionInterval * (i+1);
					}
				}
			}
			
			if (casts.Length>0) {
				hit = item;
				return true;
			}
		}	

		return false;
	}
	
	/// <summary>
	/// Sphere-casts along the 14 StarDirections (axes plus diagonals) with a quarter of radius as
	/// sphere size and radius as length. It keeps the shortest hit, so radius 2 sweeps 0.5-radius
	/// spheres out to distance 2.
	/// </summary>
	public static bool StarCast(Vector3 position, float radius, out RaycastHit hit, LayerMask layerMask){
		RaycastHit item = new RaycastHit();
		hit = item;
		
		float smallestDistance = float.MaxValue;

		for (int i=0; i<StarDirections.Length; i++) {
			if (Physics.SphereCast(position, radius * 0.25f, StarDirections[i], out item, radius, layerMask)){
				if (item.distance < smallestDistance){
					smallestDistance = item.distance;
					hit = item;
				}
			}
		}
		// hit keeps its empty default when no cast succeeds, so a null collider here means nothing
		// was found.
		if (hit.collider != null) {
			return true;
		}
		
		return false;
	}
	

	/// <summary>
	/// Splits the cone into checks consecutive segments along direction, each sphere-cast at
	/// onionLayers radii from small to full. The cast stops at the first segment and layer that
	/// hits.
	/// </summary>
	public static bool PseudoConeCast(Vector3 position, float startRadius, float endRadius, Vector3 direction, out RaycastHit hit, float distance, LayerMask layerMask, int checks, int onionLayers){
		RaycastHit item = new RaycastHit();
		hit = item;

		
		// With startRadius 0, endRadius 1, checks 4 and distance 8, each step adds 0.25 to the
		// radius and 2 to the distance. Segment i starts 2*i along the direction with a full
		// radius of 0.25*(i+1).
		float checkDelta = (endRadius - startRadius) / checks;
		float distanceDelta = distance / checks;
	
		Vector3 distanceVector = distanceDelta * direction.normalized;
		
		float onionInterval = 1.0f / onionLayers;
		
		bool foundHit = false;
		
		for (int i=0; i<checks; i++){
			if (foundHit) break;
			
			float startingRadius = startRadius + checkDelta * (i+1);
			for (int j=0; j<onionLayers; j++){
				if (foundHit) break;
				// For j from 0, the cast radius is startingRadius*(j+1)/onionLayers, so thin
				// spheres are tried before the full-width one in each segment.
				if (Physics.SphereCast(position + distanceVector * i, startingRadius * (j+1) * onionInterval, direction, out item, distanceDelta, layerMask)){
					if (!foundHit || item.distance < hit.distance){
						hit = item;
					}
					foundHit = true;
				}
			}
		}
		
		if (foundHit)
			Debug.DrawLine(position, hit.point, Color.cyan, 10);
		
		return foundHit;
		
	}
}
