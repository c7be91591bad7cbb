/*
 * Runs a three-tap egg-cracking screen. OnEnable reads the picked egg from a PlayMaker global,
 * generates its reward up front, shows the matching entry of the eggs array and hides the rest,
 * then resets the counters. Each press plays the next child stage animation plus a jump clip on
 * the egg's own Animation, and LateUpdate sends the egg back to its pre-idle clip once a jump or
 * reset clip ends. Update watches crackCount and does the hammer, reward and message work once,
 * when it reaches 3. The cracked flag stops that from repeating until the next enable with a
 * picked egg clears it.
 */
using System;
using ElvaRen.Framework;

using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

using UnityEngine;

/// <summary>
/// Egg cracking screen: three taps play the three crack stages of the egg picked by the
/// "CrackEggLvl" global; then the egg's hammer is used up, the reward is given, and CrackEgg and
/// one EggCracked message carrying the reward are sent.
/// </summary>
public class EggCracker : MonoBehaviour
{
    /// <summary>
    /// Slots follow the order of ItemLibrary.Instance.Eggs, because EggIndex returns a position in
    /// that list and the same index selects both the egg here and its EggState.
    /// </summary>
    public Animation[] eggs = new Animation[7];
    Animation eggAnimation;

    public UILabel TapToCrackLabel;
    public UILabel TapToOpenLabel;
    public UILabel TapAgain;

    public FabricAudioEventTrigger tapEggAudio;
    public FabricAudioEventTrigger eggCrackedAudio;

    ItemTypeEgg eggToCrack;
    AnimPlaying animPlaying = AnimPlaying.None;
    EggState[] eggStates = new EggState[7];
    /// <summary>
    /// Holds the three stage Animations of one egg, found by child name in Awake and played in
    /// order by OnPress.
    /// </summary>
    class EggState
    {
        public Animation[] Stages = new Animation[3];
    }

    /// <summary>
    /// Indexed by (int)AnimPlaying, so element 0 must be the pre-idle clip, 1 the jump clip and 2
    /// the reset clip.
    /// </summary>
    public AnimationClip[] animations;
    int crackCount;
    public bool cracked;
    BaseReward finalItemReward;

    EggState currentState;

    #region Unity Callbacks
    /// <summary>
    /// Each egg needs children named Stage1, Stage2 and Stage3 with an Animation, or the lookup
    /// fails here.
    /// </summary>
    void Awake()
    {
        for (int h = 0; h < eggs.Length; h++)
        {
            EggState eggState = new EggState();
            eggStates[h] = eggState;

            Animation egg = eggs[h];
            eggState.Stages[0] = egg.transform.FindChild("Stage1").GetComponent<Animation>();
            eggState.Stages[1] = egg.transform.FindChild("Stage2").GetComponent<Animation>();
            eggState.Stages[2] = egg.transform.FindChild("Stage3").GetComponent<Animation>();
        }
    }

    void Update()
    {
        // OnPress raises crackCount to 3 on the third tap, and the result is handled here on the
        // next frame: one hammer is consumed, the reward made in OnEnable is applied, then both
        // messages are sent.
        if (crackCount == 3 && !cracked)
        {
            cracked = true;
            IdentityHandler.Vault.Consume(eggToCrack.HammerKey, 1, true);
            finalItemReward.ApplyReward(eggToCrack.BrainCloudKey);
            MessageSystem.Send(new CrackEgg(eggToCrack.BrainCloudKey));
            MessageSystem.Send(new EggCracked(eggToCrack, finalItemReward));
        }
    }

    void LateUpdate()
    {
        // animPlaying starts as None, so eggAnimation is not touched before an egg has been
        // picked. Reset and Jump both fall back to PreIdle, and a finished PreIdle matches no
        // case, so it stays PreIdle.
        if (animPlaying != AnimPlaying.None && !eggAnimation.isPlaying)
        {
            switch (animPlaying)
            {
                case AnimPlaying.Reset:
                    PlayAnim(AnimPlaying.PreIdle);
                    break;

                case AnimPlaying.Jump:
                    PlayAnim(AnimPlaying.PreIdle);
                    break;
            }
        }
    }

