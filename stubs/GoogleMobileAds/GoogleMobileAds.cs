// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api), an ad service: no ad is fetched or shown,
// a banner request is printed.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        /// <summary>
        /// Only Bottom exists here, while the plug-in's AdPosition also has Top, the corners and
        /// Center.
        /// </summary>
        Bottom,
    }

    public class AdSize
    {
        readonly string m_name;

        AdSize(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// Only SmartBanner exists here, while the plug-in also offers sizes such as Banner and
        /// MediumRectangle.
        /// </summary>
        public static readonly AdSize SmartBanner = new AdSize("smart banner");

        public override string ToString()
        {
            return m_name;
        }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        readonly List<string> m_test_devices;

        AdRequest(List<string> testDevices)
        {
            m_test_devices = testDevices;
        }

        public override string ToString()
        {
            return "test devices " + string.Join(", ", m_test_devices);
        }

        public class Builder
        {
            readonly List<string> m_test_devices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                m_test_devices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(m_test_devices);
            }
        }
    }

    public class BannerView
    {
        readonly string m_ad_unit_id;
        readonly AdSize m_size;
        readonly AdPosition m_position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_ad_unit_id = adUnitId;
            m_size = adSize;
            m_position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ads] banner requested: " + m_ad_unit_id + ", " + m_size + " at " + m_position + ", " + request);
        }
    }
}
