/*
 * Parses fixed-width warehouse location codes and formats them back as text. A configured pattern
 * such as "[Hall:1]/[Aisle:2]" is parsed once into static field lengths, start offsets, a literal
 * prefix and a total code length, which all instances share. Each constructor and ToString call
 * runs SetLocationFormat first, and it only does work while the static format string is still
 * empty. The string constructor checks a code's length and prefix, then cuts the five parts out by
 * offset, and ToString puts the parts back into a template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYBEREL.WMS.Database.Client;
using System.Text.RegularExpressions;

namespace CYBEREL.WMS.Common
{
    public class Location
    {
        /// <summary>
        /// Parts cut from a code by the string constructor; a part whose field is absent from the
        /// pattern stays null.
        /// </summary>
        public string Hall {get;set;}
        public string Aisle { get; set; }
        public string Rack { get; set; }
        public string Floor { get; set; }
        public string Window { get; set; }
        public decimal Amount { get; set; }
        public int? ID { get; set; }
        /// <summary>
        /// Literal text that the pattern has before its first field, set only when the pattern does
        /// not start with a field; it is static, so it applies to every code checked afterwards.
        /// </summary>
        public static string Prefix { get; private set; }

        public bool Blocked { get; set; }
        public bool ToReceipt { get; set; }
        public bool ToExpedition { get; set; }
        public int? RefPickUpZone { get; set; }

        #region Length properties
        /// <summary>
        /// Field lengths are static and read from the pattern; the instance properties only expose
        /// them, and a field the pattern does not name keeps length 0.
        /// </summary>
        private static int _hallLength = 0;
        public int HallLength { get { return _hallLength; } }

        private static int _aisleLength = 0;
        public int AisleLength { get { return _aisleLength; } }

        private static int _rackLength = 0;
        public int RackLength { get { return _rackLength; } }

        private static int _floorLength = 0;
        public int FloorLength { get { return _floorLength; } }

        private static int _windowLength = 0;
        public int WindowLength { get { return _windowLength; } }
        #endregion

        /// <summary>
        /// The pattern with each bracketed field reduced to its upper-case name, e.g.
        /// "HALL/AISLE/RACK/FLOOR/WINDOW" for the default; while it is empty, SetLocationFormat
        /// parses again.
        /// </summary>
        private static string _formatString;
        public string FormatString
        {
            get
            {
                return _formatString;
            }
        }

        /// <summary>
        /// Optional display template from configuration; when it is set, ToString substitutes the
        /// parts into it instead of the format string.
        /// </summary>
        public static string DisplayString { get; set; }


        #region /* Start pos properties */
        /// <summary>
        /// Offset of each field inside a code, or -1 when the pattern has no such field.
        /// </summary>
        private static int _hallStartPos { get; set; }
        private static int _aisleStartPos { get; set; }
        private static int _rackStartPos { get; set; }
        private static int _floorStartPos { get; set; }
        private static int _windowStartPos { get; set; }
        #endregion

        private static int _codeLength { get; set; }

        /// <summary>
        /// After one successful parse, the empty check makes later calls return at once, so
        /// configuration changes made later are not picked up.
        /// </summary>
        private void SetLocationFormat()
        {
            if (String.IsNullOrEmpty(_formatString))
            {
                _hallLength = 0;
                _aisleLength = 0;
                _rackLength = 0;
                _floorLength = 0;
                _windowLength = 0;
                _hallStartPos = -1;
                _aisleStartPos = -1;
                _rackStartPos = -1;
                _floorStartPos = -1;
                _windowStartPos = -1;
                _formatString = String.Empty;

                DisplayString = ConfigHelper.Configuration.LocationDisplayFormat;

                // With no configured pattern, it falls back to a 1-character hall, 2-character
                // aisle and rack, 3-character floor and 1-character window.
                String locStrFormat = (String.IsNullOrEmpty(ConfigHelper.Configuration.LocationStrFormat) ? "[Hall:1]/[Aisle:2]/[Rack:2]/[Floor:3]/[Window:1]" : ConfigHelper.Configuration.LocationStrFormat);

                // Captures the name and the digit count of tokens like "[Floor:3]"; names are
                // compared in upper case, and unknown names are ignored.
                Regex reg = new Regex(@"\[([a-z]+)\:([0-9]+)\]", RegexOptions.IgnoreCase);
                MatchCollection matches = reg.Matches(locStrFormat);
                foreach (Match m in matches)
                {
                    if (m.Groups.Count > 1)
                    {
                        switch (m.Groups[1].Value.ToUpper())
                        {
                            case "HALL":
                                _hallLength = Convert.ToInt32(m.Groups[2].Value);
                                break;
                            case "AISLE":
                                _aisleLength = Convert.ToInt32(m.Groups[2].Value);
                                break;
                            case "RACK":
                                _rackLength = Convert.ToInt32(m.Groups[2].Value);
                                break;
                            case "FLOOR":
                                _floorLength = Convert.ToInt32(m.Groups[2].Value);
                                break;
                            case "WINDOW":
                                _windowLength = Convert.ToInt32(m.Groups[2].Value);
                                break;
                        }
                    }
                }

                // Reduces each "[Name:n]" to "Name", keeping the separators where they are.
                reg = new Regex(@"(\[)([a-z]+)(\:[0-9]+\])", RegexOptions.IgnoreCase);
                _formatString = reg.Replace(locStrFormat, "$2").ToUpper();

                string strForSetPrefix = _formatString;

                Dictionary<int, String> locItems = new Dictionary<int, string>();
                if (strForSetPrefix.IndexOf("HALL") > -1)
                    locItems.Add(strForSetPrefix.IndexOf("HALL"), "HALL");
                if (strForSetPrefix.IndexOf("AISLE") > - 1)
                    locItems.Add(strForSetPrefix.IndexOf("AISLE"), "AISLE");
                if (strForSetPrefix.IndexOf("RACK") > -1)
                    locItems.Add(strForSetPrefix.IndexOf("RACK"), "RACK");
                if (strForSetPrefix.IndexOf("FLOOR") > -1)
                    locItems.Add(strForSetPrefix.IndexOf("FLOOR"), "FLOOR");
                if (strForSetPrefix.IndexOf("WINDOW") > -1)
                    locItems.Add(strForSetPrefix.IndexOf("WINDOW"), "WINDOW");

                // When no field sits at position 0, the prefix is the text before the first field,
                // taken from the pattern as written. If the pattern names none of the five fields,
                // locItems is empty and Min throws.
                bool startsWithField = locItems.Any(p => p.Key == 0);
                if (!startsWithField)
                    Prefix = locStrFormat.Substring(0, locItems.Min(p => p.Key));

                // Visits fields left to right and swaps each name for zeros of its length before
                // locating the next one, so each offset counts the real widths of earlier fields.
                // For the default pattern, the offsets are 0, 2, 5, 8 and 12, and the string ends
                // as "0/00/00/000/0", giving a code length of 13.
                foreach (KeyValuePair<int, string> item in locItems.OrderBy(p => p.Key))
                {
                    switch (item.Value)
                    {
                        case "HALL":
                            _hallStartPos = strForSetPrefix.IndexOf("HALL");
                            strForSetPrefix = strForSetPrefix.Replace("HALL", new string('0', _hallLength));
                            break;
                        case "AISLE":
                            _aisleStartPos = strForSetPrefix.IndexOf("AISLE");
                            strForSetPrefix = strForSetPrefix.Replace("AISLE", new string('0', _aisleLength));
                            break;
                        case "RACK":
                            _rackStartPos = strForSetPrefix.IndexOf("RACK");
                            strForSetPrefix = strForSetPrefix.Replace("RACK", new string('0', _rackLength));
                            break;
                        case "FLOOR":
                            _floorStartPos = strForSetPrefix.IndexOf("FLOOR");
                            strForSetPrefix = strForSetPrefix.Replace("FLOOR", new string('0', _floorLength));
                            break;
                        case "WINDOW":
                            _windowStartPos = strForSetPrefix.IndexOf("WINDOW");
                            strForSetPrefix = strForSetPrefix.Replace("WINDOW", new string('0', _windowLength));
                            break;
                    }
                }
                _codeLength = strForSetPrefix.Length;
            }
        }

        /// <summary>
        /// Throws unless the code has exactly the configured length and starts with any configured
        /// prefix; separator characters are not checked. With the default pattern, "1/02/03/004/5"
        /// gives Hall "1", Aisle "02", Rack "03", Floor "004" and Window "5".
        /// </summary>
        public Location(string locStr)
        {
            SetLocationFormat();
            if (locStr.Length == _codeLength)
            {
                if (!String.IsNullOrEmpty(Prefix) && !locStr.StartsWith(Prefix))
                    throw new Exception("Prefix lokace neodpovídá požadovanému formátu!");

                Hall = (_hallStartPos > -1 ? locStr.Substring(_hallStartPos, _hallLength) : null);
                Aisle = (_aisleStartPos > -1 ? locStr.Substring(_aisleStartPos, _aisleLength) : null);
                Rack = (_rackStartPos > -1 ? locStr.Substring(_rackStartPos, _rackLength) : null);
                Floor = (_floorStartPos > -1 ? locStr.Substring(_floorStartPos, _floorLength) : null);
                Window = (_windowStartPos > -1 ? locStr.Substring(_windowStartPos, _windowLength) : null);
            }
            else
                throw new Exception("Chybný kód lokace! Délka kódu neodpovídá!");
        }

        /// <summary>
        /// Runs the format parse so that the length properties and Prefix are ready before the
        /// parts are set by hand.
        /// </summary>
        public Location()
        {
            this.ID = null;
            SetLocationFormat();
        }

        /// <summary>
        /// Replaces each upper-case field name in the template with its part, and null parts become
        /// empty. The template is upper-cased first, so a display template may write the names in
        /// any case. The parts above give back "1/02/03/004/5" with the default pattern.
        /// </summary>
        public override string ToString()
        {
            SetLocationFormat();
            if (String.IsNullOrEmpty(DisplayString))
                return _formatString.ToUpper().Replace("HALL", (Hall != null ? Hall : String.Empty))
                    .Replace("AISLE", (Aisle != null ? Aisle : String.Empty))
                    .Replace("RACK", (Rack != null ? Rack : String.Empty))
                    .Replace("FLOOR", (Floor != null ? Floor : String.Empty))
                    .Replace("WINDOW", (Window != null ? Window : String.Empty));
            else
                return DisplayString.ToUpper().Replace("HALL", (Hall != null ? Hall : String.Empty))
                    .Replace("AISLE", (Aisle != null ? Aisle : String.Empty))
                    .Replace("RACK", (Rack != null ? Rack : String.Empty))
                    .Replace("FLOOR", (Floor != null ? Floor : String.Empty))
                    .Replace("WINDOW", (Window != null ? Window : String.Empty));
        }

        /// <summary>
        /// Passing true forces the parsed format string even when a display template is configured,
        /// which yields the code layout.
        /// </summary>
        public string ToString(bool getFormatStr)
        {
            SetLocationFormat();
            if (String.IsNullOrEmpty(DisplayString) || getFormatStr)
                return _formatString.ToUpper().Replace("HALL", (Hall != null ? Hall : String.Empty))
                    .Replace("AISLE", (Aisle != null ? Aisle : String.Empty))
                    .Replace("RACK", (Rack != null ? Rack : String.Empty))
                    .Replace("FLOOR", (Floor != null ? Floor : String.Empty))
                    .Replace("WINDOW", (Window != null ? Window : String.Empty));
            else
                return DisplayString.ToUpper().Replace("HALL", (Hall != null ? Hall : String.Empty))
                    .Replace("AISLE", (Aisle != null ? Aisle : String.Empty))
                    .Replace("RACK", (Rack != null ? Rack : String.Empty))
                    .Replace("FLOOR", (Floor != null ? Floor : String.Empty))
                    .Replace("WINDOW", (Window != null ? Window : String.Empty));
        }

    }
}
