namespace VykryvaniFaktur
{
    /// <summary>
    /// Hodnoty prostředí zobrazení
    /// </summary>
    public static class DisplayEvSet
    {
        /// <summary>
        /// Environment.OSVersion.Platform na zařízení s Windows CE
        /// </summary>
        public const string PLATFORM_WINCE = "WinCE";
    }
}
