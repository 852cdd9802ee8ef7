namespace DALTAVO.CommonLibrary.Helper
{
    /// <summary>
    /// Root of the worksheet web links (…/F/WS/&lt;UniqueKey&gt;) that the QR codes carry.
    /// </summary>
    public static class AppSettings
    {
        public const string API_URL = "https://som.example";
    }
}
