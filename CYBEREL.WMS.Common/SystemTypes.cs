/*
 * Holds the numeric codes for document types, filters, log entries, location limits, movements,
 * document kinds and states as nested enums of one static class. Every member has an explicit
 * value, so casting to or from int yields exactly these numbers.
 */
namespace CYBEREL.WMS.Common
{
    public static class SystemTypes
    {
        public enum DocTypes
        {
            MOVEMENTS = 101,
            INVENTARIES = 201,
            EXPEDITIONLISTS = 301,
            RECEIPTS = 401,
            ISSUES = 501,
            TRANSFERS = 601,
            STOCKCHECKS = 701,
            PICKUPSUPPLY = 302
        }

        public enum Filters
        {
            STORE_ZONES = 1,
            VYKRYVANI_LOC = 101
        }

        public enum Log
        {
            MISSING_PRODUCT = 1,
            SUPPLY_PICKUP_ERROR = 101
        }


        public enum LocationLimits
        {
            LOCATION = 1,
            PICKUP = 101
        }

        public enum MovementTypes
        {
            RECEIPT = 1,
            EXPEND = 101,
            INVOICE = 102,
            TRANSFER = 201
        }

        public enum PhDocTypes
        {
            RECEIVED_ORDER = 1,
            ISSUED_INVOICE = 101,
            EXPEND = 201,
            RECEIPT = 301,
            TRANSFER = 401
        }

        public enum States
        {
            OK = 1,
            ERROR = 101
        }


        /// <summary>
        /// Unlike the other enums, its values are consecutive, starting at 1.
        /// </summary>
        public enum PhExpDocType
        {
            ISSUED_INVOICE = 1,
            ISSUE = 2,
            TRANSFER = 3
        }
    }
}
