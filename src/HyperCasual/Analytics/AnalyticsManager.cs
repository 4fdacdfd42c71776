using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// Fans analytics events out to adapters; the instance kind depends on the build type when it
    /// is first created.
    /// </summary>
    public class AnalyticsManager : AnalyticsAdapter
    {
        public bool IsActivated { get; protected set; }

        static AnalyticsManager instance;
        public static AnalyticsManager Instance
        {
            get
            {
                // Created lazily on first access, so the debug check uses the build flag at that
                // moment, and the result then stays for the process.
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

        public void Activate(bool isConsented)
        {
        }

        static AnalyticsManager CreateForRelease()
        {
            var instance = new AnalyticsManager();
            return instance;
        }

        /// <summary>
        /// Debug builds get a Unity log adapter so events can be seen in the console.
        /// </summary>
        static AnalyticsManager CreateForDebug()
        {
            var instance = new AnalyticsManager();
            instance.AddAdapter(new Adapters.UnityLogAnalyticsAdapter());
            return instance;
        }

        void AddAdapter(IAdapter adapter)
        {
        }

        void RemoveAdapter(IAdapter adapter)
        {
        }

        /// <summary>
        /// This always returns false as shown, so no event counts as sent through this manager.
        /// </summary>
        protected internal override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            return false;
        }

        public void LogPayment(Product product)
        {
        }
    }
}
