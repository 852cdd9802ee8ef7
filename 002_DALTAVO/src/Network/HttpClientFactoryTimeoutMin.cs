namespace DALTAVO.Network
{
    /// <summary>
    /// Request time-outs in seconds, as HttpClientWraper takes them.
    /// </summary>
    public static class HttpClientFactoryTimeoutMin
    {
        public const int Short20S = 20;
    }
}
