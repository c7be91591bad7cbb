/*
 * Wraps the Facebook Unity SDK in a single scene instance: CreateAsync creates it, starts FB.Init
 * and waits frame by frame until the SDK reports initialized before calling back. Login either
 * refreshes an existing token and checks for the user_friends permission, or requests that
 * permission in a fresh login, and each successful route calls GetProfile, which stores the
 * account name in a static field. Login and profile callbacks live in instance fields, so a newer
 * call replaces a pending one. Logging out also resets the shared identity when it came from
 * Facebook.
 */
using Facebook.Unity;
using ElvaRen.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

public class FacebookHelper : MonoSingleton<FacebookHelper>
{
    public static AccessToken Token { get { return AccessToken.CurrentAccessToken; } }
    public static string UserID { get { return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : string.Empty; } }
    public static string Name { get { return _name; } set { _name = value; } }

    public bool IsLoggedIn
    {
        get
        {
            Debug.Log("Facebook Is Logged In: " + FB.IsLoggedIn);
            return FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// Cleared by OnInitComplete once FB.Init reports back.
    /// </summary>
    private static bool isInitializing = true;
    private static string _name;

    /// <summary>
    /// Kept so HandleLogin, which the SDK calls with only the result, can reach the caller; only
    /// the fresh-login path reads it.
    /// </summary>
    private Action<bool, IResult> loginCallback;
    private Action<string> profileCallback;

    public static IEnumerator CreateAsync(Action initDoneCallback)
    {

        MonoSingleton<FacebookHelper>.Create();
        // wait for a frame, since we attached the instance to a GameObject
        yield return null;

        // Init Facebook SDK
        MonoSingleton<FacebookHelper>.Instance.InitializeFacebookSDK();

        // wait until the SDK is initialized
        while (!FB.IsInitialized)
        {
            yield return null;
        }

        // Finish
        if (initDoneCallback != null) { initDoneCallback(); }
    }

    /// <summary>
    /// repeat allows exactly one retry: a refreshed token without user_friends leads to logout and
    /// a second Login with repeat false, which reports failure instead of retrying again.
    /// </summary>
    public void Login(Action<bool, IResult> callback, bool repeat = true)
    {
        loginCallback = callback;
        if (FB.IsLoggedIn)
        {
            FB.Mobile.RefreshCurrentAccessToken((result) =>
            {
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                {
                    if (AccessToken.CurrentAccessToken.Permissions.Contains("user_friends"))
                    {
                        MonoSingleton<FacebookHelper>.Instance.GetProfile();
                        // The caller hears of success before the profile request answers, with a
                        // null result, and GetProfile is given no callback here.
                        callback.Invoke(true, null);
                    }
                    else
                    {
                        Debug.Log("Facebook doesn't have permission");
                        LogoutFacebook();
                        
                        if (repeat)
                        {
                            Login(callback, false);
                        }
                        else if (callback != null)
                        {
                            callback(false, result);
                        }
                    }
                }
                else
                {
                    Debug.Log("Facebook Error: " + result.Error + ", Cancel: " + result.Cancelled);
                    Debug.Log("Facebook raw: " + result.RawResult);
                    LogoutFacebook();
                    if (callback != null)
                    {
                        callback(false, result);
                    }
                }

            });
        }
        else
        {

            // The outcome reaches the caller through HandleLogin and the stored loginCallback.
            FB.LogInWithReadPermissions(new List<string>() { "user_friends" }, HandleLogin);
        }
    }

    private void LoginSuccess(ILoginResult result)
    {
        GetProfile();
        if (loginCallback != null)
        {
            loginCallback(true, result);
        }
    }

    private void HandleLogin(ILoginResult result)
    {
        if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
        {
            LoginSuccess(result);
        }
        else
        {
            Debug.Log("FacebookLogin Error: " + result.Error + ", Cancel: " + result.Cancelled);
            Debug.Log("FacebookLogin raw: " + result.RawResult);
            if (loginCallback != null)
            {
                loginCallback(false, result);
            }
        }
    }

    public void GetProfile(Action<string> callback = null)
    {
        // Passing null clears any callback left by an earlier call, so a request still in flight
        // reports to the newest caller only.
        profileCallback = callback;
        FB.API("/me", HttpMethod.GET, HandleGetProfile, null);
    }

    private void HandleGetProfile(IGraphResult profile)
    {
        // On a Graph error the user is logged out and profileCallback is not called.
        if (!string.IsNullOrEmpty(profile.Error))
        {
            LogoutFacebook();
        }
        else
        {
            // Reads the "name" entry of the /me response.
            Name = profile.ResultDictionary["name"].ToString();
            if (profileCallback != null)
            {
                profileCallback(Name);
            }
        }
    }

    public void LogoutFacebook()
    {
        // Only a Facebook-based identity is replaced, by the authenticated platform social user if
        // there is one, otherwise by the guest identity; other identities are left as they are.
        if (IdentityHandler.Instance.Me.Network == Assets.Code.Framework.Social.SocialAccount.Facebook)
        {
            if (Social.localUser.authenticated)
            {
                IdentityHandler.Instance.Me = Assets.Code.Framework.Social.Person.CreateFromUnitySocialUser(Social.localUser);
            }
            else
            {
                IdentityHandler.Instance.Me = IdentityHandler.Guest;
            }
        }

        FB.LogOut();
        Name = string.Empty;
    }


    public void OnInitComplete()
    {

        // A token that exists while FB reports not logged in is only logged, not cleared.
        if (AccessToken.CurrentAccessToken != null && !FB.IsLoggedIn)
        {
            Log.Info("Facebook not logged in");
        }
        isInitializing = false;
    }

    public void OnHideUnity(bool isGameShown)
    {
    }
    #region FacebookSDK

    internal void InitializeFacebookSDK()
    {
        FB.Init(this.OnInitComplete, this.OnHideUnity);
    }

    #endregion
}
