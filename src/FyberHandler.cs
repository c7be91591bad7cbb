/*
 * Loads, caches and shows three ad formats through the ad SDK and reports results to callers. At
 * start it listens for pit stop messages, starts the SDK and, after two real seconds, requests a
 * rewarded video, an interstitial and an offer wall and checks for offer coins. Availability
 * callbacks store each ready ad. The Show methods start a cached ad once, mute audio and keep the
 * caller's callback; the finished callback unmutes audio, requests the next ad and passes on the
 * status. When the SDK reports no ad, a coroutine re-requests that format every 60 real seconds
 * until one is cached, and offer wall coin deltas are credited to the vault.
 */
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using Facebook.Unity;

public class FyberHandler : MonoSingleton<FyberHandler>
{
    /// <summary>
    /// Cached ready ads; null means none is ready, and each is cleared as soon as it is started so
    /// it is shown once.
    /// </summary>
    FyberPlugin.Ad m_rewardedVideoAd;
    FyberPlugin.Ad m_interstitialAd;
    FyberPlugin.Ad m_offerwallAd;
    /// <summary>
    /// Per-format flags that allow one retry coroutine per format at a time.
    /// </summary>
    bool requestingRewarded;
    bool requestingInterstitial;
    bool requestingOfferWall;
    /// <summary>
    /// Stored only when an ad is actually started; the rewarded and interstitial callbacks are
    /// cleared after one call.
    /// </summary>
    System.Action<AdStatus> rewardedAdShowCallback;
    System.Action<AdStatus> interstitialShowCallback;
    System.Action<AdStatus> offerwallAdShowCallback;

    /// <summary>
    /// Counts fully opened pit stop menus; interstitials show only on even counts, e.g. the second
    /// and fourth.
    /// </summary>
    public int counterForAds = 0;
    /// <summary>
    /// Cleared at each pit stop and set by a rewarded or interstitial show, so after either no
    /// interstitial shows until the next pit stop.
    /// </summary>
    bool adShownThisPitstop = false;

    public bool IsRewardedAdReady
    {
        get { return m_rewardedVideoAd != null; }
    }

    public bool IsInterstitialReady
    {
        get { return m_interstitialAd != null; }
    }

    public bool IsOfferWallReady
    {
        get { return m_offerwallAd != null; }
    }

    void Start()
    {
        MessageSystem.Register<OnPitStopMenuFullyOpened>(OnEnterPitStop, this.gameObject);

        FyberLogger.EnableLogging(false);

        // Initialize the SDK. Security token is optional!
        string appID = "YOUR_FYBER_APP_ID";
        Settings settings = Fyber
            .With(appID)
            // Optional, provide the security token which can be obtained from the manage.fyber.com.
            .WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")

            // Optional, allows publisher to track users with different user id across platforms or create server to server rewarding
            .WithUserId(BrainCloudWrapper.GetInstance().GetStoredProfileId())

            .Start();

        InstallReporter.Create(appID).Report();
        // The first requests wait two real seconds, unaffected by time scale.
        StartCoroutine(DelayedRequestRewardedAd());
    }

    void OnEnterPitStop(OnPitStopMenuFullyOpened obj)
    {
        adShownThisPitstop = false;
        counterForAds++;
    }

    public IEnumerator DelayedRequestRewardedAd()
    {
        yield return new WaitForSecondsRealtime(2.0f);
        RequestRewardedAd();
        RequestInterstitial();
        RequestOfferWallAd();
        CheckFyberCoinsFromOffers();
    }

    public void CheckFyberCoinsFromOffers()
    {
        VirtualCurrencyRequester
            .Create()
            .ForCurrencyId("coin")
            .NotifyUserOnReward(false)
            .Request();
    }

    public void RequestRewardedAd()
    {
        RewardedVideoRequester
            .Create()

            // Optional, when set to true, the SDK will notify the end user on video completion and coins reward. Defaults to true.
            .NotifyUserOnCompletion(false)

            .Request();
    }

    public void RequestOfferWallAd()
    {
        OfferWallRequester
            .Create()
            .Request();
    }

