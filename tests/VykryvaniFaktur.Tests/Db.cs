using System;
using System.Data;
using System.IO;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Database.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VykryvaniFaktur.Tests
{
    /// <summary>
    /// The tests' database on the SQL Server stand-in, made anew for each test.
    /// </summary>
    internal static class Db
    {
        public static DataTable Query(string sql, params SQLParameter[] parameters)
        {
            return DatabaseClient.ExecuteQuery(sql, parameters).Tables[0];
        }

        public static object Value(string sql)
        {
            return Query(sql).Rows[0][0];
        }

        public static void Run(string sql)
        {
            DatabaseClient.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// A new database with a user (novak), hall A, locations A/01/02/003/1 (ID 1),
        /// A/01/03/001/1 (2), A/02/01/001/1 not for expedition (3), A/02/01/002/1 blocked (4) and the
        /// cart A/99/01/001/1 (5), items 1 to 3 with EANs 1001 to 1003 in store 1, a palette type,
        /// and number series 1 that allows load-all and 2 that does not.
        /// </summary>
        public static void Warehouse()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.db"));
            ConfigInfo.GetInstance().Halls.Clear();
            Run(@"INSERT INTO CYBEREL_WMS.dbo.Users (IDS, Text, Admin) VALUES ('novak', 'Jan Novák', 0)
                  INSERT INTO CYBEREL_WMS.dbo.Halls (ShortCut) VALUES ('A')
                  INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '01', '02', '003', '1', 1, 1, 0)
                  INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '01', '03', '001', '1', 2, 1, 0)
                  INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '02', '01', '001', '1', 3, 0, 0)
                  INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '02', '01', '002', '1', 4, 1, 1)
                  INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '99', '01', '001', '1', 5, 0, 0)
                  INSERT INTO SKz (ID, EAN, RefSklad) VALUES (1, '1001', 1)
                  INSERT INTO SKz (ID, EAN, RefSklad) VALUES (2, '1002', 1)
                  INSERT INTO SKz (ID, EAN, RefSklad) VALUES (3, '1003', 1)
                  INSERT INTO CYBEREL_WMS.dbo.PaletteTypes (Code, Weight) VALUES ('EUR', 25)
                  INSERT INTO sCRady (ID, VPrWMSDovolVse) VALUES (1, 1)
                  INSERT INTO sCRady (ID, VPrWMSDovolVse) VALUES (2, 0)");
        }
    }
}
