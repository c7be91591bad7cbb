/*
 * Registers each pool in a static map under its serialized key so callers can fetch it with
 * GetPool. Pop hands out a stored copy of the prefab, instantiating one under the holder object
 * when the list is empty; Push reparents an item under the holder and stores it again. Only the
 * pool that registered a key removes it on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ElvaRen.Framework {

	public class StaticPooler : MonoBehaviour
	{
		private static readonly Dictionary<string, StaticPooler> pools = new Dictionary<string, StaticPooler>();

		[SerializeField]
		private GameObject _prefabToPool;
		public GameObject PooledPrefab { get { return _prefabToPool; } }
		Transform PrefabTransform { get; set; }

		[SerializeField]
		private GameObject _goPool;
		[SerializeField]
		private int _poolSize;
		[SerializeField]
		private string _key;
		[SerializeField]
		private List<GameObject> _pool=new List<GameObject>();

		public static StaticPooler GetPool(string key)
		{
			StaticPooler pooler;
			pools.TryGetValue(key, out pooler);
			return pooler;
		}

		void Awake()
		{
			// Dictionary.Add throws if another pool already registered this key.
			pools.Add(_key, this);
			PrefabTransform = _prefabToPool.transform;
		}

		void OnDestroy()
		{
			StaticPooler registered;
			if (pools.TryGetValue(_key, out registered) && registered == this)
				pools.Remove(_key);
		}

		public GameObject Pop()
		{
			if(_pool.Count==0)
			{
				CreateItem();
			}
			// After CreateItem the list holds at least one item, so RemoveLast never runs on an
			// empty list.
			return _pool.RemoveLast();
		}

		IEnumerator DisableAfterTime()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			_goPool.SetActive(false);
		}

		public GameObject Pop(Transform newParent)
		{
			GameObject pop = Pop();
			pop.transform.parent = newParent;
			return pop;
		}

		public GameObject Pop(Transform newParent, bool copyTransform)
		{
			GameObject pop = Pop(newParent);
			// Copies the prefab's local position, scale and rotation so the item sits under
			// newParent with the prefab's own local offsets.
			if (copyTransform){
				Transform popTransform = pop.transform;
				popTransform.localPosition = PrefabTransform.localPosition;
				popTransform.localScale = PrefabTransform.localScale;
				popTransform.localRotation = PrefabTransform.localRotation;
			}
			return pop;
		}

		public void Push(GameObject item)
		{
			item.transform.parent = _goPool.transform;
			_pool.Add(item);
		}

		private void CreateItem()
		{
			var item = GameObject.Instantiate(_prefabToPool) as GameObject;
			item.transform.parent = _goPool.transform;
			_pool.Add(item);
		}
	}
}