    void OnEnable()
    {
        // If the global holds no egg, the previous egg, crack count and cracked flag stay as they
        // were, and only the labels below are reset.
        ItemTypeEgg pickedEgg = PlayMakerGlobals.Instance.Variables.FindFsmObject("CrackEggLvl").Value as ItemTypeEgg;
        if (pickedEgg != null)
        {
            eggToCrack = pickedEgg;

            GenerateRewards();

            // Throws if the egg is not in the library, which leaves the previous egg on screen.
            int eggIndex = EggIndex(eggToCrack);

            eggAnimation = eggs[eggIndex];
            currentState = eggStates[eggIndex];

            for (int h = 0; h < eggs.Length; h++)
            {
                if (eggs[h] != eggAnimation)
                    eggs[h].gameObject.SetActive(false);
                else
                {
                    eggs[h].gameObject.SetActive(true);
                }
            }

            crackCount = 0;
            cracked = false;
            // When the reset clip ends, LateUpdate switches to the pre-idle clip.
            PlayAnim(AnimPlaying.Reset);
        }

        TapToCrackLabel.gameObject.SetActive(true);
        TapAgain.gameObject.SetActive(false);
        TapToOpenLabel.gameObject.SetActive(false);
    }

    void OnPress(bool isPressed)
    {
        // Nothing happens until an egg has been picked. Trace: tap 1 plays Stages[0], swaps the
        // tap-to-crack label for tap-again and plays the tap sound; tap 2 plays Stages[1] with the
        // tap sound; tap 3 plays Stages[2], plays the cracked sound and shows tap-to-open.
        // crackCount then reads 3.
        if (isPressed && eggAnimation != null && crackCount < 3)
        {

            currentState.Stages[crackCount].Play();
            PlayAnim(AnimPlaying.Jump);
            if (crackCount == 0)
            {
                TapToCrackLabel.gameObject.SetActive(false);
                TapAgain.gameObject.SetActive(true);
            }
            if (crackCount == 2)
            {
                eggCrackedAudio.PostEvent();

                TapToOpenLabel.gameObject.SetActive(true);
                TapAgain.gameObject.SetActive(false);
            }
            else
                tapEggAudio.PostEvent();

            crackCount++;
        }
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Reports whether the most recently started stage is still running. With crackCount 2 it
    /// checks Stages[1]; with 0 nothing has started, so it returns false.
    /// </summary>
    private bool IsPlaying()
    {
        if (crackCount == 0 || crackCount > 3)
            return false;

        return currentState.Stages[crackCount - 1].isPlaying;
    }

    /// <summary>
    /// The egg returns a BaseReward, and that reward then generates its own contents. This runs on
    /// enable, so the reward is fixed before the first tap.
    /// </summary>
    void GenerateRewards()
    {
        finalItemReward = eggToCrack.GenerateReward();
        finalItemReward.GenerateReward();
    }

    /// <summary>
    /// Linear search by BrainCloudKey. The index counts every entry of ItemLibrary.Instance.Eggs up
    /// to the match.
    /// </summary>
    int EggIndex(ItemTypeEgg egg)
    {
        int h = 0;
        foreach (ItemType eggInList in ItemLibrary.Instance.Eggs)
        {
            if (eggInList.BrainCloudKey == egg.BrainCloudKey)
            {
                return h;
            }
            h++;
        }

        throw new Exception("Egg not found");
    }
    /// <summary>
    /// Order matters: the numeric values index the animations array, and None has no clip.
    /// </summary>
    enum AnimPlaying
    {
        PreIdle,
        Jump,
        Reset,
        None,
    }
    void PlayAnim(AnimPlaying animToPlay)
    {
        eggAnimation.Play(animations[(int)animToPlay].name);
        animPlaying = animToPlay;
    }
    #endregion
}
