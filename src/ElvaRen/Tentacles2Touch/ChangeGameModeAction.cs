/*
 * Asks the player to confirm a game mode switch through one or two choice dialogues, and only then
 * broadcasts SwitchGameMode. OnEnter shows a dialogue and finishes immediately, so the state
 * machine moves on without waiting. OnWarn and OnChangeGameMode run later as dialogue callbacks
 * and read GameMode.Value at that time.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

namespace ElvaRen.Tentacles2Touch
{
    /// <summary>
    /// This action will Change the current GameMode
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class ChangeGameModeAction : FsmStateAction
    {
        /// <summary>
        /// The field shares its name with the GameMode enum, which is why the code casts to
        /// global::GameMode.
        /// </summary>
        [ObjectType(typeof(GameMode))]
        [UIHint(UIHint.Variable)]

        public FsmEnum GameMode;

        public override void Reset()
        {
            GameMode = null;
        }

        public override void OnEnter()
        {
            GlobalLocalizationsManager manager = MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance;

            // With EndlessRunner and HighestTierReached 4, the first dialogue is
            // EndlessRunnerCanBeHard, and OnWarn then chains the progress warning. Tier 5 or any
            // other mode goes straight to the progress warning.
            if((global::GameMode)GameMode.Value == global::GameMode.EndlessRunner && SessionHandler.Instance.SaveGame.HighestTierReached < 5)
            {
                MessageSystem.Send<ShowChoiceDialouge>(
                new ShowChoiceDialouge(manager.Warnings.EndlessRunnerCanBeHard, manager.BasicCancel, manager.BasicOK, null, OnWarn));
            }
            else
            {
                MessageSystem.Send<ShowChoiceDialouge>(
                new ShowChoiceDialouge(manager.Warnings.SwitchingGameModeWillLooseProgress, manager.BasicCancel, manager.BasicOK, null, OnChangeGameMode));
            }

            Finish();
        }



        void OnWarn()
        {
            GlobalLocalizationsManager manager = MonoRSCSingleton<GlobalLocalizationsManager, GlobalLocalizationsManager.Creator>.Instance;

            MessageSystem.Send<ShowChoiceDialouge>(
                new ShowChoiceDialouge(manager.Warnings.SwitchingGameModeWillLooseProgress, manager.BasicCancel, manager.BasicOK, null, OnChangeGameMode));
        }

        void OnChangeGameMode()
        {
            MessageSystem.Send<SwitchGameMode>(new SwitchGameMode((global::GameMode)GameMode.Value));
        }
    }
}
