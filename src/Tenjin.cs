using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each key gets one cached instance that is created on first request and returned again after
/// that.
/// </summary>
public static class Tenjin
{
    /// <summary>
    /// Gets the tenjin instance.
    /// </summary>
    /// <returns>The tenjin instance.</returns>
    /// <param name="apiKey">Api key.</param>
    public static BaseTenjin getInstance(string apiKey)
    {
        // apiKey must not be null, because Dictionary throws on a null key.
        if (!_instances.ContainsKey(apiKey)) {
            _instances.Add(apiKey, createTenjin(apiKey, null));
        }

        return _instances[apiKey];
    }

    /// <summary>
    /// Gets the tenjin instance.
    /// </summary>
    /// <returns>The tenjin instance.</returns>
    /// <param name="apiKey">Api key.</param>
    /// <param name="sharedSecret">Shared secret.</param>
    public static BaseTenjin getInstance(string apiKey, string sharedSecret)
    {
        // Each apiKey and secret pair gets its own entry, separate from the entry cached for the
        // apiKey alone.
        string instanceKey = apiKey + "." + sharedSecret;
        if (!_instances.ContainsKey(instanceKey)) {
            _instances.Add(instanceKey, createTenjin(apiKey, sharedSecret));
        }

        return _instances[instanceKey];
    }

    /// <summary>
    /// Creates the tenjin.
    /// </summary>
    /// <returns>The tenjin.</returns>
    /// <param name="apiKey">Api key.</param>
    /// <param name="sharedSecret">Shared secret.</param>
    private static BaseTenjin createTenjin(string apiKey, string sharedSecret)
    {
        // The object is hidden, never saved with the scene, and kept across scene loads.
        GameObject tenjinGameObject = new GameObject("Tenjin");
#pragma warning disable 618
        //noinspection deprecation
        tenjinGameObject.hideFlags = HideFlags.HideAndDontSave;
#pragma warning restore 618
        UnityEngine.Object.DontDestroyOnLoad(tenjinGameObject);

        // The Android implementation is always used.
        BaseTenjin tenjin = tenjinGameObject.AddComponent<AndroidTenjin>();
        // A null secret selects the single-argument Init.
        if (sharedSecret != null) {
            tenjin.Init(apiKey, sharedSecret);
        } else {
            tenjin.Init(apiKey);
        }
        return tenjin;
    }

    public delegate void DeferredDeeplinkDelegate(Dictionary<string, string> deferredLinkData);

    private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();
}
