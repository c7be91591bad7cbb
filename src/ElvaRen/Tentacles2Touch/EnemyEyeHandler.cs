/*
 * Provides the mesh and material for each eye position and eye state, and is loaded as a singleton
 * from the resource path in Creator. GetEyeData indexes the per-position array by the integer
 * value of EnemyEyeState, so each array must be ordered to match that enum and have an entry for
 * every state that is used. Otherwise the lookup throws an index exception.
 */
using ElvaRen.Framework;
using System;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class EnemyEyeHandler : MonoRSCSingleton<EnemyEyeHandler, EnemyEyeHandler.Creator> 
	{
		[SerializeField]
		private EnemyEyeData[] leftEyes;
		[SerializeField]
		private EnemyEyeData[] centerEyes;
		[SerializeField]
		private EnemyEyeData[] rightEyes;

		protected override void Awake()
		{
			base.Awake ();
			// Moves the handler into the permanent framework folder of the scene hierarchy.
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public EnemyEyeData GetEyeData(EyePosition eyePosition, EnemyEyeState state)
		{
			switch (eyePosition) {
				case EyePosition.Left : return leftEyes[(int)state];
				case EyePosition.Center : return centerEyes[(int)state];
				case EyePosition.Right : return rightEyes[(int)state];
				// Any position other than the three listed throws, so callers must pass a defined
				// EyePosition.
				default : throw new ArgumentException ("Incorrect EyePosition");
			}
		}

		public struct Creator : SingletonCreator
		{
			string SingletonCreator.ResourcePath { get { return "Core/RSC_EnemyEyeHandler"; } }
		}
		
		
	}

	[Serializable]
	public class EnemyEyeData
	{
		public string name;	
		public Mesh eyeMesh;
		public Material eyeMaterial;
	}
}
