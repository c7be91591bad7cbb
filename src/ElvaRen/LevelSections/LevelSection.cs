/*
 * Tracks one placed piece of the level against the player figure, Lemmy.Instance, as it moves
 * along a shared main path. Each frame Update compares Lemmy's path position with this section's
 * start and end, and moves through three states (entered, exited forward, backtracked) held in two
 * flags. Entering makes this the static CurrentSection, notifies children and the message system,
 * blends render settings and picks a camera controller. Start runs Initialize before anything
 * else, so the entry and path position exist before children or the loader see the section.
 * ResetSection and the BeforeLemmySpawned message clear both flags so the section can be entered
 * again.
 */
using UnityEngine;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using System;
using System.Collections.Generic;
using Assets.Code.Tentacles2Touch.Core;

namespace ElvaRen.LevelSections
{
	public class LevelSection : MonoBehaviour, IPreBuildOptimizable {

        /// <summary>
        /// Shared by all sections. Assign it through the CurrentSection property, whose setter also
        /// updates CurrentSectionID.
        /// </summary>
        static private LevelSection _currentSection;
        static public string CurrentSectionID { get; private set; }

		public LevelSectionDatabaseEntry databaseReference;

		public RenderAndEffectSettings renderSettings;

		public BaseCameraController defaultCamController;
		[SerializeField] private BaseCameraController _backtrackCamController;

		public PositionOnMainPath positionOnMainPath;

		public CameraNode startNode;
		public CameraNode endNode;

		[HideInInspector]
		public LevelSection nextSection;

		/// <summary>
		/// Set once Lemmy passes this section's start. ExitSectionBack, ResetSection and
		/// BeforeLemmySpawned clear it again.
		/// </summary>
		private bool _enterSectionDispatched;
		/// <summary>
		/// Set once Lemmy passes the end node. Only ResetSection and BeforeLemmySpawned clear it;
		/// BacktrackIntoSection does not.
		/// </summary>
		private bool _exitSectionForward;

		// editor save info
		public string savedBy;
		public string _lastTimeSaved;
		[HideInInspector]
		public float difficulty;
		
		#region EDITOR VARIABLES
        [HideInInspector]
        public bool IsInitialized = false;

		[HideInInspector]
		public float spatialBlobRadius = 100f;
		[HideInInspector]
		public int spatialBlobSideBySides = 3;

		[HideInInspector]
		public List<EggAndHammerPickupPosition> eggAndHammerPositions = new List<EggAndHammerPickupPosition>();
		#endregion

		/// <summary>
		/// The setter reads value.databaseReference, so assigning null, or a section without an
		/// entry, throws.
		/// </summary>
		static public LevelSection CurrentSection 
		{
			get { return _currentSection; }
			set { 
				_currentSection = value;
				LevelSection.CurrentSectionID = _currentSection.databaseReference.sectionID;
			}
		}
		
		public int gameplayDuration 
		{
			get
			{ 
				// With no entry, the section-info properties return fallbacks: duration 0,
				// intensity 0, not unique, probability 100 and tiers 1 to 5.
				if (databaseReference == null) {
					return 0;
				}
				return databaseReference.data.gameplayDuration;
			}
		}

		#region SECTION INFO
		public float gameplayIntensity
		{
			get 
			{
				if (databaseReference == null) {
					return 0;
				}
				return databaseReference.data.gameplayIntensity;
			}
		}

        public bool isUnique
        {
            get
            {
                if (databaseReference == null)
                {
                    return false;
                }
                return databaseReference.data.isUnique;
            }
        }


        public float probability
		{
			get 
			{
				if (databaseReference == null) {
					return 100f;
				}
				return databaseReference.data.probability;
			}
		}

		public List<int> allowedTiers
		{
			get 
			{
				if (databaseReference == null) {
					// A new list is built on every read, so callers may change it without side
					// effects.
					return new List<int>(){1,2,3,4,5};
				}
				return databaseReference.data.allowedTiers;
			}
		}
		#endregion 

