/*
 * Drives the loading screen UI from message-system events. Progress messages set a slider through
 * a curve, and the start, transition and done messages switch between the loading group and the
 * tap-to-continue group. Whether the save game has been in the pitstop picks the look: before
 * that, logo splashes show with first-run intro stages; after it, the infographic objects,
 * infographicMaterial and a random flavour text show. Every progress update applies that choice
 * again and forces the loading group visible, until LoadingInTransitionDone swaps it for the tap
 * prompt.
 */
using UnityEngine;

using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class LoadingProgressBar : MonoBehaviour
	{

		public UISlider progressSlider;
		/// <summary>
		/// Maps raw progress 0..1 onto 0..0.98, so a finished load (Evaluate(1) = 0.98) still
		/// leaves the slider slightly short of full.
		/// </summary>
		public AnimationCurve progressToSliderCurve = AnimationCurve.Linear(0, 0, 1, 0.98f);
		
		public GameObject loadingGroup;
		public GameObject tapToContinueGroup;

		public UIRoot uiRoot;

		
		public UILocalizeLabel loadingMessage;
		public UILocalizeLabel firstRunSubtitleLabel;
		
		public LoadingScreenEntry[] firstRunIntroMaterials;
		public Material infographicMaterial;
		
		public Renderer infographicRenderer;

		public GameObject[] infographicGOs;
		public GameObject[] logoSplashGOs;
		
		void Start()
		{
			MessageSystem.Register<LoadingProgress>(OnUpdateProgress);
			MessageSystem.Register<LoadingStarted>(LoadingStarted);
			MessageSystem.Register<TransitionInStarted>(OnTransitionInStart);
			MessageSystem.Register<TransitionOut>(OnTransitionOut);
			MessageSystem.Register<LoadingInTransitionDone>(LoadingInTransitionDone);

			loadingGroup.SetActive(true);
			tapToContinueGroup.SetActive(false);
			loadingMessage.gameObject.SetActive(false);
			// Calling this with 0 applies the first-run or infographic visuals before any loading
			// message arrives.
			UpdateProgress(0);
		}
		
		void OnTransitionInStart(TransitionInStarted message)
		{
			loadingMessage.gameObject.SetActive(false);
			UpdateProgress(0);
		}
		
		void LoadingStarted(LoadingStarted message)
		{
			progressSlider.value = 0;
			loadingGroup.SetActive(true);
			uiRoot.gameObject.SetActive(true);
			tapToContinueGroup.SetActive(false);
			
			// Random.Range with ints excludes its upper bound, so this picks an index from 0 to
			// Length-1. The flavour text array must therefore not be empty.
			loadingMessage.SetLocalizedString(TweakableData.Instance.loadingFlavourTexts[Random.Range(0,TweakableData.Instance.loadingFlavourTexts.Length)]);
            // The text is assigned on every load but only made visible for players who have been
            // in the pitstop.
            if(MonoSingleton<SessionHandler>.Instance.SaveGame.HasBeenInPitstop)
			{
				loadingMessage.gameObject.SetActive(true);
			}
			else
				loadingMessage.gameObject.SetActive(false);
		}
		
		void OnUpdateProgress(LoadingProgress message)
		{
			UpdateProgress(message.Progress);
		}

		void UpdateProgress(float progress)
		{
			float curveProgress = progressToSliderCurve.Evaluate(progress);

            if (!MonoSingleton<SessionHandler>.Instance.SaveGame.HasBeenInPitstop)
            {
				for(int i = 0; i<logoSplashGOs.Length;i++)
					logoSplashGOs[i].SetActive(true);
				for(int i = 0; i<infographicGOs.Length;i++)
					infographicGOs[i].SetActive(false);

				firstRunSubtitleLabel.gameObject.SetActive(true);
				// Compares the curved value, not raw progress, against each start, so entries must
				// be in ascending loadingFractionStart order. With starts 0, 0.3 and 0.6 and a
				// curved value of 0.45, the scan skips index 2 and uses index 1. If no start is
				// reached, the renderer keeps its previous material.
				for(int i = firstRunIntroMaterials.Length-1; i >= 0; i--)
				{
                    //Show the last one that is passed
					if(curveProgress >= firstRunIntroMaterials[i].loadingFractionStart)
					{
						if(firstRunIntroMaterials[i].subtitle != null)
						{
							firstRunSubtitleLabel.gameObject.SetActive(true);
							firstRunSubtitleLabel.SetLocalizedString(firstRunIntroMaterials[i].subtitle);
						}
						else
						{
							firstRunSubtitleLabel.gameObject.SetActive(false);
						}


						infographicRenderer.material = firstRunIntroMaterials[i].material;
						infographicRenderer.material.SetTexture(0,firstRunIntroMaterials[i].texture.Texture);
						break;
					}
				}
			}
			else
			{
				for(int i = 0; i<logoSplashGOs.Length;i++)
					logoSplashGOs[i].SetActive(false);
				for(int i = 0; i<infographicGOs.Length;i++)
					infographicGOs[i].SetActive(true);

				firstRunSubtitleLabel.gameObject.SetActive(false);
				infographicRenderer.material = infographicMaterial;
			}
            // The loading group is re-enabled and the tap prompt hidden on every update, so a late
            // progress message brings the loading view back.
            progressSlider.value = curveProgress;
			loadingGroup.SetActive(true);
			tapToContinueGroup.SetActive(false);
		}

		void OnTransitionOut(TransitionOut message)
		{
			tapToContinueGroup.SetActive(false);
		}
		
		void LoadingInTransitionDone(LoadingInTransitionDone message)
		{
			// Once the in-transition finishes, the progress view is hidden and the tap-to-continue
			// prompt takes its place.
			loadingGroup.SetActive(false);
			tapToContinueGroup.SetActive(true);
		}
	}
}
