/*
 * On every equipped-gear change, checks each configured gear item and awards only when all of them
 * report equipped.
 */
using UnityEngine;

using ElvaRen.Framework;

using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class AchievementCheckerEquippedGear : AchievementChecker {

    public ItemTypeGear[] Gear;

    private void Start() {
        MessageSystem.Register<EquippedGearChanged>(OnEquippedGearChanged);
    }

    void OnEquippedGearChanged(EquippedGearChanged message) {
        bool allGearEquipped = true;

        // An empty Gear array leaves allGearEquipped true, so the award fires on the first change.
        for (int i = 0; i < Gear.Length; i++) {
            if (!Gear[i].IsEquipped()) {
                allGearEquipped = false;
                break;
            }
        }

        if (allGearEquipped) {
            AchievementReference.AwardAchievement();
        }
    }
}
