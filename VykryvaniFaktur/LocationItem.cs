namespace VykryvaniFaktur
{
    /// <summary>
    /// Lokace, ve které se zboží nachází (v rámci skladu)
    /// </summary>
    public class LocationItem
    {
        #region Constants

        /// <summary>
        /// Počet cifer, na které se doplňuje označení haly
        /// </summary>
        public const int HALL_PLACES = 2;

        /// <summary>
        /// Počet cifer, na které se doplňuje označení uličky
        /// </summary>
        public const int AISLE_PLACES = 3;

        /// <summary>
        /// Počet cifer, na které se doplňuje označení regálu
        /// </summary>
        public const int RACK_PLACES = 4;

        /// <summary>
        /// Počet cifer, na které se doplňuje označení patra
        /// </summary>
        public const int FLOOR_PLACES = 2;

        /// <summary>
        /// Počet cifer, na které se doplňuje označení okna
        /// </summary>
        public const int WINDOW_PLACES = 3;

        #endregion Constants

        #region Properties

        /// <summary>
        /// Číslo haly
        /// </summary>
        public string Hall { get; set; }

        /// <summary>
        /// Číslo uličky
        /// </summary>
        public string Aisle { get; set; }

        /// <summary>
        /// Číslo regálu
        /// </summary>
        public string Rack { get; set; }

        /// <summary>
        /// Označení patra
        /// </summary>
        public string Floor { get; set; }

        /// <summary>
        /// Označení okna
        /// </summary>
        public string Window { get; set; }

        #endregion Properties

    }
}
