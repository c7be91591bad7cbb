/*
 * Displays one leaderboard row. SetEntry fills the name, score, rank, background color and picture
 * from a LeaderboardRow, and shows the player frame when the row is the local player.
 * AnimatedPanel is exposed so the controller can open or close the row during its transition.
 */
using ElvaRen.Framework;
using UnityEngine;



namespace ElvaRen.Tentacles2Touch
{
    public class BrainLeaderboardEntry : MonoBehaviour
    {

        [SerializeField]
        private AnimatedPanel _animatedPanel;

        [SerializeField]
        private UILabel _name;

        [SerializeField]
        private UILabel _score;

        [SerializeField]
        private UILabel _rank;

        [SerializeField]
        private UISprite _bgColor;

        [SerializeField]
        private UISprite _highlight;

        [SerializeField]
        private FacebookImageController _picture;

        [SerializeField]
        private GameObject _playerFrame;

        public AnimatedPanel AnimatedPanel
        {
            get
            {
                return _animatedPanel;
            }
        }

        public long Score { get; private set; }

        /// <summary>
        /// Write-only; the value only reaches the rank label as text.
        /// </summary>
        public int Rank
        {
            set
            {
                _rank.text = value.ToString();
            }
        }

        public string Name
        {
            get
            {
                return _name.text;
            }
        }

        public void SetEntry(LeaderboardRow row, int rank, Color color)
        {
            // A null row or person leaves the previous contents and Score unchanged.
            if (row == null || row.Person == null)
            {
                return;
            }

            Score = row.Score;

            string name = row.Person.Name;

            // Longer names are cut to 15 characters plus "...", so a 20-character name shows as
            // 18.
            if (name.Length > 15)
            {
                name = name.Substring(0, 15);
                name += "...";
            }

            _name.text = name;
            _score.text = row.Score.ToString();
            _picture.Person = row.Person;
            Rank = rank;

            _bgColor.color = color;
            // The highlight is hidden on every call.
            _highlight.gameObject.SetActive(false);


            _playerFrame.SetActive(MonoSingleton<IdentityHandler>.Instance.IsThisMe(row.Person));


        }
    }
}
