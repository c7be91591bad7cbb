/*
 * Fills FSM variables with the current global challenge's name, description, reward, progress
 * text, icon and completion flag. It then raises Completed or NotCompleted to match the flag. When
 * ChallengeHandler has no current challenge, no output is written and no event is raised; the
 * action just finishes.
 */
using System;
using HutongGames.PlayMaker;
using Tentacles2Shared;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetChallengeInfoAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString Name;

        [UIHint(UIHint.Variable)]
        public FsmString Description;

        [UIHint(UIHint.Variable)]
        public FsmString Reward;

        [UIHint(UIHint.Variable)]
        public FsmString Progress;

        [ObjectType(typeof(AtlasIcon))]
        [UIHint(UIHint.Variable)]
        public FsmObject Icon;

        [UIHint(UIHint.Variable)]
        public FsmBool IsComplete;

        public FsmEvent Completed;
        public FsmEvent NotCompleted;

        public override void Reset()
        {
            Name = null;
            Reward = null;
            Progress = null;
            Icon = null;
            IsComplete = null;
            Completed = null;
            NotCompleted = null;
        }

        public override void OnEnter()
        {
            BaseChallenge challenge = ChallengeHandler.CurrentGlobalChallenge;

            if(challenge != null)
            {
                Name.Value = challenge.challengeName.Text;
                Description.Value = challenge.GetDescriptionString();
                // Reward text is the coin reward with a plus sign in front, so a reward of 50
                // coins becomes "+50".
                Reward.Value = "+" + challenge.reward.coins;
                Progress.Value = challenge.GetProgressString();
                Icon.Value = challenge.icon;
                IsComplete.Value = challenge.IsCompleted;
                // IsCompleted picks the branch: true raises Completed and false raises
                // NotCompleted. Both events come after all outputs are set.
                if(challenge.IsCompleted)
                {
                    Fsm.Event(Completed);
                }
                else
                {
                    Fsm.Event(NotCompleted);
                }
            }

            Finish();
        }
    }
}