    void RequestInterstitial()
    {
        Debug.Log("*********************RequestInterstitial");

        // Players holding the disableadsforever vault entry never request interstitials.
        if (!IdentityHandler.Vault.Has("disableadsforever"))
        {
            InterstitialRequester
        .Create()
        .Request();
        }
    }

    /// <summary>
    /// The SDK events are static, so handlers added here are removed in OnDisable to avoid
    /// duplicate calls after re-enabling.
    /// </summary>
    void OnEnable()
    {
        FyberCallback.AdAvailable += FyberAdAvailable;
        FyberCallback.AdNotAvailable += FyberAdNotAvailable;
        FyberCallback.RequestFail += RequestFailed;
        FyberCallback.AdFinished += FyberAdFinished;
        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
        FyberCallback.NativeError += NativeError;
    }

    void OnDisable()
    {
        FyberCallback.AdAvailable -= FyberAdAvailable;
        FyberCallback.AdNotAvailable -= FyberAdNotAvailable;
        FyberCallback.RequestFail -= RequestFailed;
        FyberCallback.AdFinished -= FyberAdFinished;
        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
        FyberCallback.NativeError -= NativeError;
    }

    void NativeError(string obj)
    {
        Debug.Log("*********************Fyber NativeError " + obj);
    }

    void RequestFailed(RequestError obj)
    {
        Debug.Log("*********************Fyber RequestFailed " + obj.Description);
    }

    void FyberAdNotAvailable(AdFormat obj)
    {
        Debug.Log("*********************Fyber AD NOT Available");

        // Starts a retry loop only if none is already running for this format.
        if (!isRequestingAd(obj))
        {
            MonoSingleton<FyberHandler>.Instance.StartCoroutine(RequestAdAsync(obj));
        }
    }

    bool isRequestingAd(AdFormat format)
    {
        switch (format)
        {
            case AdFormat.REWARDED_VIDEO:
                return requestingRewarded;

            case AdFormat.INTERSTITIAL:
                return requestingInterstitial;

            case AdFormat.OFFER_WALL:
                return requestingOfferWall;

            default: return false;
        }
    }

    void setRequestingAd(AdFormat format, bool value)
    {
        switch (format)
        {
            case AdFormat.REWARDED_VIDEO:
                requestingRewarded = value;
                break;

            case AdFormat.INTERSTITIAL:
                requestingInterstitial = value;
                break;

            case AdFormat.OFFER_WALL:
                requestingOfferWall = value;
                break;
        }
    }

    IEnumerator RequestAdAsync(AdFormat format)
    {
        if (isRequestingAd(format))
        {
            yield break;
        }

        // The flag stays set until an ad arrives or the loop ends, so repeated not-available
        // reports don't stack loops; an unknown format skips the loop.
        setRequestingAd(format, true);

        while ((format == AdFormat.REWARDED_VIDEO && !IsRewardedAdReady) ||
               (format == AdFormat.INTERSTITIAL && !IsInterstitialReady) ||
               (format == AdFormat.OFFER_WALL && !IsOfferWallReady))
        {
            switch (format)
            {
                case AdFormat.REWARDED_VIDEO:
                    RequestRewardedAd();
                    break;

                case AdFormat.OFFER_WALL:
                    RequestOfferWallAd();
                    break;

                case AdFormat.INTERSTITIAL:
                    RequestInterstitial();
                    break;
            }

            // Waits a real minute between requests; the loop ends once FyberAdAvailable caches an
            // ad of this format.
            yield return new WaitForSecondsRealtime(60f);
        }

        setRequestingAd(format, false);
    }

