/*
 * Acts as a single analytics adapter that forwards each event to a list of concrete adapters. The
 * singleton chooses its setup on first access: debug builds start with a Unity-log adapter and
 * release builds with none. As a result, nothing is sent in release until Activate adds the
 * service adapters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace HyperCasual.Analytics
{
    public class AnalyticsManager : AnalyticsAdapter
    {
        public bool IsActivated { get; protected set; }

        static AnalyticsManager instance;
        public static AnalyticsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    if (Debug.isDebugBuild)
                    {
                        instance = CreateForDebug();
                    }
                    else
                    {
                        instance = CreateForRelease();
                    }
                }
                return instance;
            }
        }

        List<AnalyticsAdapter> adapters = new List<AnalyticsAdapter>();

        /// <summary>
        /// Runs only once; later calls return at once, whatever consent they pass. Firebase and
        /// Tenjin are always initialized with the consent flag. Facebook and the four service
        /// adapters are set up only with consent, so without it a release build keeps an empty
        /// adapter list.
        /// </summary>
        public void Activate(bool isConsented)
        {
            if (IsActivated) return;
            IsActivated = true;
            AnalyticsServices.Instance.InitFirebaseAnalytics(isConsented);
            AnalyticsServices.Instance.InitTenjin(isConsented);
            if (!isConsented) return;
            AnalyticsServices.Instance.InitFacebookAnalytics();
            AddAdapter(Adapters.FirebaseAnalyticsAdapter.CreateDefault());
            AddAdapter(Adapters.FacebookAnalyticsAdapter.CreateDefault());
            AddAdapter(Adapters.TenjinAdapter.CreateDefault());
            AddAdapter(Adapters.UnityAnalyticsAdapter.CreateDefault());
        }

        static AnalyticsManager CreateForRelease()
        {
            return new AnalyticsManager();
        }

        static AnalyticsManager CreateForDebug()
        {
            var instance = new AnalyticsManager();
            instance.AddAdapter(new Adapters.UnityLogAnalyticsAdapter());
            return instance;
        }

        void AddAdapter(IAdapter adapter)
        {
            // A direct cast, so an IAdapter that is not an AnalyticsAdapter throws
            // InvalidCastException here.
            adapters.Add((AnalyticsAdapter)adapter);
        }

        void RemoveAdapter(IAdapter adapter)
        {
            adapters.Remove(adapter as AnalyticsAdapter);
        }

        /// <summary>
        /// Sends to every adapter; true when at least one of them sent the event.
        /// </summary>
        protected internal override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            bool isSent = false;
            // With no adapters, as in a release build before Activate, the result stays false.
            foreach (var adapter in adapters) isSent |= adapter._SendEvent(eventKey, parameters);
            return isSent;
        }

        public void LogPayment(Product product)
        {
        }
    }
}
