/*
 * Checks how Location splits a code into hall, aisle, rack, floor and window and formats it back,
 * and how it rejects codes that break the layout. The custom-layout check changes static state and
 * restores it in finally; parallelization is off for the assembly.
 */
using System;
using System.Reflection;
using CYBEREL.WMS.Common;
using CYBEREL.WMS.Database.Client;
using Xunit;

namespace VykryvaniFaktur.Tests
{
    public class LocationTests
    {
        [Fact]
        public void DefaultLayoutParsesAndFormatsACode()
        {
            Location location = new Location("A/01/02/003/1");

            Assert.Equal(new[] { "A", "01", "02", "003", "1" }, new[] { location.Hall, location.Aisle, location.Rack, location.Floor, location.Window });
            Assert.Equal("A/01/02/003/1", location.ToString());
        }

        [Fact]
        public void CodeOfWrongLengthOrPrefixIsRefused()
        {
            // Floor 03 has two digits where the default layout has three, so the length check
            // fails.
            Exception error = Assert.Throws<Exception>(() => new Location("A/01/02/03/1"));
            Assert.Equal("Chybný kód lokace! Délka kódu neodpovídá!", error.Message);

            try
            {
                // Prefix L, then a one-character hall and a two-character aisle: LA/01 fits, and
                // XA/01 fails only on its prefix.
                Layout("L[Hall:1]/[Aisle:2]");
                Assert.Equal("A", new Location("LA/01").Hall);
                error = Assert.Throws<Exception>(() => new Location("XA/01"));
                Assert.Equal("Prefix lokace neodpovídá požadovanému formátu!", error.Message);
            }
            finally
            {
                Layout(string.Empty);
                // Prefix has a non-public setter, so reflection resets it for later tests.
                typeof(Location).GetProperty("Prefix").GetSetMethod(true).Invoke(null, new object[] { null });
            }
        }

        /// <summary>
        /// Location reads the layout once a process: a new one needs its parse cleared.
        /// </summary>
        private static void Layout(string format)
        {
            ConfigHelper.Configuration.LocationStrFormat = format;
            typeof(Location).GetField("_formatString", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
