namespace Settings
{
    /// <summary>
    /// Raised with the originating connection and the text it received.
    /// </summary>
    public delegate void LineReceive(UserConnection sender, string Data);
}
