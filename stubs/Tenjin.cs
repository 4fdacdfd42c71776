// Stand-in for the Tenjin attribution SDK for Unity (BaseTenjin, AndroidTenjin; the static Tenjin factory is in src),
// written for this build. Tenjin is a service: every call is logged with Debug.Log. There is no attribution server,
// so the deferred deeplink request answers with no attribution data.
// GetDeeplink takes an Action of the signature of src's Tenjin.DeferredDeeplinkDelegate: this assembly cannot name
// a type of src, and the game passes a method group, which converts to either.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
    public abstract void Init(string apiKey);
    public abstract void Init(string apiKey, string sharedSecret);
    public abstract void OptIn();
    public abstract void OptOut();
    public abstract void Connect();
    public abstract void GetDeeplink(Action<Dictionary<string, string>> deferredDeeplinkDelegate);
    public abstract void SendEvent(string eventName);
    public abstract void SendEvent(string eventName, string eventValue);
}

public class AndroidTenjin : BaseTenjin
{
    string apiKey;
    bool? optedIn;

    void Log(string message)
    {
        Debug.Log("[Tenjin] " + message);
    }

    public override void Init(string apiKey)
    {
        this.apiKey = apiKey;
        Log("Init(" + apiKey + ")");
    }

    public override void Init(string apiKey, string sharedSecret)
    {
        this.apiKey = apiKey;
        Log("Init(" + apiKey + ", <shared secret>)");
    }

    public override void OptIn()
    {
        optedIn = true;
        Log("OptIn()");
    }

    public override void OptOut()
    {
        optedIn = false;
        Log("OptOut()");
    }

    public override void Connect()
    {
        Log("Connect() for " + apiKey + " " + (optedIn == null ? "(no opt-in choice)" : optedIn.Value ? "(opted in)" : "(opted out)"));
    }

    public override void GetDeeplink(Action<Dictionary<string, string>> deferredDeeplinkDelegate)
    {
        Log("GetDeeplink(): no attribution data");
        if (deferredDeeplinkDelegate != null)
        {
            deferredDeeplinkDelegate(new Dictionary<string, string>());
        }
    }

    public override void SendEvent(string eventName)
    {
        Log("SendEvent(" + eventName + ")");
    }

    public override void SendEvent(string eventName, string eventValue)
    {
        Log("SendEvent(" + eventName + ", " + eventValue + ")");
    }
}