		#region EDITOR PROPERTIES
		/// <summary>
		/// The time is stored with DateTime.ToString and read with DateTime.Parse, both using the
		/// current culture. An empty string reads as DateTime.MinValue.
		/// </summary>
		public DateTime lastTimeSaved{
			get{
				if(string.IsNullOrEmpty(_lastTimeSaved)) {
					return DateTime.MinValue;
				}
				return DateTime.Parse(_lastTimeSaved);
			}
			set
			{	
				_lastTimeSaved = value.ToString();
			}
		}

		public bool isInSyncWithDB
		{
			get
			{
				// Unlike the section-info properties, this has no null check on databaseReference.
				return lastTimeSaved == databaseReference.editorData.lastTimeSaved;
			}
		}
		#endregion
		void Start()
		{
			// Must come first: later steps and Update rely on databaseReference and
			// positionOnMainPath, which Initialize sets up.
			Initialize();

			gameObject.BroadcastMessage("OnSectionLoaded", this, SendMessageOptions.DontRequireReceiver);

			MessageSystem.Register<BeforeLemmySpawned>(BeforeLemmySpawned, this.gameObject);

			LevelSectionsLoader.Instance.OnLevelSectionStart(this);
		}

        public void OnPreBuildOptimize()
        {
        }

        /// <summary>
        /// The IsInitialized guard makes this run at most once. With no assigned entry, it creates
        /// a runtime entry named after the GameObject, so the name check passes and the data fields
        /// keep LevelSectionData defaults.
        /// </summary>
        private void Initialize() {

			if(IsInitialized)
				return;
			IsInitialized = true;

			if(databaseReference == null)
			{
				databaseReference = ScriptableObject.CreateInstance<LevelSectionDatabaseEntry>();
				databaseReference.name = gameObject.name;
				databaseReference.sectionID = gameObject.name;
			}

			CheckGameobjectAndSectionEntryNames();

			// Update compares Lemmy's path position with this added component's pathPosition.
			positionOnMainPath = gameObject.AddComponent<PositionOnMainPath>();

			eggAndHammerPositions.Clear();
			eggAndHammerPositions.AddRange(GetComponentsInChildren<EggAndHammerPickupPosition>());


		}
		
		/// <summary>
		/// Because of the else-if chain, at most one transition happens per frame. Example: start
		/// at 200 and end node distanceFromFirst 50. At 200 the section is entered, at 250 it is
		/// marked exited forward, and falling below 240 backtracks into it. The 10-unit margin
		/// separates the exit and backtrack thresholds.
		/// </summary>
		void Update()
		{
			if(!_enterSectionDispatched && Lemmy.Instance.positionOnMainPath.pathPosition >= positionOnMainPath.pathPosition) {
                EnterSection();
			}
            else if (_enterSectionDispatched && !_exitSectionForward && Lemmy.Instance.positionOnMainPath.pathPosition >= positionOnMainPath.pathPosition + endNode.distanceFromFirst)
            {
                ExitSectionForward();
			}
            else if (_exitSectionForward && Lemmy.Instance.positionOnMainPath.pathPosition < positionOnMainPath.pathPosition + endNode.distanceFromFirst-10f)
            {
                BacktrackIntoSection();
            }
		}

		public void CheckGameobjectAndSectionEntryNames()
		{
			if(name != databaseReference.name)
			{
				// On a mismatch the GameObject is renamed to the entry's name after the error is
				// logged.
				UnityEngine.Debug.LogError("The section GameObject name "+name+" and the SectionEntry name "+databaseReference.name+" does not correspond." +
					" Now setting the name if the section gameObject to the entry name," +
					" for stuff to work BUT THIS MUST BE FIXED!!");
				name = databaseReference.name;
				
			}
		}
		