    void FyberAdAvailable(Ad ad)
    {
        // Clearing the flag lets a later not-available report start a new retry loop.
        setRequestingAd(ad.AdFormat, false);

        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                m_rewardedVideoAd = ad;
                break;

            case AdFormat.INTERSTITIAL:
                m_interstitialAd = ad;
                break;

            case AdFormat.OFFER_WALL:
                m_offerwallAd = ad;
                break;
        }
    }

    void FyberAdFinished(AdResult adResult)
    {
        Debug.Log("*********************FyberAdFinished " + adResult);
        // Undoes the mute applied when the ad was started.
        FabricAudioManager.UnmuteAudio(this);

        switch (adResult.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                // Requests the next rewarded video so one is cached for the following show.
                RequestRewardedAd();
                Debug.Log("rewarded video closed with result: " +
                      adResult.Status +
                      "and message: " +
                      adResult.Message);
                // Counted for every finished rewarded video, whatever its status.
                MonoSingleton<SessionHandler>.Instance.SaveGame.TotalAdsWatched++;
                // Any status other than OK reaches the caller as ERROR.
                if (adResult.Status == AdStatus.OK)
                {
                    if (rewardedAdShowCallback != null)
                    {
                        rewardedAdShowCallback(AdStatus.OK);
                    }
                }
                else
                {
                    if (rewardedAdShowCallback != null)
                    {
                        rewardedAdShowCallback(AdStatus.ERROR);
                    }
                }
                rewardedAdShowCallback = null;
                break;

            case AdFormat.INTERSTITIAL:
                RequestInterstitial();
                Debug.Log("INTERSTITIAL closed with result: " +
                      adResult.Status +
                      "and message: " +
                      adResult.Message);

                if (adResult.Status == AdStatus.OK)
                {
                    if (interstitialShowCallback != null)
                    {
                        interstitialShowCallback(AdStatus.OK);
                    }
                }
                else
                {
                    if (interstitialShowCallback != null)
                    {
                        interstitialShowCallback(AdStatus.ERROR);
                    }
                }

                interstitialShowCallback = null;
                break;

            case AdFormat.OFFER_WALL:
                // Checks for coins earned in the wall before requesting a new one; the caller gets
                // the raw status, and this callback is kept.
                CheckFyberCoinsFromOffers();
                if (offerwallAdShowCallback != null)
                {
                    offerwallAdShowCallback(adResult.Status);
                }
                RequestOfferWallAd();
                break;
        }
    }

    public void ShowRewardedVideo(System.Action<AdStatus> callback)
    {
        // With no cached ad the callback is neither stored nor called; a request is sent so that a
        // later call may succeed.
        if (m_rewardedVideoAd != null)
        {
            adShownThisPitstop = true;
            rewardedAdShowCallback = callback;
            FabricAudioManager.MuteAudio(this);

            m_rewardedVideoAd.Start();
            m_rewardedVideoAd = null;
        }
        else
        {
            RequestRewardedAd();
        }
    }

    public void ShowOfferWall(System.Action<AdStatus> callback)
    {
        if (m_offerwallAd != null)
        {
            offerwallAdShowCallback = callback;
            FabricAudioManager.MuteAudio(this);

            m_offerwallAd.Start();
            m_offerwallAd = null;
        }
        else
        {
            RequestOfferWallAd();
        }
    }

    public void ShowInterstitial(System.Action<AdStatus> callback)
    {
        if (m_interstitialAd != null && !IdentityHandler.Vault.Has("disableadsforever"))
        {
            // Shows only on an even pit stop count, when nothing was shown this pit stop and the
            // highest tier reached is at least 2; otherwise the cached ad is kept and the callback
            // is not called.
            if (counterForAds % 2 == 0 && !adShownThisPitstop && MonoSingleton<SessionHandler>.Instance.SaveGame.HighestTierReached >= 2)
            {
                adShownThisPitstop = true;
                interstitialShowCallback = callback;
                FabricAudioManager.MuteAudio(this);

                m_interstitialAd.Start();
                m_interstitialAd = null;
            }
        }
        else
        {
            RequestInterstitial();
        }
    }

    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        Debug.Log("Delta of coins: " + response.DeltaOfCoins);
        // Credits the reported coin delta under the Offerwall key.
        IdentityHandler.Vault.Credit("Offerwall", (uint)response.DeltaOfCoins);
    }

    public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        Debug.Log(string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}", vcsError.Type, vcsError.Code, vcsError.Message));
    }
}
