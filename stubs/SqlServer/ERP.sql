-- Stand-in for the ERP's tables (the program's default database): only the columns the program
-- uses, for the SQL Server stand-in and its sample data.

CREATE TABLE sCRady (ID int NOT NULL PRIMARY KEY, VPrWMSDovolVse bit NULL);
CREATE TABLE SKz (ID int NOT NULL PRIMARY KEY, EAN varchar(50) NULL, RefSklad int NULL);
CREATE TABLE FA (ID int NOT NULL PRIMARY KEY, Cislo varchar(20) NOT NULL, RelCR int NULL, VPrPocetBaliku int NULL);
CREATE TABLE FApol (ID int NOT NULL PRIMARY KEY, RefAg int NOT NULL, Kod varchar(50) NULL, MJ varchar(10) NULL, Mnozstvi decimal(18,3) NULL,
    RefSkz0 int NULL, RelSkTyp int NULL, VPrKontroloval varchar(100) NULL, VPrKontrolPoc decimal(18,3) NULL);
CREATE TABLE SKPV (ID int NOT NULL PRIMARY KEY, Cislo varchar(20) NOT NULL, RelCR int NULL, VprNDStitekCislo varchar(50) NULL,
    VPrNDStitekDat datetime NULL, VPrPocetBaliku int NULL);
CREATE TABLE SKPVpol (ID int NOT NULL PRIMARY KEY, RefAg int NOT NULL, Kod varchar(50) NULL, MJ varchar(10) NULL, Mnozstvi decimal(18,3) NULL,
    RefSkz0 int NULL, RelSkTyp int NULL, VPrKontroloval varchar(100) NULL, VPrKontrolPoc decimal(18,3) NULL);
CREATE TABLE SKMP (ID int NOT NULL PRIMARY KEY, Cislo varchar(20) NOT NULL, RelCR int NULL, VprNDStitekCislo varchar(50) NULL,
    VPrNDStitekDat datetime NULL, VPrPocetBaliku int NULL);
CREATE TABLE SKMPpol (ID int NOT NULL PRIMARY KEY, RefAg int NOT NULL, Kod varchar(50) NULL, MJ varchar(10) NULL, Mnozstvi decimal(18,3) NULL,
    RefSkz int NULL, RelSkTyp int NULL, VPrKontroloval varchar(100) NULL, VPrKontrolPoc decimal(18,3) NULL);
CREATE TABLE ADhist (ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, RefAg int NULL, RefAD int NULL, Datum datetime NULL, Termin datetime NULL,
    Akce varchar(200) NULL, Text1 varchar(200) NULL, Text2 varchar(200) NULL, RelAgID int NULL);