		public void EnterSection() {
            // CurrentSection is set first, so CurrentSectionID is already updated when the
            // broadcast and the OnSectionEnter message go out.
            CurrentSection = this;

            _enterSectionDispatched = true;

            BroadcastMessage("OnSectionEnter", SendMessageOptions.DontRequireReceiver);
            MessageSystem.Send<OnSectionEnter>(new OnSectionEnter { });

			if(renderSettings != null) {RenderSettingsHandler.LerpToSettings(renderSettings, 1.5f);}

			// Uses this section's own camera controller when one is set; otherwise it asks for the
			// default controller.
			if(defaultCamController != null)
			{
                MessageSystem.Send<SetCamController>(new SetCamController(defaultCamController, null));
			}
			else
			{
				MessageSystem.Send<ElvaRen.Messages.Tentacles2Touch.CameraMessages.ChangeToDefaultCamController>(new ChangeToDefaultCamController());
			}
		}
        private void ExitSectionForward()
        {
            _exitSectionForward = true;
        }
        /// <summary>
        /// Called by the previous section when Lemmy backtracks into it. Clearing the flag lets
        /// Update call EnterSection again once Lemmy passes this section's start.
        /// </summary>
        public void ExitSectionBack()
        {
            _enterSectionDispatched = false;
        }
        private void BacktrackIntoSection()
        {
            // Once this is current again, later frames below the threshold return here without
            // effect.
            if (CurrentSection == this) return;

            if (nextSection != null) { nextSection.ExitSectionBack(); }
            CurrentSection = this;

			// Camera preference is the backtrack controller, then the default controller, then the
			// global default.
			if (_backtrackCamController != null)
			{
				MessageSystem.Send<SetCamController>(new SetCamController(_backtrackCamController, null));
			}
            else if (defaultCamController != null)
			{
				MessageSystem.Send<SetCamController>(new SetCamController(defaultCamController, null));
            }
			else
			{
				MessageSystem.Send<ChangeToDefaultCamController>(new ChangeToDefaultCamController());
			}
        }
        void OnDestroy()
		{
			// The loader is checked for null because it may already be gone when this section is
			// destroyed.
			if(LevelSectionsLoader.Instance != null)
                LevelSectionsLoader.Instance.OnLevelSectionDestroy(this);
		}


		#region SECTION ALIGNMENT
		public void AlignFrom(Transform alignFrom, bool doReset) {
			gameObject.SetActive(true);

			// A null alignFrom keeps the current pose, so the call only activates the section and
			// optionally resets it.
			if(alignFrom != null) {
                transform.position = alignFrom.position;
                transform.rotation = alignFrom.rotation;
            }

			if(doReset) {
                ResetSection();
			}
		}
		
		public void AlignToZero() {
			transform.position = Vector3.zero;	
			transform.rotation = Quaternion.identity;

			ResetSection();
		}
		
		/// <summary>
		/// Unlinks the start and end nodes from neighbouring CameraNodes, then clears both flags so
		/// entry can fire again.
		/// </summary>
		private void ResetSection() {
			startNode.previousNode = null;
			endNode.nextNode = null;

            BroadcastMessage("OnSectionReset", SendMessageOptions.DontRequireReceiver);

            _enterSectionDispatched = false;
            _exitSectionForward = false;
		}
        private void BeforeLemmySpawned(BeforeLemmySpawned message)
        {
            _enterSectionDispatched = false;
            _exitSectionForward = false;
        }
		#endregion

		public void SetDifficulty(float difficulty) {
            this.difficulty = difficulty;
            BroadcastMessage("OnSetDifficulty", difficulty, SendMessageOptions.DontRequireReceiver);
		}

		public Matrix4x4 GetEndNodeTransformMatrix()
		{
			// Uses the end node's pose relative to its parent, with unit scale.
			// GetSectionTransformMatrix uses the section's world pose.
			return Matrix4x4.TRS(endNode.transform.localPosition, endNode.transform.localRotation, Vector3.one);
		}

		public Matrix4x4 GetSectionTransformMatrix()
		{
			return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		}
		
	}
}
