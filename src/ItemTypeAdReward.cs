/*
 * Describes an effect-carrying item paid out for watching an ad: the gold it grants, the seconds
 * to watch (30 unless set in the asset) and a localized message for after watching.
 */
using ElvaRen.Framework.Localization;
using UnityEngine;

public class ItemTypeAdReward : ItemTypeWithEffects
{
    [SerializeField]
    private int _goldReward;
    [SerializeField]
    private int _secondsToWatch = 30;
    [SerializeField]
    private LocalizedString _messageAfterWatching;

    public int GoldReward
    {
        get
        {
            return _goldReward;
        }
    }

    public int SecondsToWatch
    {
        get
        {
            return _secondsToWatch;
        }
    }

    public LocalizedString MessageAfterWatching
    {
        get
        {
            return _messageAfterWatching;
        }
    }
}
