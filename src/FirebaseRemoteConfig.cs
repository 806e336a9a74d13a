/*
 * Holds tuning values in static fields that serve as defaults and are overwritten by Firebase
 * Remote Config. Start checks the Firebase dependencies, registers the defaults and requests a
 * fetch. FetchComplete then activates the result and copies each value back into the statics when
 * the fetch succeeded. The object survives scene loads, and test repeats the same sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using System.Threading.Tasks;

public class FirebaseRemoteConfig : MonoBehaviour
{
    /// <summary>
    /// Prefix for this class's log messages.
    /// </summary>
    public static string TAG { get { return "[FirebaseRemoteConfig] "; } }

    /// <summary>
    /// These values are both the remote defaults and what stays in use if no fetch succeeds.
    /// </summary>
    public static float summary_ads_soft = 3.5f;
    public static string Interstitial_ads_system = "https://content.example/balance/and/config/AdConfig_0.01.txt";
    public static string rubber_banding_stages = "0;0;0";
    public static int default_steering = 0;
    public static int skip_stage_cost = 10;
    public static string tut_case_fixed = "1;10;3";
    public static int tut_multi_fixed = 133;
    public static int summary_ads_amount = 1;
    public static int lvlup_ads_amount = 1;

    public static bool init = false;

    public static float first_moto_slow = 1;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Make sure Firebase dependencies are available.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            // Task.Result holds the dependency status; only Available goes on to set defaults and
            // fetch, and any other status is logged with nothing else done.
            Firebase.DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                // Defaults are built from the current static values, so a run after a successful
                // fetch registers the fetched values as the new defaults. Several keys, such as
                // the gift and case ad amounts and iap_entry_id, get fixed defaults and have no
                // static field in this class.
                Dictionary<string, object> defaults = new Dictionary<string, object>();
                defaults.Add("summary_ads_amount", summary_ads_amount);
                defaults.Add("summary_ads_soft", summary_ads_soft);
                defaults.Add("lvlup_ads_amount", lvlup_ads_amount);
                defaults.Add("case_premium_ads_amount", 1);
                defaults.Add("case_normal_ads_amount", 1);
                defaults.Add("Interstitial_ads_system", Interstitial_ads_system);
                defaults.Add("rubber_banding_stages", rubber_banding_stages);
                defaults.Add("gift_ad_soft_amount", 1000);
                defaults.Add("gift_ad_hard_amount", 50);
                defaults.Add("gift_ad_car_id", 0);
                defaults.Add("gift_soft_amount", 1000);
                defaults.Add("gift_hard_amount", 50);
                defaults.Add("gift_car_id", 0);
                defaults.Add("default_steering", default_steering);
                defaults.Add("skip_stage_cost", skip_stage_cost);
                defaults.Add("tut_case_fixed", tut_case_fixed);
                defaults.Add("tut_multi_fixed", tut_multi_fixed);
                defaults.Add("iap_entry_id", "sp_0");
                defaults.Add("first_moto_slow", first_moto_slow);

                // Defaults are set before the fetch so that keys missing on the server still
                // return a value.
                Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);

                // A zero cache expiration asks for fresh values instead of reusing cached ones.
                System.Threading.Tasks.Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
                fetchTask.ContinueWith(FetchComplete);
            }
            else
            {
                Debug.Log(TAG + string.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    void FetchComplete(Task fetchTask)
    {
        // Activation runs whatever the fetch status was; the statics are copied only on Success,
        // so any other status leaves them unchanged.
        Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case Firebase.RemoteConfig.LastFetchStatus.Success:
                summary_ads_soft = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("summary_ads_soft").DoubleValue;
                Interstitial_ads_system = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("Interstitial_ads_system").StringValue;
                rubber_banding_stages = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("rubber_banding_stages").StringValue;
                // The new string is handed to InGameTSVManager right after it is read.
                InGameTSVManager.instance.LoadRubberBandingDataFirebase(rubber_banding_stages);
                // Numbers arrive as doubles; casting to int drops the fraction, so 2.9 becomes 2.
                default_steering = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("default_steering").DoubleValue;
                skip_stage_cost = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("skip_stage_cost").DoubleValue;
                tut_case_fixed = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("tut_case_fixed").StringValue;
                tut_multi_fixed = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("tut_multi_fixed").DoubleValue;
                summary_ads_amount= (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("summary_ads_amount").DoubleValue;
                lvlup_ads_amount = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("lvlup_ads_amount").DoubleValue;
                first_moto_slow = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("first_moto_slow").DoubleValue;
                break;
        }
    }

    /// <summary>
    /// Repeats the startup sequence with the same defaults.
    /// </summary>
    public void test()
    {
        // Defaults are read from the statics at call time, so values fetched earlier become the
        // defaults here.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            Firebase.DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Dictionary<string, object> defaults = new Dictionary<string, object>();
                defaults.Add("summary_ads_amount", summary_ads_amount);
                defaults.Add("summary_ads_soft", summary_ads_soft);
                defaults.Add("lvlup_ads_amount", lvlup_ads_amount);
                defaults.Add("case_premium_ads_amount", 1);
                defaults.Add("case_normal_ads_amount", 1);
                defaults.Add("Interstitial_ads_system", Interstitial_ads_system);
                defaults.Add("rubber_banding_stages", rubber_banding_stages);
                defaults.Add("gift_ad_soft_amount", 1000);
                defaults.Add("gift_ad_hard_amount", 50);
                defaults.Add("gift_ad_car_id", 0);
                defaults.Add("gift_soft_amount", 1000);
                defaults.Add("gift_hard_amount", 50);
                defaults.Add("gift_car_id", 0);
                defaults.Add("default_steering", default_steering);
                defaults.Add("skip_stage_cost", skip_stage_cost);
                defaults.Add("tut_case_fixed", tut_case_fixed);
                defaults.Add("tut_multi_fixed", tut_multi_fixed);
                defaults.Add("iap_entry_id", "sp_0");
                defaults.Add("first_moto_slow", first_moto_slow);

                Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);

                System.Threading.Tasks.Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
                fetchTask.ContinueWith(FetchComplete);
            }
            else
            {
                Debug.Log(TAG + string.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }
}
