using System;
using TelraTia.UnityIAP;
using TelraTia.UnityIAP.Products;
using TelraTia.UnityIAP.Localization;

namespace TelraTia.Telemetry
{
    public static class TelemetryLocationInfo
    {
        public static event Action InfoChanged
        {
            add
            {
                m_InfoChanged -= value;
                m_InfoChanged += value;
            }

            remove
            {
                m_InfoChanged -= value;
            }
        }

        public static string DeviceLocation
        {
            get { return GetNativeCountryCode(); }
        }

        public static string StoreLocation
        {
            get { return GetStoreLocation(); }
        }

        public static void Initialize()
        {
            Store.PurchaseSucceeded += OnStorePurchaseSucceeded;
            StoreLocalization.LocaleChanged += OnStoreLocaleChanged;

            OnStoreLocaleChanged(StoreLocalization.Locale);
        }

        private static string GetNativeCountryCode()
        {
            return NativeLocale.GetCountryCode();
        }

        private static string GetPostPurchaseStoreLocation(string defaultLocation = null)
        {
            return Load(Keys.STORE_LOCATION_POST_PURCHASE, defaultLocation);
        }

        private static string GetPrePurchaseStoreLocation(string defaultLocation = null)
        {
            return Load(Keys.STORE_LOCATION_PRE_PURCHASE, defaultLocation);
        }

        private static string GetStoreLocation()
        {
            string storeLocation = GetPostPurchaseStoreLocation();
            if (!string.IsNullOrEmpty(storeLocation))
            {
                return storeLocation;
            }

            storeLocation = GetPrePurchaseStoreLocation();
            if (!string.IsNullOrEmpty(storeLocation))
            {
                return storeLocation;
            }

            storeLocation = Locations.UNKNOWN;

#if UNITY_EDITOR                                                                            
            storeLocation = Locations.EDITOR;
#else
            storeLocation = StoreLocalization.Locale.CurrencyCode;
#endif

            return storeLocation;
        }

        private static void OnStoreLocaleChanged(StoreLocale locale)
        {
            if (locale != null)
            {
                string currencyCode = locale.CurrencyCode;
                if (!string.IsNullOrEmpty(currencyCode))
                {
                    SetPrePurchaseStoreLocation(currencyCode);
                }
            }
        }

        private static void OnStorePurchaseSucceeded(StoreProduct product)
        {
            if (product != null)
            {
                StoreLocale locale = product.Locale;
                if (locale != null)
                {
                    string currencyCode = locale.CurrencyCode;
                    if (!string.IsNullOrEmpty(currencyCode))
                    {
                        SetPostPurchaseStoreLocation(currencyCode);
                    }
                }
            }
        }

        private static void OnInfoChanged()
        {
            if (m_InfoChanged != null)
            {
                m_InfoChanged();
            }
        }

        private static string Load(string key, string defaultValue = null)
        {
            return SaveManager.Instance.Load(key, defaultValue);
        }

        private static void Save(string key, string value)
        {
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                SaveManager.Instance.Save(key, value);
                SaveManager.Instance.Save();
            }
        }

        private static void SetPostPurchaseStoreLocation(string location)
        {
            string storeLocation = GetPostPurchaseStoreLocation();
            if (string.IsNullOrEmpty(storeLocation))
            {
                Save(Keys.STORE_LOCATION_POST_PURCHASE, location);

                OnInfoChanged();
            }
        }

        private static void SetPrePurchaseStoreLocation(string location)
        {
            Save(Keys.STORE_LOCATION_PRE_PURCHASE, location);

            OnInfoChanged();
        }

        private static event Action m_InfoChanged;

        private static class Keys
        {
            public const string STORE_LOCATION_POST_PURCHASE = "TelemetryLocationInfo_StoreLocation_PrePurchase";
            public const string STORE_LOCATION_PRE_PURCHASE = "TelemetryLocationInfo_StoreLocation_PostPurchase";
        }

        private static class Locations
        {
            public const string EDITOR = "Editor";
            public const string UNKNOWN = "Unknown";
        }
    }
}
