namespace HyperCasual.Consent
{
    /// <summary>
    /// A yes/no answer that may not be given yet. Stored in PlayerPrefs as an int, where a missing
    /// key reads as 0, Unset.
    /// </summary>
    public enum Ternary
    {
        Unset = 0,
        True,
        False,
    }
}
