namespace UTNotifications
{
    /// <summary>
    /// Static entry point; parsing is passed straight to JSONNode.Parse.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Parse the specified aJSON.
        /// </summary>
        /// <param name="aJSON">The string to parse.</param>
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
