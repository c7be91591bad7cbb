/*
 * Wraps Google Play Games setup, sign-in and retrieval of a server auth code, keeping the last
 * successful code in a static field exposed as AccessToken. Initialize builds a default
 * configuration and activates the platform that the other methods call into. Login authenticates
 * and then runs GetAccesTokenAsync as a coroutine on the singleton instance through RefreshToken,
 * while ForceUpdateAuthToken requests the code directly without a coroutine.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using ElvaRen.Framework;
using System.Collections;
using UnityEngine;

public class GooglePlayHelper : MonoSingleton<GooglePlayHelper>
{
    #region statics
    
    /// <summary>
    /// Shared by every GetAccesTokenAsync coroutine; it is set before a request and cleared when
    /// that request's callback runs.
    /// </summary>
    static private bool waitingForToken = false;

    #endregion

    #region fields

    private static string _accessToken = string.Empty;
    private static string _IDToken = string.Empty;

    #endregion

    #region properties

    public static string AccessToken
    {
        get { return _accessToken; }
    }

    #endregion

    #region methods

    public static void ForceUpdateAuthToken(System.Action<string> callback = null)
    {
        PlayGamesPlatform.Instance.GetServerAuthCode(
            (code, token) =>
            {

                // The stored value changes only on success, so a failed request keeps the previous
                // one.
                if (code == CommonStatusCodes.Success || code == CommonStatusCodes.SuccessCached)
                {
                    _accessToken = token;
                }
                if (callback != null)
                {
                    // The callback receives whatever value came back, even when the status was not
                    // a success.
                    callback(token);
                }
            }
            );
    }

    public void Login(bool silent, Action<bool> callback)
    {
        PlayGamesPlatform.Instance.Authenticate((loggedIn) =>
        {
            // The sign-in result is not checked; a token refresh runs whether or not login
            // succeeded.
            RefreshToken(callback);
        }, silent);

    }

    private void Update()
    {
    }

    public static void RefreshToken(Action<bool> callback = null)
    {
        MonoSingleton<GooglePlayHelper>.Instance.StartCoroutine(MonoSingleton<GooglePlayHelper>.Instance.GetAccesTokenAsync(refreshedToken =>
        {
            if (callback != null)
            {
                // Reports true once the coroutine finishes, regardless of whether a new token was
                // obtained.
                callback(true);
            }
        }));
    }
    
    #region Authentication

    public IEnumerator GetAccesTokenAsync(Action<string> callback = null)
    {
        waitingForToken = true;
        PlayGamesPlatform.Instance.GetServerAuthCode(
            (code, token) =>
                {
                    if (code == CommonStatusCodes.Success || code == CommonStatusCodes.SuccessCached)
                    {
                        _accessToken = token;
                    }
                    waitingForToken = false;
                }
            );

        // Polls once per frame until the auth code callback clears the flag; if that callback runs
        // at once, the loop is skipped.
        while (waitingForToken)
        {
            yield return new WaitForEndOfFrame();
        }

        if (callback != null)
        {
            // Passes the stored token, which is the previous value when this request failed.
            callback(_accessToken);
        }
    }

    public void Initialize()
    {
        var config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    
    }

    #endregion
  
    #endregion
}
