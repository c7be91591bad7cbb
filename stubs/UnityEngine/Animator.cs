// Stand-in for the engine's Mecanim Animator: no state machine runs; it keeps the parameters, layer weights and
// the state last played, and reports that state.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class Avatar : Object
	{
		public bool isValid { get; set; } = true;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, AnimatorStateInfo> current = new Dictionary<int, AnimatorStateInfo>();

		/// <summary>A blank placeholder avatar, as on a rigged model; valid.</summary>
		public Avatar avatar { get; set; } = new Avatar();
		public int layerCount { get { return 1; } }

		/// <summary>A fixed 32-bit FNV-1a hash of the name.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
				hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(int id) { return parameters.TryGetValue(id, out object v) ? (float)v : 0f; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
		public void Play(int stateNameHash) { Play(stateNameHash, 0); }
		public void Play(int stateNameHash, int layer) { current[layer] = new AnimatorStateInfo { nameHash = stateNameHash, length = 1f }; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return current.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : new AnimatorStateInfo();
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}
}
