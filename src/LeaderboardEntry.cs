/*
 * Fills one leaderboard row from a LeaderboardRow: a shortened name, the score, a picture, and a
 * background color that marks the player's own row. It also subscribes to the person's
 * OnAllDataSet event, so the name and picture refresh once the rest of that person's data arrives.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using UnityEngine;

public class LeaderboardEntry : MonoBehaviour {
	#region variables
	[SerializeField] private UILabel _name;
	[SerializeField] private UILabel _score;
    [SerializeField] private FacebookImageController _picture;
	[SerializeField] private UISprite _background;

	[SerializeField] private Color _normalColor;
	[SerializeField] private Color _playerColor;

	private Person _currentPerson;
	#endregion variables

	#region methods
	public void SetEntry(LeaderboardRow row, bool isPlayer) {
        // A null row or a row without a person leaves the entry unchanged.
        if (row == null || row.Person == null)
        {
            return;
        }
		if (row.Person.Name == null)
		{
			// A null name is replaced on the shared Person object itself, not only in this label.
			row.Person.Name = string.Empty;
		}
		var nameString = row.Person.Name;

		// Names over 15 characters keep their first 15 characters plus "...", so a 20-character
		// name is shown as 18 characters.
		if (nameString.Length > 15)
		{
			nameString = nameString.Substring(0, 15);
			nameString += "...";
		}

		_name.text = nameString;
		_score.text = row.Score.ToString ();
        _picture.Person = row.Person;

		if (isPlayer)
		{
			_background.color = _playerColor;
		}
		else
		{
			_background.color = _normalColor;
		}

        // Removing the handler from the previous person stops that person's later data from
        // overwriting this entry. Delegates built from the same instance method compare equal, so
        // this removal matches the earlier subscription.
        if (_currentPerson != null)
        {
            _currentPerson.OnAllDataSet -= new System.Action<Person>(OnAllPersonDataSet);
        }
        _currentPerson = row.Person;
        row.Person.OnAllDataSet += new System.Action<Person>(OnAllPersonDataSet);
	}

    private void OnAllPersonDataSet(Person person)
    {
        var nameString = person.Name;

        if (nameString.Length > 15)
        {
            nameString = nameString.Substring(0, 15);
            nameString += "...";
        }

        _name.text = nameString;
        _picture.Person = person;

        // The handler removes itself, so each subscription refreshes the entry at most once.
        person.OnAllDataSet -= new System.Action<Person>(OnAllPersonDataSet);
    }
	#endregion methods
}
