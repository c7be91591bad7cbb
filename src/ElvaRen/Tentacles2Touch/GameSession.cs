/*
 * Holds the state of one run (eyes collected, damage, multiplier, tombstones, pit stops, revive
 * decisions, run ID and elapsed time) and keeps it current through message handlers registered in
 * the constructor. ResetRun starts a fresh run, while LoadSavegame and SaveToSavegame copy the
 * same set of fields to and from a SaveGame so a run can be resumed. ResetSavedSession clears
 * those save fields. When a pit stop begins, the session checks the eyes against the current tier
 * and, if that tier is complete, moves the save on to the next tier.
 */
using System;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class GameSession
    {
        private int _rippedEyes;

        /// <summary>
        /// If player starts over, how much time was spent in the run - to be displayed at game over screen
        /// </summary>
        public int SprintStartDuration;

		public float LemmyDamage {get; set;}

        /// <summary>
        /// Starts as the first configured tier and is replaced by whichever tier ResetRun is given.
        /// </summary>
        public SprintTier initialTier;

        public bool NewTierReached;

        public bool FirstTimeNewTierReached;

        /// <summary>
        /// The amount of tombstones collected currently.
        /// </summary>
        public int TombstonesPickedUp;

        public float MultiplierAmount;

        public int RippedEyes
        {
            get { return _rippedEyes; }
            private set
            {
                _rippedEyes = value;
            }
        }

        public int PitstopsThisRunCounter { get; private set; }
        public int ReviveDecisions { get; private set; }
        public Guid RunID { get; private set; }
        public float TimeInSession { get; private set; }

        /// <summary>
        /// The four handlers registered here are what keep eyes, pit stops and revive decisions
        /// counting once a run starts.
        /// </summary>
        public GameSession()
        {
            LemmyDamage = 0f;

            initialTier = TweakableData.Instance.SprintTiers[0];
            MessageSystem.Register<AwardEyes>( OnAwardEyes );

            MessageSystem.Register<ExitPitStop>( OnExitPitStop );

            MessageSystem.Register<BeforePrePitStop>( OnBeforePrePitStop );

            MessageSystem.Register<LemmyInLimbo>( LemmyInLimbo );
        }

        public void Update()
        {
            // Unscaled time keeps counting while Time.timeScale is slowed or zero.
            TimeInSession += Time.unscaledDeltaTime;
        }

        /// <summary>
        /// Only the listed counters, ID and flag are reset; damage, multiplier, tombstones, run
        /// duration and FirstTimeNewTierReached keep their values.
        /// </summary>
        public void ResetRun( SprintTier initialTier, int score = 0)
        {
            // The run starts with the higher of the passed score and the tier's start eyes; with
            // score 0 and 50 start eyes, RippedEyes becomes 50.
            RippedEyes = Mathf.Max( score, initialTier.GetStartEyes() );
            this.initialTier = initialTier;
            // A new ID per reset lets a saved run be told apart from later ones.
            RunID = Guid.NewGuid();
            ReviveDecisions = 0;
            TimeInSession = 0;
            PitstopsThisRunCounter = 0;
            NewTierReached = false;
        }


        private void OnAwardEyes( AwardEyes message )
        {
            // Negative awards are clamped to zero, so this handler can only raise the count; an
            // award of -5 adds nothing.
            RippedEyes += Mathf.Max( 0, message.Eyes );
        }

        public void LoadSavegame(SaveGame saveGame)
        {
			Debug.Log("--------LoadSavegame:  " + MonoSingleton<SessionHandler>.Instance.SaveGame.GetCurrentRunString());
            SprintStartDuration = saveGame.CurrentRunDuration;
            RippedEyes = saveGame.CurrentRunEyes;
            LemmyDamage = saveGame.CurrentRunDamage;
            MultiplierAmount = saveGame.CurrentRunMultiplier;
            // Reads CurrentPickedUpTombstones, the same field that saving and clearing write.
            TombstonesPickedUp = saveGame.CurrentPickedUpTombstones;

		    // Restoring the saved ID keeps a resumed run under the same identity instead of a new
		    // one.
		    RunID = saveGame.CurrentRunID;

            PitstopsThisRunCounter = saveGame.CurrentPistops;
            ReviveDecisions = saveGame.CurrentReviveDecisions;
        }

        public void SaveToSavegame(SaveGame saveGame)
        {
            saveGame.CurrentRunDuration = SprintStartDuration;
            saveGame.CurrentRunEyes = RippedEyes;
            saveGame.CurrentRunDamage = LemmyDamage;
            saveGame.CurrentRunMultiplier = MultiplierAmount;
            saveGame.CurrentPickedUpTombstones = TombstonesPickedUp;
            saveGame.CurrentRunID = RunID;
            saveGame.CurrentPistops = PitstopsThisRunCounter;
            saveGame.CurrentReviveDecisions = ReviveDecisions;
        }

        public void ResetSavedSession(SaveGame saveGame)
        {
            // Eyes are cleared to -1 while every other field goes to zero, which sets a cleared
            // save apart from a run saved with 0 eyes.
            saveGame.CurrentRunEyes = -1;
            saveGame.CurrentRunDuration = 0;
            saveGame.CurrentRunDamage = 0.0f;
            saveGame.CurrentRunMultiplier = 0.0f;
            saveGame.CurrentPickedUpTombstones = 0;
            saveGame.CurrentRunID = Guid.Empty;
            saveGame.CurrentPistops = 0;
            saveGame.CurrentReviveDecisions = 0;
        }

        private void OnExitPitStop( ExitPitStop obj )
        {
            PitstopsThisRunCounter++;
        }

        /// <summary>
        /// A run that reaches a pit stop with the eyes its tier asks for completes the tier: the save
        /// moves on to the next one, while the tier shown stays the completed one until the pit stop
        /// has announced the new tier.
        /// </summary>
        private void OnBeforePrePitStop( BeforePrePitStop message )
        {
            SprintTier tier = SprintTier.CurrentTier;
            SprintTier nextTier = tier.NextTier();
            // All three conditions must hold: with 100 eyes required and 120 ripped, a finite tier
            // that has a successor completes; the flag is recomputed, and so set back to false, on
            // every pit stop.
            NewTierReached = nextTier != null && !tier.IsInfinite && RippedEyes >= tier.RequiredEyesToComplete;
            if (NewTierReached)
            {
                SaveGame saveGame = SessionHandler.Instance.SaveGame;
                // Must be computed before HighestTierReached is raised below, or it would compare
                // the next tier with itself.
                FirstTimeNewTierReached = nextTier.TierIndex > saveGame.HighestTierReached;
                // Freezing before ActiveTier changes keeps the displayed tier on the completed
                // one.
                SprintTier.FreezeShownTier();
                saveGame.ActiveTier = nextTier.TierIndex;
                saveGame.HighestTierReached = Mathf.Max(saveGame.HighestTierReached, nextTier.TierIndex);
                // The layer message carries TierNumber, while the save stores TierIndex.
                MessageSystem.Send( new BeginLayer( nextTier.TierNumber ) );
            }
        }

        private void LemmyInLimbo( LemmyInLimbo message )
        {
            ReviveDecisions++;
        }
    }
}
