using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// Draws all tentacles through one skinned renderer, using a mesh built from every tentacle
	/// mesh.
	/// </summary>
	public class LemmyCombinedTentacle : MonoBehaviour 
	{
		private int _numberOfTentacles = 0;
		public Tentacle[] Tentacles;

		private SkinnedMeshRenderer renderer;

		private Mesh combinedMesh;

		void Awake()
		{
			gameObject.AddComponent<SkinnedMeshRenderer>();
			renderer = GetComponent<SkinnedMeshRenderer>();
			OrganizeSceneHierachy.MoveToLemmyGFX(gameObject);
		}

		/// <summary>
		/// Creates the parent object, Does not initialize it.
		/// </summary>
		/// <returns>The parent.</returns>
		/// <param name="tentacleCount">Tentacle count.</param>
		public static LemmyCombinedTentacle Create(int tentacleCount)
		{
			// Only sizes the Tentacles array; CreateBasedOn has to run before the renderer has
			// anything to draw.
			GameObject go = new GameObject("CombinedTentacles");
			go.AddComponent<LemmyCombinedTentacle>();
			LemmyCombinedTentacle tentacleCombinedMesh = go.GetComponent<LemmyCombinedTentacle>();

			go.layer = LayerMask.NameToLayer("LemmyTentacles");

			tentacleCombinedMesh._numberOfTentacles = tentacleCount;
			tentacleCombinedMesh.Tentacles = new Tentacle[tentacleCount];

			return tentacleCombinedMesh;
		}

		/// <summary>
		/// Creates the childobjects based on the prefab provided. Only initializes them.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		public void CreateBasedOn(Tentacle prefab)
		{
			CombineInstance[] combine = new CombineInstance[_numberOfTentacles];
			// Capacity assumes 11 bones per tentacle.
			List<Transform> boneTransforms = new List<Transform>(_numberOfTentacles * 11);

			for (int i = 0; i < combine.Length; ++i)
			{
				Tentacles[i] = Instantiate<Tentacle>(prefab);
				DontDestroyOnLoad(Tentacles[i]);
				
				SkinnedMeshRenderer tentacleRenderer = Tentacles[i].renderer;
				combine[i].mesh = tentacleRenderer.sharedMesh;
				// The tentacle's own renderer is hidden because the combined renderer now draws
				// it.
				tentacleRenderer.gameObject.SetActive(false);

				boneTransforms.AddRange(tentacleRenderer.bones);

			}

			combinedMesh = new Mesh();
			combinedMesh.name = "Tentacle Combined Mesh";
			// Merged into one submesh, so all tentacles share the first tentacle's material.
			combinedMesh.CombineMeshes(combine, true, false);

			combinedMesh.Optimize();

			if(renderer.sharedMesh != null)
			{
				Destroy(renderer.sharedMesh);
			}
			renderer.sharedMesh = combinedMesh;
			// Bones move the tentacles outside the mesh's original bounds, so culling on those
			// bounds would hide them.
			renderer.updateWhenOffscreen = true;

			if (renderer.bones.Length == boneTransforms.Count)
			{
				// This loop is required as combining the mesh changes the bone transforms to the
				// default for the model. If we enable the tentacle we change bone transforms to match
				// where the tentacle is, this makes sure we don't stretch all bone transforms when we 
				// swap the parent bones.
				for (int i = 0; i < boneTransforms.Count; i++)
				{
					boneTransforms[i].position = renderer.bones[i].position;
				}
			}

			renderer.sharedMaterial = Tentacles[0].renderer.sharedMaterial;
			// Bone order must match the order of the combined meshes so each vertex keeps its own
			// bone.
			renderer.bones = boneTransforms.ToArray();
		}
	}
}
