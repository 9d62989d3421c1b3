-- Sample data for trying the program by hand on the SQL Server stand-in: a user (login novak),
-- two halls, locations in the default layout with stock, a cart location (A/99/01/001/1), one
-- document of each type and a number series that allows load-all (code VSECHNO, ConfigInfo.xml).

INSERT INTO CYBEREL_WMS.dbo.Users (IDS, Text, Admin) VALUES ('novak', 'Jan Novák', 0);
INSERT INTO CYBEREL_WMS.dbo.Commands (Code, Value) VALUES ('PALETTE_WEIGHT_TOL', '5');
INSERT INTO CYBEREL_WMS.dbo.Halls (ShortCut) VALUES ('A');
INSERT INTO CYBEREL_WMS.dbo.Halls (ShortCut) VALUES ('B');

-- 1 A/01/02/003/1, 2 A/01/03/001/1, 3 B/02/01/001/1 not for expedition, 4 B/02/01/002/1 blocked, 5 the cart
INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '01', '02', '003', '1', 1, 1, 0);
INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '01', '03', '001', '1', 2, 1, 0);
INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (2, '02', '01', '001', '1', 3, 0, 0);
INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (2, '02', '01', '002', '1', 4, 1, 1);
INSERT INTO CYBEREL_WMS.dbo.Locations (RefHall, Aisle, Rack, Floor, Window, [Order], ToExpedition, Blocked) VALUES (1, '99', '01', '001', '1', 5, 0, 0);

INSERT INTO SKz (ID, EAN, RefSklad) VALUES (1, '8590000000011', 1);
INSERT INTO SKz (ID, EAN, RefSklad) VALUES (2, '8590000000028', 1);
INSERT INTO SKz (ID, EAN, RefSklad) VALUES (3, '8590000000035', 1);
INSERT INTO SKz (ID, EAN, RefSklad) VALUES (4, '8590000000042', 1);

INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 1, 20);
INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (1, 2, 10);
INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (2, 3, 15);
INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (2, 4, 8);
INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (3, 1, 5);
INSERT INTO CYBEREL_WMS.dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (4, 2, 5);

INSERT INTO CYBEREL_WMS.dbo.StockExtend (RefPhSkz, Weight) VALUES (1, 0.5);
INSERT INTO CYBEREL_WMS.dbo.StockExtend (RefPhSkz, Weight) VALUES (2, 1.2);
INSERT INTO CYBEREL_WMS.dbo.StockExtend (RefPhSkz, Weight) VALUES (3, 2);
INSERT INTO CYBEREL_WMS.dbo.StockExtend (RefPhSkz, Weight) VALUES (4, 0.3);
INSERT INTO CYBEREL_WMS.dbo.PaletteTypes (Code, Weight) VALUES ('EUR', 25);
INSERT INTO CYBEREL_WMS.dbo.PaletteTypes (Code, Weight) VALUES ('JEDNORAZOVA', 10);
INSERT INTO CYBEREL_WMS.dbo.NumRanges (IDS, [Type], Counter) VALUES ('PR', 601, 0);

-- Series 1 allows load-all, series 2 does not.
INSERT INTO sCRady (ID, VPrWMSDovolVse) VALUES (1, 1);
INSERT INTO sCRady (ID, VPrWMSDovolVse) VALUES (2, 0);

-- Scanned as FV0001_1, SKPV0001_1 (ND label ND0001) and SKMP0001_1.
INSERT INTO FA (ID, Cislo, RelCR) VALUES (1, 'FV0001', 1);
INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-A', 'ks', 5, 1, 1);
INSERT INTO FApol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (2, 1, 'ZBOZI-B', 'ks', 2, 2, 1);
INSERT INTO SKPV (ID, Cislo, RelCR, VprNDStitekCislo) VALUES (1, 'SKPV0001', 2, 'ND0001');
INSERT INTO SKPVpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz0, RelSkTyp) VALUES (1, 1, 'ZBOZI-C', 'ks', 3, 3, 1);
INSERT INTO SKMP (ID, Cislo, RelCR) VALUES (1, 'SKMP0001', 2);
INSERT INTO SKMPpol (ID, RefAg, Kod, MJ, Mnozstvi, RefSkz, RelSkTyp) VALUES (1, 1, 'ZBOZI-D', 'ks', 4, 4, 1);
