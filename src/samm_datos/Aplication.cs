namespace capadatos.samm_datos
{
    /// <summary>
    /// The data layer as an application.
    /// </summary>
    public static class Aplication
    {
        /// <summary>The version of the data layer, the assembly's.</summary>
        public static string f_str_version()
        {
            return typeof(Aplication).Assembly.GetName().Version.ToString();
        }
    }
}
