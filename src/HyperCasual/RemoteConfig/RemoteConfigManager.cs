using System;
using UnityEngine;
using Dralavel;
using Firebase.RemoteConfig;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Reads values from Firebase Remote Config.
    /// </summary>
    public class RemoteConfigManager
    {
        static RemoteConfigManager instance;
        public static RemoteConfigManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RemoteConfigManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Fetches and activates the latest values. The callback runs on the main thread with true
        /// when new values were activated.
        /// </summary>
        public void FetchAsyncAndActivateFetched(Action<bool> onCompleted)
        {
            MainThreadActionContainer.CreateInstance();
            var container = SingletonMonoBehaviour<MainThreadActionContainer>.Instance;
            FirebaseRemoteConfig.DefaultInstance.FetchAndActivateAsync().ContinueWith(task =>
            {
                var activated = task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && task.Result;
                container.AddActionOnUpdate(() => onCompleted(activated));
            });
        }

        /// <summary>
        /// Null when the value is empty.
        /// </summary>
        public T GetJson<T>(string key) where T : RemoteConfigJson
        {
            var json = FirebaseRemoteConfig.DefaultInstance.GetValue(key).StringValue;
            if (string.IsNullOrEmpty(json)) return null;
            return JsonUtility.FromJson<T>(json);
        }
    }
}
