using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Nastavení terminálu uložené v souboru ConfigInfo.xml vedle programu
    /// </summary>
    public class ConfigInfo
    {
        private static ConfigInfo _instance;

        /// <summary>
        /// Zkratky hal, ve kterých se hledají lokace položek; prázdný seznam znamená všechny haly
        /// </summary>
        public List<string> Halls { get; set; }

        /// <summary>
        /// Kód, který načte všechny položky dokladu z jedné lokace
        /// </summary>
        public string LoadAllCode { get; set; }

        public ConfigInfo()
        {
            Halls = new List<string>();
        }

        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigInfo.xml"); }
        }

        /// <summary>
        /// Nastavení načtené ze souboru při prvním použití
        /// </summary>
        public static ConfigInfo GetInstance()
        {
            if (_instance == null)
            {
                if (File.Exists(FilePath))
                {
                    using (StreamReader reader = new StreamReader(FilePath))
                    {
                        _instance = (ConfigInfo)new XmlSerializer(typeof(ConfigInfo)).Deserialize(reader);
                    }
                }
                else
                {
                    _instance = new ConfigInfo();
                }
            }
            return _instance;
        }

        /// <summary>
        /// Uloží nastavení do souboru
        /// </summary>
        public static void Save()
        {
            using (StreamWriter writer = new StreamWriter(FilePath))
            {
                new XmlSerializer(typeof(ConfigInfo)).Serialize(writer, GetInstance());
            }
        }
    }
}
