-- The warehouse database CYBEREL_WMS: the tables and columns the program uses, and the two
-- procedures it calls. Run it in the database CYBEREL_WMS.

CREATE TABLE dbo.Users (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IDS varchar(50) NOT NULL,
    Text varchar(100) NULL,
    Admin bit NOT NULL DEFAULT 0
);

CREATE TABLE dbo.Commands (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code varchar(50) NOT NULL,
    Value varchar(100) NULL
);

CREATE TABLE dbo.Halls (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ShortCut varchar(10) NOT NULL
);

CREATE TABLE dbo.Locations (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RefHall int NOT NULL,
    Aisle varchar(10) NULL,
    Rack varchar(10) NULL,
    Floor varchar(10) NULL,
    Window varchar(10) NULL,
    [Order] int NULL,
    ToExpedition bit NOT NULL DEFAULT 0,
    Blocked bit NOT NULL DEFAULT 0
);

CREATE TABLE dbo.LocationItems (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RefLocation int NOT NULL,
    RefPhSkz int NOT NULL,
    Amount decimal(18,3) NULL
);

CREATE TABLE dbo.StockExtend (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RefPhSkz int NOT NULL,
    Weight decimal(18,3) NULL
);

CREATE TABLE dbo.PaletteTypes (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code varchar(50) NOT NULL,
    Weight decimal(18,3) NULL
);

CREATE TABLE dbo.Palettes (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Number varchar(50) NOT NULL,
    RefType int NULL,
    Creator int NULL,
    DateCreated datetime NULL,
    DateLoaded datetime NULL,
    UserLoaded int NULL,
    State int NULL,
    Error varchar(200) NULL,
    Weight decimal(18,3) NULL
);

CREATE TABLE dbo.Movements (
    ID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    RefInventaryItem int NULL,
    [Type] int NOT NULL,
    RefPhSkz int NULL,
    RefSrcLocation int NULL,
    RefDestLocation int NULL,
    Amount decimal(18,3) NULL,
    Creator int NULL,
    [Date] datetime NULL,
    DateCreate datetime NULL,
    Terminal varchar(100) NULL,
    Text varchar(100) NULL,
    RefPhItem int NULL,
    PhType int NULL,
    Note varchar(100) NULL,
    RefPalette int NULL
);

CREATE TABLE dbo.NumRanges (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IDS varchar(20) NOT NULL,
    [Type] int NOT NULL,
    Counter int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.Inventaries (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] datetime NULL,
    Text varchar(100) NULL,
    ToImport bit NOT NULL DEFAULT 0,
    Number varchar(20) NULL,
    DateCreate datetime NULL,
    Creator int NULL,
    [Type] int NOT NULL
);

CREATE TABLE dbo.Transfers (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RefInventary int NOT NULL,
    RefSrcLocation int NULL,
    RefDestLocation int NULL
);

CREATE TABLE dbo.InventaryItems (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RefInventary int NOT NULL,
    RefPhSkz int NOT NULL,
    Amount decimal(18,3) NULL
);
GO

-- Raises the counter of the number range @Prefix and returns the new number: the prefix and the counter.
CREATE PROCEDURE dbo.PROC_NumRangeIncrease @Prefix varchar(20), @Number varchar(20) OUTPUT, @TableName varchar(50)
AS
BEGIN
    UPDATE dbo.NumRanges SET Counter = Counter + 1 WHERE IDS = @Prefix;
    SET @Number = (SELECT IDS + CAST(Counter AS varchar(10)) FROM dbo.NumRanges WHERE IDS = @Prefix);
END
GO

-- Moves @amount of a location item to @refDestLocation as an item of the transfer @refInventary,
-- with its movement.
CREATE PROCEDURE dbo.PROC_InsertTransferItemToWMS @refInventary int, @refLocationItem int, @refDestLocation int, @amount decimal(18,3),
    @movementType int, @user int, @terminal varchar(100)
AS
BEGIN
    DECLARE @refPhSkz int;
    DECLARE @refSrcLocation int;
    DECLARE @itemIDs TABLE (ID int);

    SET @refPhSkz = (SELECT RefPhSkz FROM dbo.LocationItems WHERE ID = @refLocationItem);
    SET @refSrcLocation = (SELECT RefLocation FROM dbo.LocationItems WHERE ID = @refLocationItem);

    INSERT INTO dbo.InventaryItems (RefInventary, RefPhSkz, Amount) OUTPUT inserted.ID INTO @itemIDs (ID)
    VALUES (@refInventary, @refPhSkz, @amount);

    INSERT INTO dbo.Movements (RefInventaryItem, [Type], RefPhSkz, RefSrcLocation, RefDestLocation, Amount, Creator, [Date], DateCreate, Terminal)
    SELECT ID, @movementType, @refPhSkz, @refSrcLocation, @refDestLocation, @amount, @user, GETDATE(), GETDATE(), @terminal FROM @itemIDs;

    UPDATE dbo.LocationItems SET Amount = ISNULL(Amount, 0) - @amount WHERE ID = @refLocationItem;

    IF NOT EXISTS (SELECT 1 FROM dbo.LocationItems WHERE RefLocation = @refDestLocation AND RefPhSkz = @refPhSkz)
        INSERT INTO dbo.LocationItems (RefLocation, RefPhSkz, Amount) VALUES (@refDestLocation, @refPhSkz, 0);

    UPDATE dbo.LocationItems SET Amount = ISNULL(Amount, 0) + @amount WHERE RefLocation = @refDestLocation AND RefPhSkz = @refPhSkz;
END
GO
