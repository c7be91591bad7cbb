/// <summary>
/// Identifies an achievement. The values are set on the AchievementReference assets, which pair
/// each one with its store id; the code only compares them and shows them as numbers.
/// </summary>
public enum AchievementId
{
}
