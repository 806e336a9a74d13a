/*
 * A generic singleton component that owns the static ad placements (an entry interstitial, an
 * in-game interstitial, a rewarded video and a banner), wires their wrapper events to private
 * handlers, re-raises them as static events and schedules reloads with delayed Invoke calls.
 * Wrapper callbacks are not run where they arrive: each wrapper posts them to pendingActionQueue,
 * and Update drains that queue every frame, so handlers and the public events run on Unity's main
 * thread. A subclass must call InitInternal first, which creates the placements and starts the
 * startup load sequence. InitBanner sets up the banner separately, and MarkLoaderFinished requests
 * the in-game interstitial.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.Ads.Wrappers;

namespace MIVEFEN.Ads.Internal
{
    public abstract class AdMobBase<T> : MonoBehaviour where T : AdMobBase<T>
    {
        private static T instance;
        /// <summary>
        /// Static, so there is one flag per closed type T. Once OnDestroyInternal sets it, it is
        /// never cleared, and Instance stops creating objects.
        /// </summary>
        private static bool applicationIsQuiting = false;
        /// <summary>
        /// True while InitialRequests runs. InterstitialClosed reads it to delay the next in-game
        /// request by an extra 5 seconds.
        /// </summary>
        private bool initialRequestsInProgress = false;

        public static T Instance
        {
            get
            {
                // This uses Unity's null test, so a destroyed component counts as missing and a
                // new one is created, unless the quitting flag is set.
                if (!instance)
                {
                    if (!applicationIsQuiting)
                    {
                        Create();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// The wrappers are static per T. InitInternal replaces the two interstitials and the
        /// rewarded video, but the banner wrapper is created once and is never replaced.
        /// </summary>
        private static InterstitialAdWrapper entryInterstitial = new InterstitialAdWrapper();
        private static InterstitialAdWrapper ingameInterstitial = new InterstitialAdWrapper();

        private static RewardedVideoWrapper rewardedVideo = new RewardedVideoWrapper();

        private static BannerAdWrapper banner = new BannerAdWrapper();

        /// <summary>
        /// Delays in seconds passed to Invoke. The "OnSuccess" values apply after an ad is closed,
        /// and the "OnFail" values apply after a load error.
        /// </summary>
        private float secondsToRequestInterstitialOnSuccess = 2.0f;
        private float secondsToRequestInterstitialOnFail = 10.0f;
        private float secondsToRequestVideoAdOnSuccess = 2.0f;
        private float secondsToRequestVideoAdOnFail = 10.0f;
        private float secondsToRequestBannerOnFail = 10.0f;

        #region events
        /// <summary>
        /// These are raised only through TryLaunchAction from queued wrapper callbacks, so
        /// subscribers run during Update and not on the callback's thread.
        /// </summary>
        public static event System.Action onInterstitialReceivedEvent;
        public static event System.Action onInterstitialReceiveFailedEvent;
        public static event System.Action onInterstitialDismissedEvent;
        public static event System.Action onInterstitialShownEvent;
        public static event System.Action onInterstitialShowFailedEvent;
        public static event System.Action onInterstitialClickedEvent;

        public static event System.Action onRewardedVideoReceivedEvent;
        public static event System.Action onRewardedVideoReceiveFailedEvent;
        public static event System.Action onRewardedVideoShownEvent;
        public static event System.Action onRewardedVideoShowFailedEvent;
        public static event System.Action onRewardedVideoReceivedRewardEvent;
        public static event System.Action onRewardedVideoFailedReceiveRewardEvent;           
        public static event System.Action onRewardedVideoDismissedEvent;
        public static event System.Action onRewardedVideoLeavingApplicationEvent;
        public static event System.Action onRewardedVideoClickedEvent;

        public static event System.Action onBannerReceivedEvent;
        public static event System.Action onBannerHideEvent;
        public static event System.Action onBannerReceiveFailedEvent;
        public static event System.Action onBannerClickedEvent;

        public event System.Action onNativeAdLoadedEvent;
        #endregion

        protected AdMobBase()
        {
        }

        public static void Create()
        {
            // The object is named after the concrete type. DontDestroyOnLoad keeps it, and the
            // queue draining in Update, alive across scene loads.
            GameObject obj = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(obj);
            instance = obj.AddComponent<T>();
        }

        /// <summary>
        /// The wrappers produce into this shared queue, and Update consumes it. Each wrapper
        /// receives this same instance in its Create call.
        /// </summary>
        private Networking.IBlockingQueue<System.Action> pendingActionQueue = new Networking.BlockingQueue<System.Action>();

        protected void InitInternal(string appId, 
                                    string entryId,
                                    string ingameId,
                                    string rewardedId, 
                                    string bannerId, 
                                    string nativeId)
        {
            // Initializes the SDK with the app id, then removes the handlers from the current
            // wrappers before they are replaced. Without that step, the old wrappers would still
            // call into this component. A null or empty placement id leaves its new wrapper
            // uncreated.
            GoogleMobileAds.Api.MobileAds.Initialize(appId);

            ClearInterstitial(entryInterstitial);
            ClearInterstitial(ingameInterstitial);
            ClearRewardedVideo(rewardedVideo);

            entryInterstitial = new InterstitialAdWrapper();
            ingameInterstitial = new InterstitialAdWrapper();
            rewardedVideo = new RewardedVideoWrapper();

            CreateInterstitialPlacement(entryInterstitial, entryId);
            CreateInterstitialPlacement(ingameInterstitial, ingameId);
            CreateRewardedPlacement(rewardedVideo, rewardedId);

            StartCoroutine(InitialRequests());
        }

        /// <summary>
        /// Waits one frame first. If AdsEnabled, it loads the entry interstitial and waits for it
        /// up to 2 seconds of frame time. It then loads the rewarded video, whatever AdsEnabled is,
        /// with its own 2-second limit. For example, if the entry ad loads after 0.5 s and the
        /// video never loads, the flag clears after about 2.5 s.
        /// </summary>
        IEnumerator InitialRequests()
        {
            initialRequestsInProgress = true;
            float timeout = 2f;
            float timeWaited = 0f;

            yield return null;

            if(AdsEnabled)
            {
                entryInterstitial.Load();

                timeWaited = 0f;
                // Time.deltaTime is summed per frame, so the limit is game time and not wall-clock
                // time.
                while(timeWaited < timeout
                    && entryInterstitial.IsLoaded() == false)
                {
                    timeWaited += Time.deltaTime;
                    yield return null;
                }
            }

            timeWaited = 0f;
            RequestRewardedVideo();
            while (timeWaited < timeout 
                && rewardedVideo.IsLoaded() == false)
            {
                timeWaited += Time.deltaTime;
                yield return null;
            }

            initialRequestsInProgress = false;
        }

        void TryLaunchAction(System.Action action)
        {
            // An event with no subscribers is null, so it is checked before it is invoked.
            if(action != null)
            {
                action.Invoke();
            }
        }

        // Initialize
        protected void InitBanner(string bannerId, Vector2 size, BannerPosition pos)
        {
            // When AdsEnabled is false, no banner is created. Later banner calls then see an
            // uncreated wrapper, which reports itself as not loaded and not visible.
            if(AdsEnabled)
            {
                CreateBannerPlacement(banner, bannerId, size, pos);

                banner.LoadSuccessEvent += BannerLoaded;
                banner.ClosedEvent += BannerHide;
                // Two handlers are attached to the failure event: BannerLoadFailed raises the
                // public event, and BannerLoadFail schedules a new request after
                // secondsToRequestBannerOnFail.
                banner.LoadFailEvent += BannerLoadFailed;
                banner.LoadFailEvent += BannerLoadFail;

                RequestBanner();
            }
        }

        #region initialization
        private void CreateInterstitialPlacement(InterstitialAdWrapper placement, string id)
        {
            // An empty id skips creation and handler wiring, so that placement never loads or
            // shows.
            if (string.IsNullOrEmpty(id) == false)
            {
                placement.Create(id, pendingActionQueue);
                placement.AdLoadSuccessEvent += InterstitialLoaded;
                placement.AdLoadFailEvent += InterstitialLoadFail;
                placement.AdClosedEvent += InterstitialClosed;
            }
            else
            {
            }
        }
        private void CreateRewardedPlacement(RewardedVideoWrapper placement, string id)
        {
            if (string.IsNullOrEmpty(id) == false)
            {
                placement.Create(id, pendingActionQueue);
                placement.AdLoadSuccessEvent += RewardedVideoLoaded;
                placement.AdLoadFailEvent += RewardedVideoLoadFail;
                placement.AdClosedEvent += RewardedVideoClosed;
            }
            else
            {
            }
        }
        private void CreateBannerPlacement(BannerAdWrapper placement, string id, Vector2 size, BannerPosition pos)
        {
            if (string.IsNullOrEmpty(id) == false)
            {
                placement.Create(id, size, pos, pendingActionQueue);
            }
            else
            {
            }
        }
        #endregion

        #region bannerEvents
        private void RequestIngameInterstitial()
        {
            ingameInterstitial.Load();
        }
        private void BannerClicked(string id)
        {
            TryLaunchAction(onBannerClickedEvent);
        }
        private void BannerLoaded(string id)
        {
            TryLaunchAction(onBannerReceivedEvent);
        }

        private void BannerHide(string id)
        {
            TryLaunchAction(onBannerHideEvent);
        }
        private void BannerLoadFailed(string id, string msg)
        {
            TryLaunchAction(onBannerReceiveFailedEvent);
        }
        #endregion

        #region interstitial
        private void InterstitialLoaded(string id)
        {
            TryLaunchAction(onInterstitialReceivedEvent);
        }
        /// <summary>
        /// A failure from either interstitial schedules a reload of the in-game one only. Invoke
        /// finds the method by its name string, so renaming RequestIngameInterstitial would break
        /// the retry without a compile error.
        /// </summary>
        private void InterstitialLoadFail(string id, string message)
        {
            Invoke("RequestIngameInterstitial", secondsToRequestInterstitialOnFail);
            TryLaunchAction(onInterstitialReceiveFailedEvent);
        }

        private void InterstitialClosed(string id)
        {
            // The closed ad is matched by id. If both placements share an id, the in-game one is
            // matched first.
            if(id == ingameInterstitial.id)
            {
                ingameInterstitial.wasUsed = true;
            }
            else if(id == entryInterstitial.id)
            {
                entryInterstitial.wasUsed = true;
            }

            // For example, a close during the startup sequence waits 2 + 5 = 7 seconds; a later
            // close waits 2 seconds.
            float secondsToRequestIngame = initialRequestsInProgress
                                            ? secondsToRequestInterstitialOnSuccess + 5f
                                            : secondsToRequestInterstitialOnSuccess;

            Invoke("RequestIngameInterstitial", secondsToRequestIngame);
            TryLaunchAction(onInterstitialDismissedEvent);
        }
        private void InterstitialClicked(string id)
        {
            TryLaunchAction(onInterstitialClickedEvent);
        }
        #endregion
        #region rewardedVideo
        private void RequestRewardedVideo()
        {
            rewardedVideo.Load();
        }

        private void RewardedVideoLoaded(string id)
        {
            TryLaunchAction(onRewardedVideoReceivedEvent);
        }
        private void RewardedVideoLoadFail(string id, string message)
        {
            Invoke("RequestRewardedVideo", secondsToRequestVideoAdOnFail);
            TryLaunchAction(onRewardedVideoReceiveFailedEvent);
        }
        /// <summary>
        /// This reloads after 2 seconds whether or not a reward was earned. The dismissed event
        /// always fires before the reward or no-reward event.
        /// </summary>
        private void RewardedVideoClosed(string id, bool rewardEarned)
        {
            Invoke("RequestRewardedVideo", secondsToRequestVideoAdOnSuccess);
            TryLaunchAction(onRewardedVideoDismissedEvent);

            if (rewardEarned)
            {
                TryLaunchAction(onRewardedVideoReceivedRewardEvent);
            }
            else
            {
                TryLaunchAction(onRewardedVideoFailedReceiveRewardEvent);
            }
        }

        private void RewardedVideoClicked(string id)
        {
            TryLaunchAction(onRewardedVideoClickedEvent);
        }
        #endregion

        #region banner
        /// <summary>
        /// These delegate to the static banner wrapper. Before the banner has been created, they
        /// return false or do nothing.
        /// </summary>
        public bool IsBannerLoaded()
        {
            return banner.IsLoaded();
        }
        public bool IsBannerVisible()
        {
            return banner.IsVisible();
        }

        public void SetBannerVisibility(bool visible)
        {
            banner.SetVisibility(visible);
        }

        private void RequestBanner()
        {
            banner.Load();
        }
        /// <summary>
        /// Removes the four handlers that InitBanner attached. The BannerView itself is not hidden
        /// or released here.
        /// </summary>
        public void DestroyBanner()
        {
            banner.LoadSuccessEvent -= BannerLoaded;
            banner.LoadFailEvent -= BannerLoadFailed;
            banner.LoadFailEvent -= BannerLoadFail;
            banner.ClosedEvent -= BannerHide;
        }
        #endregion

        #region ClearPlacements
        /// <summary>
        /// Detaches the handlers that CreateInterstitialPlacement attached. The caller then
        /// replaces the static field with a new wrapper.
        /// </summary>
        private void ClearInterstitial(InterstitialAdWrapper placement)
        {
            placement.AdLoadSuccessEvent -= InterstitialLoaded;
            placement.AdLoadFailEvent -= InterstitialLoadFail;
            placement.AdClosedEvent -= InterstitialClosed;
            placement = null;
        }

        private void ClearRewardedVideo(RewardedVideoWrapper placement)
        {
            placement.AdLoadSuccessEvent -= RewardedVideoLoaded;
            placement.AdLoadFailEvent -= RewardedVideoLoadFail;
            placement.AdClosedEvent -= RewardedVideoClosed;
            placement = null;
        }
        #endregion

        private void BannerLoadFail(string id, string message)
        {
            Invoke("RequestBanner", secondsToRequestBannerOnFail);
        }

        private void Update()
        {
            System.Action action;
            // DequeueNonBlocking returns null on an empty queue, which ends the loop. Actions
            // enqueued while the loop is running are also run in this same frame.
            while ((action = pendingActionQueue.DequeueNonBlocking()) != null)
            {
                action();
            }
        }

        /// <summary>
        /// Overriding this to return false stops the entry interstitial and the banner from
        /// loading. The rewarded video still loads in InitialRequests.
        /// </summary>
        public virtual bool AdsEnabled
        {
            get
            {
                return true;
            }
        }

        public void MarkLoaderFinished()
        {
            // Skips the request if a delayed in-game request is already scheduled by name, so that
            // two loads are not started.
            if(IsInvoking("RequestIngameInterstitial") == false)
            {
                RequestIngameInterstitial();
            }
        }

        #region ads utils
        protected bool IsEntryInterstitialCached()
        {
            return entryInterstitial.IsLoaded();
        }
        protected bool IsGameInterstitialCached()
        {
            return ingameInterstitial.IsLoaded();
        }

        protected bool TryShowEntryInterstitial()
        {
            return entryInterstitial.TryShow();
        }
        protected bool TryShowGameInterstitial()
        {
            return ingameInterstitial.TryShow();
        }

        protected bool IsRewardedVideoCached()
        {
            return rewardedVideo.IsLoaded();
        }

        public bool TryShowRewardedVideo()
        { 
            return rewardedVideo.TryShow();
        }
        #endregion

        protected bool IsTablet()
        {
            return AdHelper.IsTablet();
        }

        public bool IsTestMode()
        {
            return AdHelper.testModeEnabled;
        }

        /// <summary>
        /// This changes only requests built after the call, because AdHelper.CreateAdRequest reads
        /// the flag each time.
        /// </summary>
        public void SetTestMode(bool val)
        {
            AdHelper.testModeEnabled = val;
        }

        protected string GetTag()
        {
            return "[AdMobBase] ";
        }
       
        private void OnDestroy()
        {
            OnDestroyInternal();
        }

        protected virtual void OnDestroyInternal()
        {
            // Set on any destruction of this component, so Instance will not recreate the object
            // while the application is shutting down.
            applicationIsQuiting = true;
        }
    }
}
