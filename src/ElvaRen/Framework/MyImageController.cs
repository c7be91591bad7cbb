/*
 * Shows the local player's profile image on a UITexture. Each OnEnable reads IdentityHandler.Me,
 * and after Start every ConnectionSucceeded message replaces it with message.Me. Setting Person
 * resets to the default texture, then loads Facebook images through a coroutine on the
 * IdentityHandler singleton and all others through GetImageTexture.
 */
using UnityEngine;
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

namespace ElvaRen.Framework
{
    public class MyImageController : MonoBehaviour {

        [SerializeField]
        private UITexture uiTexture;
        [SerializeField]
        private Texture defaultTexture;

        [SerializeField]
        private SocialAccount _SocialAccount;
        [SerializeField]
        private bool _useSpecificSocialAccount;

        private Person person;

        public SocialAccount SocialAccount { set { _SocialAccount = value; } }

        private void Start() {
            MessageSystem.Register<ConnectionSucceeded>(OnConnect, gameObject);
        }

        private void OnEnable() {
            // The texture is looked up in OnEnable because OnEnable runs before Start and the
            // setter below needs it. The image is reloaded on every enable.
            if (uiTexture == null) {
                uiTexture = GetComponent<UITexture>();
            }
            Person = MonoSingleton<IdentityHandler>.Instance.Me;
        }

        private void OnConnect(ConnectionSucceeded message) {
            Person = message.Me;
        }

	    public Person Person {
                set
                {
                    uiTexture.material = null;
                    uiTexture.mainTexture = defaultTexture;

                 person = value;

                 if (value != null)
                 {
                     // The callback drops the image if this component was destroyed, the texture
                     // is gone, or Person changed during the load.
                     System.Action<Texture> found = t => { if (this != null && uiTexture != null && person == value) ImageFound(t); };
                     if (value.Network == SocialAccount.Facebook)
                         MonoSingleton<IdentityHandler>.Instance.StartCoroutine(value.LoadFBTexture(found, defaultTexture));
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
