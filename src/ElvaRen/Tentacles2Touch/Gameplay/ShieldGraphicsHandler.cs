/*
 * Drives a shield graphic through a four-state show/hide cycle. While the shield appears, it is
 * scaled uniformly by the activation curve, and while it disappears, by the deactivation curve.
 * Activate switches the object on and restarts the clock. Deactivate takes effect only while the
 * shield is activating or active. Update must run every frame to advance the time and the scale,
 * and it hides the object once the last key time of the deactivation curve has passed.
 */
using UnityEngine;

using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

namespace ElvaRen.Tentacles2Touch.Gameplay
{
    public class ShieldGraphicsHandler 
    {

        GameObject graphics = null;

        enum State { InActive, Activating, Active, Deactivating }
        State state = State.InActive;

        AnimationCurve activationCurve;
        AnimationCurve deactivationCurve;
        float stateTime = 0;

        public ShieldGraphicsHandler(GameObject graphics, AnimationCurve activationCurve, AnimationCurve deactivationCurve)
        {
            this.graphics = graphics;
            this.activationCurve = activationCurve;
            this.deactivationCurve = deactivationCurve;

            // The shield starts hidden and in the InActive state, in which Update changes nothing.
            graphics.SetActive(false);
        }

        /// <summary>
        /// This is already true while the shield is growing in, so Deactivate can interrupt that.
        /// The shrink then starts at time zero of the deactivation curve, whatever the current
        /// scale is.
        /// </summary>
        public bool Active { get { return state == State.Activating || state == State.Active; } }

        public void Update()
        {
            switch (state)
            {
                case State.Activating:
                    stateTime += Time.deltaTime;

                    float sizeModifier = activationCurve.Evaluate(stateTime);
                    graphics.transform.localScale = new Vector3(sizeModifier, sizeModifier, sizeModifier);

                    // The last key's time marks the end of the curve. For example, if the last key
                    // is at 0.5, the state becomes Active on the first frame where stateTime
                    // passes 0.5, and that frame's scale has already been applied.
                    if (stateTime > activationCurve[activationCurve.length - 1].time)
                    {
                        state = State.Active;
                    }
                    break;
                case State.Deactivating:
                    stateTime += Time.deltaTime;

                    float deactivateModifier = deactivationCurve.Evaluate(stateTime);
                    graphics.transform.localScale = new Vector3(deactivateModifier, deactivateModifier, deactivateModifier);

                    if (stateTime > deactivationCurve[deactivationCurve.length - 1].time)
                    {
                        state = State.InActive;
                        // The object is hidden only after the final shrink frame, so the last
                        // evaluated scale remains on it while it is hidden.
                        graphics.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// There is no state check here, so calling this during a shrink restarts the growth from
        /// time zero.
        /// </summary>
        public void Activate()
        { 
            graphics.SetActive(true);
            state = State.Activating;
            stateTime = 0;
        }

        public void Deactivate()
        {
            if (Active)
            {
                state = State.Deactivating;
                stateTime = 0;
            }
        }
    }
}
