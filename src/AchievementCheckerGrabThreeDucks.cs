/*
 * Counts tentacle grabs per instance in one static dictionary shared by every instance of this
 * checker. It awards when three distinct instances are held at the same time. A LemmyDeath message
 * clears all counts.
 */
using UnityEngine;
using System.Collections.Generic;

using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class AchievementCheckerGrabThreeDucks : AchievementChecker {
    /// <summary>
    /// Each key is a grabbed instance and its value is how many tentacle tips hold it, so Count is
    /// the number of instances currently held.
    /// </summary>
    private static readonly Dictionary<AchievementCheckerGrabThreeDucks, int> GrabbedDucks = new Dictionary<AchievementCheckerGrabThreeDucks, int>();

    // Use this for initialization
    private void Start()
    {
        MessageSystem.Register<LemmyDeath>(OnLemmyDeath, this);
    }

    private void OnLemmyDeath(LemmyDeath message)
    {
        GrabbedDucks.Clear();
    }

    void OnTentacleConnect (TentacleTip tip)
    {
        if (!GrabbedDucks.ContainsKey(this))
        {
            GrabbedDucks.Add(this, 1);
        }
        else
        {
            GrabbedDucks[this]++;
        }

        // Count counts instances, not connections: one instance held by three tips gives Count 1.
        if (GrabbedDucks.Count >= 3)
        {
            AchievementReference.AwardAchievement();
        }
    }

    void OnTentacleDisconnect (TentacleTip tip)
    {
        if (GrabbedDucks.ContainsKey(this))
        {
            GrabbedDucks[this]--;
            // Removing the entry at zero keeps Count equal to the number of instances still held.
            if (GrabbedDucks[this] == 0)
            {
                GrabbedDucks.Remove(this);
            }
        }
    }
}
