/*
 * Asset holding the per-type settings that BasePickup reads: the type string, audio events and
 * optional particles for start, arrival and blocked pickups, the blocked-pickup scale curve, the
 * grab radius and whether the object is destroyed on pickup.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
		public class BasePickupData : ScriptableObject
		{
				[SerializeField] public string				PickupType	=	string.Empty;
				public FabricAudioEventTrigger	AudioEvent_pickupStartMoving;
				public FabricAudioEventTrigger	AudioEvent_pickupEnterLemmy;

				public ParticleSystem						Particles_pickupStartMoving;
				public ParticleSystem						Particles_pickupEnterLemmy;

				public	AnimationCurve		CantPickupReactionScaleCurve;
				public	FabricAudioEventTrigger	AudioEvent_cantPickupEvent;
				public	ParticleSystem		CantPickupParticles;
	
				[SerializeField] public	float			GrabRadius;
				[SerializeField] public	bool			DestroyOnPickup	=	true;
		}
}
