/*
 * Drives the shop keeper's animation state machine during a pitstop. Awake builds the states and
 * chains the timed ones: brainActivated waits popUpAfterBrainActiveDelay, popUp then plays for
 * popUpDuration and falls into idle, and each buy state returns to idle after 0.1 s.
 * ChangeShopKeeperState messages switch states by name, but only while active, which is between
 * BrainActivated and PitstopExit.
 */
using ElvaRen.Framework;
using ElvaRen.Messages;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

public class ShopKeeper : FSMMecanim
{
    private FSMMecanimState hidden;
    private FSMMecanimState brainActivated;
    private FSMMecanimState popUp;
    private FSMMecanimState idle;
    private FSMMecanimState hide;
    private FSMMecanimState buyLeft;
    private FSMMecanimState buyRight;
    public FSMMecanimState[] otherAnimStates;

    private bool _active;

    /// <summary>
    /// Duration of the hidden state after the player has gotten the brain and before the keeper pops up.
    /// </summary>
    public float popUpAfterBrainActiveDelay = 0.5f;

    /// <summary>
    /// Length (s) of the animation where the keeper pops up when the pitstop starts.
    /// </summary>
    public float popUpDuration = 0.75f;

    protected override void Awake()
    {
        base.Start();

        // otherAnimStates needs at least three elements, because indices 0 to 2 are renamed before
        // the states are added.
        otherAnimStates[0].name = "chal";
        otherAnimStates[1].name = "talk";
        otherAnimStates[2].name = "tier";

        hidden = AddStateToList("hidden");
        brainActivated = AddStateToList("hidden");
        popUp = AddStateToList("appear");
        idle = AddStateToList("idle");
        hide = AddStateToList("disappear");

        buyLeft = AddStateToList("buyLeft");
        buyRight = AddStateToList("buyRight");

        for (int i = 0; i < otherAnimStates.Length; i++)
        {
            AddStateToList(otherAnimStates[i]);
        }

        // The delays copy the public fields at this point, so changing those fields after Awake
        // does not alter these durations.
        brainActivated.nextState = popUp;
        brainActivated.stateDuration = popUpAfterBrainActiveDelay;

        popUp.nextState = idle;
        popUp.stateDuration = popUpDuration;
        
        buyLeft.stateDuration = 0.1f;
        buyLeft.nextState = idle;

        buyRight.stateDuration = 0.1f;
        buyRight.nextState = idle;

        // The keeper starts hidden. Messages arriving before BrainActivated are dropped because
        // _active is still false.
        ChangeState(hidden);
        MessageSystem.Register<ChangeShopKeeperState>(ChangeToShopKeeperState, this.gameObject);
    }

    public void BrainActivated()
    {
        ChangeState(brainActivated);
        _active = true;
    }

    public void PitstopExit()
    {
        _active = false;
        ChangeState(hide);
    }

    private void ChangeToShopKeeperState(ChangeShopKeeperState message)
    {
        if (_active)
        {
            ChangeState(message.stateName);
        }
    }
}
