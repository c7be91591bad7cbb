/*
 * Keeps track of where a target transform lies along the camera system's main path. It does this
 * through a CurveNodePathTraverser, created on first use, that snaps to the path point closest to
 * a world position. PositionOnMainPathBatcher runs every registered instance from a single Update,
 * and only once the path handler is loaded and has a main path. A main-path reset message or a
 * spawn rebinds the traverser to the current path and snaps at once. The Current* accessors and
 * pathPosition return the result of the most recent snap.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElvaRen.Tentacles2Touch
{
    public class PositionOnMainPath : BatchedBehavior<PositionOnMainPathBatcher, PositionOnMainPath>
    {
        /// <summary>
        /// A negative value turns off periodic re-snapping. 0 re-snaps on every batch update, and 2
        /// re-snaps on every third.
        /// </summary>
        public int updatePathPositionFrameSkip = -1;

        private int frameCounter;

        public Transform _target;

        private CurveNodePathTraverser _traverser;

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Uses this object's own transform when no target has been assigned.
        /// </summary>
        public Transform target { get { return _target == null ? transform : _target; }}

        public float pathPosition {get{ return traverser.pathPosition;}}

        /// <summary>
        /// Built from CameraPathHandler.Instance.MainPath on first access. Reading pathPosition or
        /// any Current* accessor therefore needs the handler to exist.
        /// </summary>
        public CurveNodePathTraverser traverser
        {
            get
            {
                if (this._traverser == null)
                {
                    this.CreateTraverser();
                }
                return this._traverser;
            }
        }

        protected virtual void Start()
        {
            MessageSystem.Register<OnMainPathReset>(OnMainPathReset, this.gameObject);
        }

        private void CreateTraverser()
        {
            this._traverser = new CurveNodePathTraverser(CameraPathHandler.Instance.MainPath);
            this._traverser.FindClosestFromWorldPosition(target.position);
        }

        void OnMainPathReset(OnMainPathReset message)
        {
            traverser.SetNewPath(CameraPathHandler.Instance.MainPath);
            UpdatePositionNow();
        }

        void OnSpawned()
        {
            traverser.SetNewPath(CameraPathHandler.Instance.MainPath);
            UpdatePositionNow();
        }

        public void BatchUpdate()
        {
            if (updatePathPositionFrameSkip >= 0)
            {
                frameCounter++;
                // Example with a skip of 2: the counter goes 1, 2, 3. At 3 it exceeds 2, so it
                // resets to 0 and snaps, giving one snap per three calls.
                if (frameCounter > updatePathPositionFrameSkip)
                {
                    frameCounter = 0;
                    traverser.FindClosestFromWorldPosition(target.position);
                }
            }
        }

        public void UpdatePositionNow()
        {
            traverser.FindClosestFromWorldPosition(target.position);
        }

        public Vector3 CurrentWorldPosition()
        {
            return traverser.CurrentWorldPosition();
        }

        public Quaternion CurrentWorldRotation()
        {
            return traverser.CurrentWorldRotation();
        }

        public Vector3 CurrentPathDirection()
        {
            return traverser.CurrentPathDirection(0f);
        }

        /// <summary>
        /// Runs in play mode only. It rebuilds the traverser when it has no active node, then draws
        /// a white line from the tracked position to its path point.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!Application.isPlaying) return;

            if(traverser.activeNode == null)
            {
                CreateTraverser();
            }

            Gizmos.color = Color.white;
            if (target != null)
            {
                Gizmos.DrawLine(target.position, traverser.pathWorldPosition);
            }
            else
            {
                Gizmos.DrawLine(transform.position, traverser.pathWorldPosition);
            }
        }
    }

    public class PositionOnMainPathBatcher : BatchUpdater<PositionOnMainPathBatcher, PositionOnMainPath>
    {
        void Update()
        {
            // No instance re-snaps until the path handler is loaded and exposes a main path.
            if (CameraPathHandler.IsLoaded && CameraPathHandler.Instance.MainPath != null)
            {
                count = batched.Count;
                for (i = 0; i < count; i++)
                {
                    batched[i].BatchUpdate();
                }
            }
        }
    }
}
