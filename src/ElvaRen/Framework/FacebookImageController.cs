/*
 * Shows a Person's profile image on a UITexture. Setting Person first resets to the default
 * texture, then loads the image by network: Facebook and Google Play Games through coroutines on
 * the IdentityHandler singleton, other networks through GetImageTexture.
 */
using UnityEngine;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;

namespace ElvaRen.Framework
{
    public class FacebookImageController : MonoBehaviour {

        [SerializeField]
        private UITexture uiTexture;
        [SerializeField]
        private Texture defaultTexture;

        private Person person;

        private void Awake() {
            if (uiTexture == null) {
                uiTexture = GetComponent<UITexture>();
            }
        }

	    public Person Person {
                get { return person; }
                set
                {
                    // The material is cleared and the default texture set before the null check,
                    // so a null person shows the default.
                    uiTexture.material = null;
                    uiTexture.mainTexture = defaultTexture;

                 person = value;

                 if (value != null)
                 {
					// A late image for an earlier person is dropped because person no longer
					// equals value. The this != null check uses Unity's destroyed-object
					// comparison.
					System.Action<Texture> found = t => { if (this != null && uiTexture != null && person == value) ImageFound(t); };
					if (value.Network == SocialAccount.Facebook)
                     	MonoSingleton<IdentityHandler>.Instance.StartCoroutine(value.LoadFBTexture(found, defaultTexture));
					else if(value.Network == SocialAccount.GooglePlayGames)
					MonoSingleton<IdentityHandler>.Instance.StartCoroutine(value.LoadGoogleTexture(found, defaultTexture));		
					else
						value.GetImageTexture(found, defaultTexture);
                 }
                }
        }

        private void ImageFound(Texture texture) {
            uiTexture.mainTexture = texture;
        }
    }
}
