using System;
using System.Linq;
using CYBEREL.WMS.Database.Client;

namespace VykryvaniFaktur
{
    /// <summary>
    /// Ciselny kod zbozi s moznym mnozstvim
    /// </summary>
    class GoodsCode
    {
        #region Properties

        /// <summary>
        /// Kód dle standardu EAN
        /// </summary>
        public string EAN { get; private set; }

        /// <summary>
        /// Mnozstvi
        /// </summary>
        public decimal? Amount { get; private set; }

        /// <summary> 
        /// Oddelovac pro ean a mnozstvi v kodu    
        /// </summary> 
        private static char _codeAmountSeparator { get; set; }

        #endregion Properties

        #region Methods

        /// <summary> 
        /// Konstruktor - z kodu zboží dle standardu EAN ve tvaru [EAN][_codeAmountSeparator][Amount] 
        /// nastaví vlastnosti EAN a Amount 
        /// </summary> 
        /// <param name="code">EAN kód zboží</param> 
        public GoodsCode(string code)
        {
            // The separator is read from configuration on first use and kept in a static field. A
            // value of 0 means it is not loaded yet.
            if (_codeAmountSeparator == 0)
            {
                _codeAmountSeparator = ConfigHelper.Configuration.CodeAmountSeparator;
            }

            // If the separator were '*', "8590001*12" gives EAN "8590001" and Amount 12. Parts
            // after the second are ignored, and a null code throws.
            string[] elements = code.Split(_codeAmountSeparator);

            this.EAN = elements[0];
            if (elements.Count() > 1)
            {
                // Text after the separator must parse as a decimal in the current culture. Empty
                // or non-numeric text throws FormatException.
                this.Amount = Convert.ToDecimal(elements[1]);
            }
            else
            {
                this.Amount = null;
            }
        }

        #endregion Methods
    }
}
