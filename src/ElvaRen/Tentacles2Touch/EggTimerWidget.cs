/*
 * Shows one egg's countdown each frame while the game is in the pitstop state. Once one second or
 * less remains, it fetches BrainCloud server time and has EggsAndHammers check and award the egg
 * against it.
 */
using System;
using UnityEngine;


using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    public class EggTimerWidget : MonoBehaviour
    {
        public UILabel TimerLabel;

        public ItemTypeEgg egg;

        void Start()
        {

        }

        void Update()
        {
            if (Core.GlobalState == Core.State.InPitstop)
            {
                TimeSpan timeLeft = MonoSingleton<EggsAndHammers>.Instance.GetEggTimerLeft(egg);
                TimerLabel.text = MonoSingleton<EggsAndHammers>.Instance.TimeSpanToEggTime(timeLeft);

                // This runs every frame, so a request is sent on each frame the remaining time
                // stays at or below one second.
                if (timeLeft.TotalSeconds <= 1d)
                {
                    MonoSingleton<BrainCloudHelper>.Instance.GetBrainCloudTime((bool success, DateTime serverTime) => 
                    {
                        // A failed time request awards nothing, and the next frame's check asks
                        // again.
                        if (success)
                        {
                            MonoSingleton<EggsAndHammers>.Instance.CheckEggTimerAndAward(egg, serverTime);
                        }
                    }, false);
                }
            }
        }

    }
}
