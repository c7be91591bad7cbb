/*
 * Animates the end-of-round score count. On enable it takes the eyes ripped beyond the current
 * tier's entry threshold. Then, every _countDelta seconds of real time, Update reveals the next
 * eye object, plays a drop sound, adds a share of that score and refreshes the label. The label
 * shows the count plus the threshold, and the highscore award opens once that total passes the
 * previous highscore.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class FinalScoreController : MonoBehaviour 
	{
		[SerializeField] private UILabel _label;
		[SerializeField] private float _countDelta = 0.25f;
		[SerializeField] private Transform _eyeRoot;
		[SerializeField] private AnimatedPanel _highscoreAward;
		[SerializeField] private FabricAudioEventTrigger _eyeDropAudioTrigger;		

		private List<GameObject> _eyes = new List<GameObject>();
		private float 	_currentScore;
		private int 	_currentEye;
		private float	_currentProgress;
		private int		_realScore;
		private int		_scoreDiff;
		private float	_eyeFraction;
		private bool	_isCounting = false;		

		private void Awake()
		{
			foreach(Transform eye in _eyeRoot)
			{
				if(eye.name.StartsWith("Eye"))
				{
					_eyes.Add(eye.gameObject);
				}
			}
			for(int i=0; i<_eyes.Count; ++i)
			{
				_eyes[i].gameObject.SetActive(false);
			}
		}

		private int SortGameObject(GameObject a, GameObject b)
		{
			return a.name.CompareTo(b.name);
		}

		private void OnEnable()
		{
			if(SessionHandler.GameSession.initialTier != null)
			{
				_realScore = SessionHandler.GameSession.RippedEyes - SprintTier.CurrentTier.EyesRequiredToGetToThisTier;
				// This works out to the tier threshold itself, the offset added back for display
				// and for the highscore test.
				_scoreDiff = SessionHandler.GameSession.RippedEyes - _realScore;
				_currentScore = 0;
				_currentEye = 0;
				_label.text = _currentScore.ToString();
				_currentProgress = Time.realtimeSinceStartup;
				_isCounting = true;
				// Example: 30 eyes with 10 eye objects gives 3 per step; 5 eyes gives 0.5, which
				// is raised to 1, so each step adds at least one.
				_eyeFraction = Mathf.Max(_realScore / (float)_eyes.Count, 1);

				_highscoreAward.Close();
			}
		}

		private void Update()
		{
			if(_isCounting && SessionHandler.GameSession.initialTier != null && Time.realtimeSinceStartup - _currentProgress > _countDelta)
			{
				// Counting stops on the step after the total is reached, so the last value stays
				// on the label.
				if(_currentScore >= _realScore)
				{
					_isCounting = false;
					return;
				}

				if(_currentEye < _eyes.Count)
				{
					_eyes[_currentEye].gameObject.SetActive(true);
					_eyeDropAudioTrigger.PostEvent();
				}

				_currentScore += _eyeFraction;
				_currentEye++;
				
				if(!_highscoreAward.gameObject.activeInHierarchy && _currentScore + _scoreDiff > SessionHandler.Instance.OldHighscore)
				{
					_highscoreAward.Open();
				}

				_currentProgress = Time.realtimeSinceStartup;
				// The last step can overshoot the total, so Min caps the shown value at the real
				// total plus the threshold.
				_label.text = System.Math.Min((int)(_currentScore + _scoreDiff), _realScore + _scoreDiff).ToString();
			}
		}

	}
}
