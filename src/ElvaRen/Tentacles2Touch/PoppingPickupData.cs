/*
 * Asset of PoppingPickup settings: curves for rotation over the lifetime and for the pop rise and
 * scale, optional particles and audio events for popping and expiring, and the distance at which
 * the pickup appears.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class PoppingPickupData : ScriptableObject
	{
		public	AnimationCurve		RotationPeriodCurve;
		public	AnimationCurve		PopCurve;
		public	AnimationCurve		PopScaleCurve;
		public	ParticleSystem		PopParticles;
		public	ParticleSystem		ExpireParticles;
		public	FabricAudioEventTrigger	PopAudioEvent;
		public	FabricAudioEventTrigger	ExpireAudioEvent;
		public	float				PopUpRadius	=	20;
	}
}
