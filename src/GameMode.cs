/// <summary>
/// The two ways to play. Story and Normal are older names of the campaign, kept by some flows.
/// </summary>
public enum GameMode
{
	Campaign = 0,
	EndlessRunner = 1,
	Story = Campaign,
	Normal = Campaign
}
