namespace DALTAVO {
    /// <summary>
    /// Host used when running against the server.
    /// </summary>
    public static class Conf {
        /// <summary>
        /// default host เมื่ออยู่บน server
        /// </summary>
        public const string SERVER_HOST = "https://server.example";
    }
}
