/*
 * Holds two cached panels. Its handlers open the connecting overlay on a Connect message and close
 * it when the connection succeeds or fails; open passes two null arguments.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;



public class ConnectingToDBFlow : MonoBehaviour 
{
    public UICachedPanel ConnectingOverlay;
    public UICachedPanel ConfirmBreakFromDeviceProfile;

	// Use this for initialization
	void Start () 
	{
	}

    void StartConnectionFlow(Connect signal)
    {
        ConnectingOverlay.Open(null, null);
    }

    void ConnectionSucceeded(ConnectionSucceeded signal)
    {
        ConnectingOverlay.Close();
    }

    void ConnectionFailed(ConnectionFailed signal)
    {
        ConnectingOverlay.Close();
    }
}
