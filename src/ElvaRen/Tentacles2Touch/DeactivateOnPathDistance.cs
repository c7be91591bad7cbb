/*
 * Switches an object on or off by whether its span on the main path overlaps a window around
 * Lemmy's path position. Initialize puts each instance in the static allObjects list.
 * LevelHandler's PositionOnPathUpdater walks that list each frame and calls CheckPathInterval with
 * the window bounds. Objects that have a collider but no rigidbody, or that set
 * forceComponentDisabler, toggle through a ComponentDisabler; others deactivate the whole
 * GameObject.
 */
using System.Collections.Generic;
using Assets.Code.Tentacles2Touch.Core;
using ElvaRen.Framework;
using UnityEngine;


namespace ElvaRen.Tentacles2Touch
{
	public class DeactivateOnPathDistance : PositionOnMainPath, IPreBuildOptimizable
	{
        public static List<DeactivateOnPathDistance> allObjects = new List<DeactivateOnPathDistance>(100);

	    public bool IsDisabled { get; set; }

		public float activeIntervalMin = 0f;
		public float activeIntervalMax;
		public bool destroyWhenBehindLemmy = false;
		private ComponentDisabler componentDisabler;
		private bool useComponentDisabler = false;

		public bool forceComponentDisabler;
        public bool IsInitialized = false;

		protected override void Start ()
		{
			base.Start ();
            Initialize();
		}

	    public void OnPreBuildOptimize()
	    {
            // Runs Initialize at build time so that any needed ComponentDisabler is added and
            // saved with the object. It then clears IsInitialized so that Start initializes again
            // at runtime.
            IsInitialized = false;
            useComponentDisabler = false;
            Initialize();
            IsInitialized = false;
	    }

        private void Initialize()
        {
            if (IsInitialized)
                return;
            IsInitialized = true;

            allObjects.Add(this);

            var collider = GetComponentInChildren<Collider>();
            var rigidBody = GetComponentInChildren<Rigidbody>();

            if ((collider != null && rigidBody == null) || forceComponentDisabler)
            {
                useComponentDisabler = true;
            }
            if (useComponentDisabler || forceComponentDisabler)
            {
                componentDisabler = gameObject.GetComponent<ComponentDisabler>();
                if (componentDisabler == null)
                {
                    componentDisabler = gameObject.AddComponent<ComponentDisabler>();
                }
            }
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            allObjects.RemoveSwapLast(this);
        }

	    public void CheckPathInterval(float pathIntervalMin, float pathIntervalMax)
	    {
	        // Destruction is checked first. With destroyWhenBehindLemmy, an object whose lower
	        // offset falls below the window's low bound is removed for good.
	        if (pathPosition + activeIntervalMin < pathIntervalMin && destroyWhenBehindLemmy)
	        {
	            Destroy(gameObject);
	            return;
	        }
	        // The object is active while [pathPosition+activeIntervalMin,
	        // pathPosition+activeIntervalMax] overlaps the window. For example, pathPosition 500
	        // with interval 0..20 overlaps 300..600 but not 530..830.
	        if (pathPosition + activeIntervalMax > pathIntervalMin && pathPosition + activeIntervalMin < pathIntervalMax)
	        {
	            // The IsDisabled checks make the toggle run only when the state actually changes.
	            if (IsDisabled)
	            {
	                IsDisabled = false;
	                if (useComponentDisabler)
	                {
	                    componentDisabler.EnableComponents();
	                }
	                else
	                {
	                    gameObject.SetActive(true);
	                }
	            }
	        }
	        else
	        {
	            if (IsDisabled == false)
	            {
	                IsDisabled = true;
	                if (useComponentDisabler)
	                {
	                    componentDisabler.DisableComponents();
	                }
	                else
	                {
	                    gameObject.SetActive(false);
	                }
	            }
	        }
	    }
	}

}
