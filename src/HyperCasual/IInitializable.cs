namespace HyperCasual
{
    /// <summary>
    /// A service started once by Init; IsInitialized tells whether it ran.
    /// </summary>
    public interface IInitializable
    {
        void Init();
        bool IsInitialized { get; }
    }
}
