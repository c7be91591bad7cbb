/*
 * Static helpers that draw debug shapes with Debug.DrawLine: a three-axis cross, the twelve edges
 * of a transformed box, a circle made of line segments, and the four side lines of a capsule.
 * Every method is marked Conditional("UNITY_EDITOR"). Calls to them, including the evaluation of
 * their arguments, are therefore dropped from builds where that symbol is not defined. The Cross
 * and Circle overloads that take no duration pass 0, which draws the lines for a single frame.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public static class DrawDebug {
	/* Conditionals */
	[Conditional("UNITY_EDITOR")] // Shortcut to drawing an axis
	public static void Cross(Vector3 center, Color color) {
		DrawDebug.Cross(center, color, 0.0F);
	}
	
	[Conditional("UNITY_EDITOR")] // Shortcut to drawing an axis
	public static void Cross(Vector3 center, Color color, float duration) {
		
		// Each arm is 0.4 units long and reaches 0.2 units to either side of center along x, y and
		// z.
		Debug.DrawLine (center+0.2f*Vector3.left,   center-0.2f*Vector3.left,   color, duration);
		Debug.DrawLine (center+0.2f*Vector3.up,     center+0.2f*Vector3.down,   color, duration);
		Debug.DrawLine (center+0.2f*Vector3.forward,center+0.2f*Vector3.back,   color, duration);
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Box(BoxCollider boxCollider, Color color) {

		Bounds objBounds = new Bounds(boxCollider.center, boxCollider.size);
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Box(Transform tform, Bounds bounds, Color color) {
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Box(Transform tform, Bounds bounds, Color color, float duration) {
		
		// The bounds are read in tform's local space and transformed to world space. Corners A to
		// D walk around the min-z face and E to H walk around the max-z face, in matching order.
		Vector3 pointA = tform.TransformPoint(new Vector3(bounds.min.x,bounds.min.y,bounds.min.z));
		Vector3 pointB = tform.TransformPoint(new Vector3(bounds.max.x,bounds.min.y,bounds.min.z));
		Vector3 pointC = tform.TransformPoint(new Vector3(bounds.max.x,bounds.max.y,bounds.min.z));
		Vector3 pointD = tform.TransformPoint(new Vector3(bounds.min.x,bounds.max.y,bounds.min.z));
		Vector3 pointE = tform.TransformPoint(new Vector3(bounds.min.x,bounds.min.y,bounds.max.z));
		Vector3 pointF = tform.TransformPoint(new Vector3(bounds.max.x,bounds.min.y,bounds.max.z));
		Vector3 pointG = tform.TransformPoint(new Vector3(bounds.max.x,bounds.max.y,bounds.max.z));
		Vector3 pointH = tform.TransformPoint(new Vector3(bounds.min.x,bounds.max.y,bounds.max.z));
		
		// These four lines draw the min-z face, the next four the max-z face, and the last four
		// join each corner to its partner on the other face.
		Debug.DrawLine (pointA,pointB, color, duration);
		Debug.DrawLine (pointB,pointC, color, duration);
		Debug.DrawLine (pointC,pointD, color, duration);
		Debug.DrawLine (pointD,pointA, color, duration);
		
		Debug.DrawLine (pointE,pointF, color, duration);
		Debug.DrawLine (pointF,pointG, color, duration);
		Debug.DrawLine (pointG,pointH, color, duration);
		Debug.DrawLine (pointH,pointE, color, duration);
		
		Debug.DrawLine (pointA,pointE, color, duration);
		Debug.DrawLine (pointB,pointF, color, duration);
		Debug.DrawLine (pointC,pointG, color, duration);
		Debug.DrawLine (pointD,pointH, color, duration);
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Sphere(Vector3 center, float size, Color color) {
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Sphere(Vector3 center, float size, Color color, float duration) {
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Circle(Vector3 center, Quaternion rot, float size, Color color) {
		
		Circle (center, rot, size, color, 0.0F );
		
	}
		
	[Conditional("UNITY_EDITOR")]
	public static void Circle(Vector3 center, Quaternion rot, float size, Color color, float duration) {
		
		// The loop runs i from -180 to 180 inclusive, which is 19 steps of 20 degrees. The last
		// segment, 180 to 200, lies on the first one, -180 to -160, so the ring closes.
		float stepRadians = 20.0F * Mathf.Deg2Rad;
		for (int i = -180; i <= 180; i += 20) {
			
			float arc = Mathf.Deg2Rad * i;
			// The circle lies in the local XY plane, is turned by rot, and has radius size.
			Vector3 point = rot * new Vector3(Mathf.Cos(arc), Mathf.Sin(arc), 0.0F) * size;
			Vector3 next = rot * new Vector3(Mathf.Cos(arc + stepRadians), Mathf.Sin(arc + stepRadians), 0.0F) * size;

			Debug.DrawLine(center+point, center+next, color, duration);
			
		}
		
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Capsule(Vector3[] points, float radius, Color color, float duration) {
		
		
	}
			
	/// <summary>
	/// Draws four straight lines parallel to the segment from point1 to point2. They are offset by
	/// radius along up, down, back and forward only.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public static void Capsule(Vector3 point1, Vector3 point2, float radius, Color color, float duration) {
		    
		// Sides
        Debug.DrawLine(point1+(radius*Vector3.up), point2+(radius*Vector3.up), color, duration);
		Debug.DrawLine(point1-(radius*Vector3.up), point2-(radius*Vector3.up), color, duration);
		Debug.DrawLine(point1+(radius*Vector3.back), point2+(radius*Vector3.back), color, duration);
		Debug.DrawLine(point1-(radius*Vector3.back), point2-(radius*Vector3.back), color, duration);
		
	}

}
