/*
 * Keeps, per prefab transform instance ID, an array of every component in that prefab's hierarchy,
 * including inactive children. As a singleton it moves its own GameObject into the permanent
 * framework folder on Awake. A prefab passed again keeps its first snapshot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Framework
{
    /// <summary>
    /// This class keeps references to the components of prefab assets.
    /// </summary>
    public class PrefabReferenceKeeper : MonoSingleton<PrefabReferenceKeeper>
    {
        private readonly Dictionary<int, TransformReferences> referenceses = new Dictionary<int, TransformReferences>();

        public PrefabReferenceKeeper()
        {

        }

        protected override void Awake()
        {
            base.Awake();

            OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        }

        public void KeepReferences(Transform prefab)
        {
            // Keyed by the transform's instance ID, so a repeated call for the same prefab keeps
            // the snapshot taken first.
            if (!referenceses.ContainsKey(prefab.GetInstanceID()))
            {
                referenceses.Add(prefab.GetInstanceID(), new TransformReferences(prefab));
            }
        }

        private class TransformReferences
        {
            private Component[] behaviors;

            public TransformReferences(Transform parentTransform)
            {
                // Passing true includes components on inactive children.
                behaviors = parentTransform.GetComponentsInChildren<Component>(true);
            }
        }
    }
}
