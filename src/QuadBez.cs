/*
 * Evaluates, differentiates and draws a quadratic Bezier curve from st to en, shaped by ctrl.
 */
using UnityEngine;

[System.Serializable]
public class QuadBez
{
	public Vector3 st;
	public Vector3 en;
	public Vector3 ctrl;

	public QuadBez(){}

	public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
	{
		this.st = st;
		this.en = en;
		this.ctrl = ctrl;
	}

	public Vector3 Interp(float t)
	{
		float omt = 1 - t;
		return omt*omt*st + 2*omt*t*ctrl + t*t*en;
	}

	public Vector3 Velocity(float t)
	{
		// Derivative of Interp, 2(1−t)(ctrl−st) + 2t(en−ctrl), expanded into linear form in t.
		return (2*st-4*ctrl+2*en)*t + 2*ctrl - 2*st;
	}

	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st,ctrl);
		Gizmos.DrawLine(ctrl,en);

		Gizmos.color = Color.white;
		Vector3 prev = st;
		// Approximates the curve from st to en with 20 straight segments.
		for(int i=1;i<=20;i++)
		{
			float pct = (float)i/20.0f;
			Vector3 pt = Interp(pct);
			Gizmos.DrawLine(pt,prev);
			prev = pt;
		}

		Gizmos.color = Color.blue;
		Vector3 curr = Interp(t);
		Gizmos.DrawLine(curr,curr + Velocity(t));
	}
}
