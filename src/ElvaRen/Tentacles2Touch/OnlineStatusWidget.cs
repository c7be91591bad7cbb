/*
 * Shows either the online or the offline object. Awake starts from whether the last cloud save
 * succeeded, then subscribes to network status messages and requests a fresh status. Later updates
 * repaint only when the online flag actually changes.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.WindowsMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class OnlineStatusWidget : MonoBehaviour
	{
		public GameObject _onlineObject;
		public GameObject _offlineObject;

		private bool _isOnline;
		public void Awake ()
		{
			_isOnline = SessionHandler.Instance.WasLastCloudSaveSuccessfull;

			MessageSystem.Register<NetworkStatusChanged>(OnNetworkStatusChanged, gameObject);
			MessageSystem.Send(new RequestNetworkStatusChanged());

			SetStatus();
        }

		void OnNetworkStatusChanged(NetworkStatusChanged message)
		{
			if (message.IsOnline != _isOnline)
			{
				_isOnline = message.IsOnline;
				SetStatus();
			}
		}

		void SetStatus()
		{
			_onlineObject.SetActive(_isOnline);
			// The two objects are always opposite, so exactly one is active.
			_offlineObject.SetActive(!_isOnline);
		}


	}
}
