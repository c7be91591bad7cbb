/// <summary>
/// Serializable per-platform settings: music and sound toggles and a cross-promotion-shown flag.
/// </summary>
[System.Serializable]
public class PlatformSaveData
{
    public bool MusicOn;
    public bool SoundOn;
    public bool HasShownCrossPromotion;
}
