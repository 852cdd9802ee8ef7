namespace DALTAVO {
    /// <summary>
    /// Host used when running against the server.
    /// </summary>
    public static class Conf {
        /// <summary>
        /// default host เมื่ออยู่บน server
        /// </summary>
        public const string SERVER_HOST = "https://server.example";

        /// <summary>
        /// When DALTAVO_SERVER is set (for example http://127.0.0.1:5080), the scheme, host and
        /// port of a request URL are replaced by it; unset, the URL is left as it is.
        /// </summary>
        public static string Route(string url) {
            var server = System.Environment.GetEnvironmentVariable("DALTAVO_SERVER");
            return string.IsNullOrEmpty(server) ? url : new System.Uri(new System.Uri(server), new System.Uri(url).PathAndQuery).AbsoluteUri;
        }
    }
}
