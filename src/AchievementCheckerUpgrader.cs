/*
 * On every vault change, queries the upgrade levels for shield, bomb and bezerk. It awards when
 * all three are at level 3 or higher.
 */
using UnityEngine;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Framework;


public class AchievementCheckerUpgrader : AchievementChecker {
    private void Start()
    {
        MessageSystem.Register<VaultChanged>(OnVaultChanged, this);
    }

    private void OnVaultChanged(VaultChanged message)
    {
        int shieldUpgrade = ItemLibrary.Instance.GetPowerUpgradeLevel(ItemCategory.ShieldUpgrade);
        int bombUpgrade = ItemLibrary.Instance.GetPowerUpgradeLevel(ItemCategory.BombUpgrade);
        int bezerkUpgrade = ItemLibrary.Instance.GetPowerUpgradeLevel(ItemCategory.BezerkUpgrade);

        if (shieldUpgrade >= 3 && bombUpgrade >= 3 && bezerkUpgrade >= 3) {
            AchievementReference.AwardAchievement();
        }
    }
}
