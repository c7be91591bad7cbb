/// <summary>
/// The two ways to play. Story and Normal are other names of the campaign, as some flows call it.
/// </summary>
public enum GameMode
{
	Campaign = 0,
	EndlessRunner = 1,
	Story = Campaign,
	Normal = Campaign
}
