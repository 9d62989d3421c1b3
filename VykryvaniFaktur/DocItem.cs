using System;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Prvek dokladu
    /// </summary>
    class DocItem
    {
        #region Properties

        /// <summary>
        /// Číslo dokladu
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Identifikace záznamu v databázi
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Číslo skladu
        /// </summary>
        public string Store { get; set; }

        /// <summary>
        /// Typ dokladu
        /// </summary>
        public PackCountForm.DocType Type { get; set; }

        #endregion Properties

    }
}
