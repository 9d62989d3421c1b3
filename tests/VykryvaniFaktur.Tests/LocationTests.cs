using System;
using CYBEREL.WMS.Common;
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
        public void CodeOfWrongLengthIsRefused()
        {
            Exception error = Assert.Throws<Exception>(() => new Location("A/01/02/03/1"));
            Assert.Equal("Chybný kód lokace! Délka kódu neodpovídá!", error.Message);
        }
    }
}
