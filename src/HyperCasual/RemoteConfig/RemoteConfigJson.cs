using System;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Base of the classes a remote config JSON value is read into with RemoteConfigManager.GetJson.
    /// </summary>
    [Serializable]
    public class RemoteConfigJson
    {
    }
}
