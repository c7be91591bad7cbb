/*
 * Builds a debug line every late update with the current level section's name, its difficulty, and
 * the current sprint's gameplay start duration plus total duration.
 */
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using System.Text;

[RequireComponent(typeof(UILabel))]
public class LabelSectionInfo : MonoBehaviour
{
	UILabel label;
	string lastSection;
	float lastDifficulty;
	StringBuilder stringBuilder = new StringBuilder();

	void Start()
	{
		label = GetComponent<UILabel>();
	}

	void LateUpdate()
	{
		if (ElvaRen.LevelSections.LevelSection.CurrentSection == null)
		{
			// Without a current section, a fixed notice replaces the whole line.
			label.text = "Current section not set";
			return;
		}

		var newSection = ElvaRen.LevelSections.LevelSection.CurrentSection.name;
		lastSection = newSection;
		lastDifficulty = ElvaRen.LevelSections.LevelSection.CurrentSection.difficulty;

		// Setting Length to zero empties the reused builder instead of allocating a new one each
		// frame.
		stringBuilder.Length = 0;
		stringBuilder.Append("Sec: ");
		stringBuilder.Append(lastSection);
		stringBuilder.Append("diff: ");
		stringBuilder.Append(lastDifficulty.ToString());
		stringBuilder.Append("/");
        stringBuilder.Append((GameFlow.currentSprint.GameplayStartDuration + GameFlow.currentSprint.totalDuration).ToString());

        label.text = stringBuilder.ToString();
    }
}
