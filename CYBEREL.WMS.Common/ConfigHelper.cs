using System;
using System.Configuration;

namespace CYBEREL.WMS.Database.Client
{
    /// <summary>
    /// Settings read once from appSettings of the program's config. An empty LocationStrFormat
    /// means Location's built-in layout; an empty LocationDisplayFormat means the layout itself.
    /// </summary>
    public class ConfigHelper
    {
        private static ConfigHelper _configuration;

        public static ConfigHelper Configuration
        {
            get
            {
                if (_configuration == null)
                    _configuration = new ConfigHelper();
                return _configuration;
            }
        }

        public string LocationStrFormat { get; set; }
        public string LocationDisplayFormat { get; set; }
        public char CodeAmountSeparator { get; set; }

        private ConfigHelper()
        {
            LocationStrFormat = ConfigurationManager.AppSettings["LocationStrFormat"];
            LocationDisplayFormat = ConfigurationManager.AppSettings["LocationDisplayFormat"];
            string separator = ConfigurationManager.AppSettings["CodeAmountSeparator"];
            CodeAmountSeparator = String.IsNullOrEmpty(separator) ? '\0' : separator[0];
        }
    }
}
