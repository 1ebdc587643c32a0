-- Stand-in for the old SQL Server database: the tables the transfer tool reads and writes.
-- sessions has no ExtParamsLeft, ExtParamsRight or EvokeIndicators: the tool's start-up patch adds them.
create table customers (
  [CustomerID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [LastName] nvarchar(100) NULL, [FirstName] nvarchar(100) NULL, [Sex] bit NULL,
  [Adress1] nvarchar(100) NULL, [Adress2] nvarchar(100) NULL, [ZIP] nvarchar(20) NULL,
  [City] nvarchar(100) NULL, [State] nvarchar(100) NULL, [Country] nvarchar(100) NULL,
  [Phone_Home] nvarchar(50) NULL, [Phone_Work] nvarchar(50) NULL, [Notes] nvarchar NULL,
  [BirthDate] datetime NULL, [Health_insurance] nvarchar(100) NULL,
  [First_Created] datetime NULL, [Changed] datetime NULL, [Email] nvarchar(50) NULL,
  [HealthInsuranceCompany] nvarchar(100) NULL, [CustomerNumber] nvarchar(20) NULL);

create table sessions (
  [SessionID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CustomerID] int NULL, [AcousticianID] int NULL, [SessionName] nvarchar(100) NULL,
  [Date] datetime NULL, [DeviceNameLeft] nvarchar(100) NULL, [DeviceNameRight] nvarchar(100) NULL,
  [DeviceDataLeft] nvarchar NULL, [DeviceDataRight] nvarchar NULL, [Notes] nvarchar NULL,
  [ProductLeft] nvarchar(50) NULL, [ProductRight] nvarchar(50) NULL,
  [SerialnumberLeft] nvarchar(50) NULL, [SerialnumberRight] nvarchar(50) NULL, [IsPanRecord] bit NULL,
  [LeftFeModeP1] int NULL, [RightFeModeP1] int NULL, [LeftFeModeP2] int NULL, [RightFeModeP2] int NULL,
  [LeftFeModeP3] int NULL, [RightFeModeP3] int NULL, [LeftFeModeP4] int NULL, [RightFeModeP4] int NULL);

create table audio (
  [ID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [CustomerID] int NULL, [Changed] datetime NULL, [DataLeft] nvarchar NULL, [DataRight] nvarchar NULL,
  [Coment] nvarchar NULL, [DataLeftAC3] nvarchar NULL, [DataRightAC3] nvarchar NULL);

create table acoustician (
  [AcousticianID] INTEGER PRIMARY KEY AUTOINCREMENT,
  [Lastname] nvarchar(100) NULL, [Firstname] nvarchar(100) NULL, [Street] nvarchar(100) NULL,
  [City] nvarchar(100) NULL, [State] nvarchar(100) NULL, [Country] nvarchar(100) NULL,
  [ZIP] nvarchar(20) NULL, [PhoneBusiness] nvarchar(50) NULL, [PhoneMobile] nvarchar(50) NULL,
  [CompanyName] nvarchar(100) NULL);
