/// <summary>
/// Serializable record of one active challenge's ID and its progress count.
/// </summary>
[System.Serializable]
public class ActiveChallengeData 
{
    public string challengeID = string.Empty;
    public int progress = 0;
}
