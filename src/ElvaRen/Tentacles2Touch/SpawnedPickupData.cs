/*
 * Asset of SpawnedPickup settings: the burst and flight curves and the range its random flight
 * time is drawn from.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
		public class SpawnedPickupData : ScriptableObject
		{
				public	AnimationCurve ExplodeCurve;
				public	AnimationCurve ToLemmyCurveCurve;
				public	float DurationMin	=	0.7f;
				public	float DurationMax	=	1.1f;
		}
}
