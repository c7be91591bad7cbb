/*
 * Holds the display data for one achievement, built either from explicit values or from a social
 * platform achievement plus its description. Name and both descriptions fall back to localized
 * strings from the matching AchievementReference when empty. That reference is looked up lazily
 * through the AchievementsHandler singleton by AchievementId. The icon is downloaded in a
 * coroutine run by that singleton and cached in _pictureTexture.
 */
using System;
using System.Collections;
using GooglePlayGames;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class AchievementData
{
    /// <summary>
    /// Platform-supplied texts; a null or empty value means the localized text from Reference is
    /// used instead.
    /// </summary>
    private string m_Name;
    private string m_LockedDescription;
    private string m_UnlockedDescription;
    private AchievementReference m_reference;

    public string AchievementGoogleID;
    public AchievementId Achievement;
    [SerializeField]
    private bool IsUnlocked;
    public int Gamerscore;
    public string PictureUrl;

    private Texture2D _pictureTexture;
    /// <summary>
    /// Readonly, so it is set only in constructors; the parameterless constructor leaves it at its
    /// default value.
    /// </summary>
    public readonly DateTimeOffset TimeUnlocked;

    public AchievementData()
    {
    }

    public AchievementData(AchievementId achievement, bool isUnlocked, int gamerscore, string pictureUrl, string name, string lockedDescription, string unlockedDescription, DateTimeOffset timeUnlocked)
    {
        Achievement = achievement;
        IsUnlocked = isUnlocked;
        Gamerscore = gamerscore;
        Name = name;
        LockedDescription = lockedDescription;
        UnlockedDescription = unlockedDescription;
        TimeUnlocked = timeUnlocked;
        PictureUrl = pictureUrl;
    }

    public AchievementData(IAchievement achievement, IAchievementDescription achievementDescription)
    {
        Name = achievementDescription.title;

        // Scans every handler reference for a GoogleID equal to the platform id. If several match,
        // the last one wins; if none match, Achievement keeps its default value and
        // AchievementGoogleID stays null.
        for (int i = 0; i < MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.AchievementReferences.Length; i++)
        {
            AchievementReference reference = MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.AchievementReferences[i];
            if (reference.GoogleID == achievement.id)
            {
                Achievement = reference.Achievement;
                AchievementGoogleID = achievement.id;
            }
        }

        if (achievement != null)
        {
            IsUnlocked = achievement.completed;
            TimeUnlocked = (DateTimeOffset)achievement.lastReportedDate;
        }
        Gamerscore = achievementDescription.points;
        LockedDescription = achievementDescription.unachievedDescription;
        UnlockedDescription = achievementDescription.achievedDescription;

        // The cast requires the Play Games implementation, whose unlocked image URL becomes
        // PictureUrl.
        PlayGamesAchievement playGamesAchievement = (PlayGamesAchievement) achievement;
        PictureUrl = playGamesAchievement.mUnlockedImageUrl;
        // Starts the download during construction, so the texture can already be cached when a
        // widget asks for it.
        GetPicture(picture =>
        {
            _pictureTexture = picture;
        });
    }

	public string Name {
		get {
			// Both null and empty fall back to the localized title.
			if (string.IsNullOrEmpty(m_Name)) {
				return LocalizedName.Text;
			} else {
				return m_Name;
			}
		}

		set {
			m_Name = value;
		}
	}

	public string LockedDescription {
		get {
			if (string.IsNullOrEmpty(m_LockedDescription)) {
				return LocalizedDescription.Text;
			} else {
				return m_LockedDescription;
			}
		}

		set {
			m_LockedDescription = value;
		}
	}

    public string UnlockedDescription
    {
        get
        {
            if (string.IsNullOrEmpty(m_UnlockedDescription))
            {
                return LocalizedUnlockedDescription.Text;
            }
            else
            {
                return m_UnlockedDescription;
            }
        }

        set
        {
            m_UnlockedDescription = value;
        }
    }

	public LocalizedString LocalizedName {
		get { return Reference.Title; }
	}

	public LocalizedString LocalizedDescription {
		get { return Reference.HowToDescription; }
	}

    public LocalizedString LocalizedUnlockedDescription
    {
        get { return Reference.UnlockedDescription; }
    }

	public AchievementReference Reference {
		get {
			// Cached after the first successful lookup; a null result is looked up again on the
			// next access.
			if (m_reference == null) {
				m_reference = MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.GetReference(this.Achievement);
			}

			return m_reference;
		}
	}

	public bool Unlocked {
        get { return IsUnlocked; }
        set {
            IsUnlocked = value;
            // Dropping the cached texture makes the next GetPicture download from PictureUrl again
            // instead of returning the old texture.
            if (value)
            {
                // New achievement switched to unlocked forget about the locked picture!
                _pictureTexture = null;
            }
        }
    }

    public void GetPicture(Action<Texture2D> callback)
    {
        // AchievementData is not a MonoBehaviour, so the handler singleton hosts the coroutine.
        MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.StartCoroutine(LoadAchievementTexture(callback));
    }

    /// <summary>
    /// Three cases: a cached texture goes straight to the callback; otherwise a non-empty URL is
    /// downloaded, cached and passed on; with neither, the callback is never invoked.
    /// </summary>
    private IEnumerator LoadAchievementTexture(Action<Texture2D> callback)
    {
        if (_pictureTexture != null)
        {
            callback(_pictureTexture);
        }
        else if (!string.IsNullOrEmpty(PictureUrl))
        {
            WWW www = new WWW(PictureUrl);
            yield return www;

            _pictureTexture = www.texture;
            callback(_pictureTexture);
        }
    }

    public override string ToString()
    {
        // Gives the enum name, its integer value, the display name and the gamerscore.
        return string.Concat(Achievement, ". ID: ", (int)Achievement, " ", Name, " gp:", Gamerscore);
    }
}
