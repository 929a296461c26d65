namespace Common.WCF.Interfaces
{
    /// <summary>
    /// Hands out client channels to WCF services by address.
    /// </summary>
    public interface IChannelService
    {
        /// <summary>
        /// Never throws: a failure comes back in the proxy's Error.
        /// </summary>
        IChannelProxy<T> GetChannel<T>(string address) where T : class;
    }
}
