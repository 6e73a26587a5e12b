namespace welvario.network
{
    public enum NetworkStateEnum
    {
        Disconnected,
        Connected,
        /// <summary>
        /// This is an alias with the same value as Connected, so it compares equal to it.
        /// </summary>
        NetworkIsActive = Connected
    }

    public enum ListenerStateEnum
    {
        Stopped,
        Started
    }
}
