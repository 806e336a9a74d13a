using UnityEngine;
using GoogleMobileAds.Api;
using MIVEFEN.Ads.Internal;
using System;

namespace MIVEFEN.Ads
{
    public class AdHelper
    {
        public enum MediationSource
        {
            heyzap = 0,
            adMob
        };
        private static MediationSource mediationSource = MediationSource.adMob;
        /// <summary>
        /// Reread from PlayerPrefs on every get; any stored value other than "heyzap", including
        /// none, yields adMob.
        /// </summary>
        public static MediationSource MediationSrc
        {
            get
            {
                string PlayerPrefsString = PlayerPrefs.GetString("mediationSource");
                if (PlayerPrefsString == MediationSource.heyzap.ToString())
                    mediationSource = MediationSource.heyzap;
                else
                    mediationSource = MediationSource.adMob;

                return mediationSource;
            }
            set
            {
                mediationSource = value;
                PlayerPrefs.SetString("mediationSource", mediationSource.ToString());
                PlayerPrefs.Save();
            }
        }

        public enum AdContentFiltering
        {
            None,
            G, //(General Audiences)
            PG, //(Parental Guidance).
            T,  //(Teen).
            MA  //(Mature Audiences)
        };
        private static AdContentFiltering adContentFiltering = AdContentFiltering.None;
        /// <summary>
        /// An unknown or missing stored string keeps the last in-memory value (initially None)
        /// rather than resetting it; matching ignores case.
        /// </summary>
        public static AdContentFiltering AdContentFilteringVal
        {
            get
            {
                string PlayerPrefsString = PlayerPrefs.GetString("adContentFiltering");

                if (PlayerPrefsString.Equals(AdContentFiltering.None.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    adContentFiltering = AdContentFiltering.None;
                }
                else if (PlayerPrefsString.Equals(AdContentFiltering.G.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    adContentFiltering = AdContentFiltering.G;
                }
                else if (PlayerPrefsString.Equals(AdContentFiltering.PG.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    adContentFiltering = AdContentFiltering.PG;
                }
                else if (PlayerPrefsString.Equals(AdContentFiltering.T.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    adContentFiltering = AdContentFiltering.T;
                }
                else if (PlayerPrefsString.Equals(AdContentFiltering.MA.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    adContentFiltering = AdContentFiltering.MA;
                }

                return adContentFiltering;
            }
            set
            {
                adContentFiltering = value;
                PlayerPrefs.SetString("adContentFiltering", adContentFiltering.ToString());
                PlayerPrefs.Save();
            }
        }

        public static bool testModeEnabled = false;
        /// <summary>
        /// Device ids added as test devices to ad requests only while testModeEnabled is true.
        /// </summary>
        public static string[] testDevices = 
            {
                "FF8A757DD9A0B4F3BF1D7FC416101C14",    // Nexus 5 (4.4.0)
                "8E165D5C7465C7378C8A93D89DB90186",    // EVA-L09 (4.4.0)
                "3598EF54873C6109CCD715B590C4D41A",    // iPhone5 (8.3)
                "38FDCDC91C57D201C229F9402D94DFB1",    // Nexus 6 (4.4.0)
                "2B6CBA5BCD9CDE4A3227DFA14FB2C601",    // Galaxy Note 4 (5.0.1)
                "074CBFF598E9A796FC424378E372E98E",    // Nexus 9 (4.4.0)
                "A71F554923FE1E49EAE9FDFB379EC4C9",    // Sony Honami (4.3)
                "AF60376BE7321B46EC1E5E734050EADF",    // Sony (4.4.0)                    
                "43CD6016E53F7A1D3974AF70BA75ED7C",    // Xperia Z2 Tablet (4.4.0)
                "0A0A3BBDC932DA029E8C0517EEC51C42",    // Huawei 7-30 Honor3 (4.2)
                "9742BAA024E02E79A90BC7AAB867EBDC",    // Sony Xperia Z3 Compact (4.4.0)
                "4DB2E9D1A20F555C40880C975BCF129E",    // Nexus 5 (5.0.1)
                "F373617E8EC917A58FBB8249919AEE00",    // Galaxy S7, Galaxy S8
                "A86BB3A6F6BC6A25841109AD4050F3A3",    // Galaxy S7+
                "1B868E1EBB8198E2B02ECE84A0F1BB8D",    // Galaxy Tab 4
                "38C1978E3A1F84A2A71585594E0ED1B2",    // Galaxy S7 (4.2.2)
                "FD2F03D7EE876A8A466885ABA6B69748",    // Galaxy Tab4 7(4.4.2)
                "63B72AD81061A4D68FEA772883AF036E",    // Galaxy Tab4 7(4.4.2)
                "A3E59A8E72F2111C68CF5EF71F4BEC32",    // Galaxy Tab4 7(4.4.2)
                "B971DF5628506F2979FBB8F3F5E444FC",    // Nexus 6 (5.1.1)
                "D6084A4F557FB23EB353323095E63792",    // iPhone 6S (9.3.1)
                "43123AD9A414E080F86DDEEFCC6D0854",    // iPhone 5s (9.3.5)
                "8460EADB3F111D56D1C84BB166C16AFA",    // iPhone 6 (10.2)
                "049f288684a28f453de9c0c93f86b768",    // Samsung 3 gt-i9300 Android 4.3
                "B7FF32BA748AED3D2D846ACD57C7534B",    // iPhone 5s (10.3.1)
                "4087B31B68A5E851733697859052651B",    // iPhone 4s (9.3.5)
                "336DBA60227C497862F3D32888B864A8"     // iPad
            };

        /// <summary>
        /// Every ad request is built here: the test devices in test mode, and the content rating
        /// when one is set.
        /// </summary>
        public static AdRequest CreateAdRequest()
        {
            AdRequest request;
            AdRequest.Builder requestBuilder = new AdRequest.Builder();
            if (testModeEnabled)
            {
                foreach (string s in testDevices)
                {
                    requestBuilder.AddTestDevice(s);
                }
            }

            // The property rereads PlayerPrefs on each access, so the value is read twice
            // here.
            if(AdContentFilteringVal != AdContentFiltering.None)
            {
                string rating = AdContentFilteringVal.ToString().ToUpper();
                // max_ad_content_rating takes the rating in upper case, e.g. "PG" or "MA".
                request = requestBuilder.AddExtra("max_ad_content_rating", rating).Build();
            }
            else
            {
                request = requestBuilder.Build();
            }
            return request;
        }

        public static bool bannerIsLoading = false;
        public static bool bannerInitialized = false;
        public static bool bannerLoaded = false;

        public static bool currentAppVersionNoAds = false;
        private static int[] appVersionNoAds = { };
        /// <summary>
        /// Returns null when never saved. The stored string ends with a comma, whose empty entry is
        /// skipped, e.g. "3,5," gives {3,5}; a non-numeric entry makes int.Parse throw.
        /// </summary>
        public static int[] AppVersionNoAds
        {
            get
            {
                if (PlayerPrefs.HasKey("appVersionNoAds"))
                {
                    string[] array = PlayerPrefs.GetString("appVersionNoAds").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    appVersionNoAds = new int[array.Length];
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(array[i])) appVersionNoAds[i] = int.Parse(array[i]);
                    }

                    return appVersionNoAds;
                }
                return null;
            }
            set
            {
                appVersionNoAds = value;
                if (value != null)
                {
                    string text = string.Empty;
                    foreach (int num in appVersionNoAds)
                    {
                        // Each number gets a trailing comma, e.g. {3,5} is saved as "3,5,".
                        text += num.ToString() + ",";
                    }
                    PlayerPrefs.SetString("appVersionNoAds", text);
                }
                else
                {
                    PlayerPrefs.DeleteKey("appVersionNoAds");
                }
                PlayerPrefs.Save();
            }
        }
        public static bool IsConnected()
        {
            return Internal.Parameters.isConnected();
        }
        /// <summary>
        /// Tablet means a diagonal over 6 inches and a width over 728 dp.
        /// </summary>
        public static bool IsTablet()
        {
            if (GetScreenInchSize() > 6)
            {
                return CanFitTabletBanner();
            }
            else
            {
                return false;
            }
        }

        //6.0 inches is tablet.
        public static float GetScreenInchSize()
        {
            // Screen.dpi is 0 when Unity cannot detect it; 170 avoids dividing by zero. E.g.
            // 1080x1920 at 170 dpi gives about 13 inches.
            float dpi = Screen.dpi;
            if (Mathf.Approximately(dpi, 0f))
            {
                // average dpi (including low and medium dpi android devices)
                dpi = 170f;
            }

            return Mathf.Sqrt(Mathf.Pow(Screen.height / dpi, 2) + Mathf.Pow(Screen.width / dpi, 2));
        }

        private static bool CanFitTabletBanner()
        {
            bool can = false;
            // max possible banner width 728dp; a dp is a pixel at 160 dpi, and an unknown dpi
            // counts as 170 as in GetScreenInchSize.
            float dpi = Mathf.Approximately(Screen.dpi, 0f) ? 170f : Screen.dpi;
            if (Screen.width * 160f / dpi > 728)
            {
                can = true;
            }

            return can;
        }
    }
}
