-- Stand-in for the new DBISAM database: the same tables in SQLite, reached through Debian's
-- SQLite ODBC driver. Types are those the driver reports as the DBISAM ones: INTEGER, BOOLEAN,
-- TIMESTAMP, VARCHAR, MEMO; keys are autoincrement.
create table Customers (
  CustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
  Lastname VARCHAR(100), Firstname VARCHAR(100), Sex BOOLEAN,
  Adress1 VARCHAR(100), Adress2 VARCHAR(100), ZIP VARCHAR(20), City VARCHAR(100),
  State VARCHAR(100), Country VARCHAR(100), Phone_Home VARCHAR(50), Phone_Work VARCHAR(50),
  Notes MEMO, BirthDate TIMESTAMP, Health_insurance VARCHAR(100), First_Created TIMESTAMP,
  Changed TIMESTAMP, Email VARCHAR(50), HealthInsuranceCompany VARCHAR(100), CustomerNumber VARCHAR(20));

create table Sessions (
  SessionID INTEGER PRIMARY KEY AUTOINCREMENT,
  CustomerID INTEGER, AcousticianID INTEGER, SessionName VARCHAR(100), Date TIMESTAMP,
  DeviceNameLeft VARCHAR(100), DeviceNameRight VARCHAR(100), DeviceDataLeft MEMO, DeviceDataRight MEMO,
  Notes MEMO, ProductLeft VARCHAR(50), ProductRight VARCHAR(50),
  SerialnumberLeft VARCHAR(50), SerialnumberRight VARCHAR(50), IsPanRecord BOOLEAN,
  LeftFeModeP1 INTEGER, RightFeModeP1 INTEGER, LeftFeModeP2 INTEGER, RightFeModeP2 INTEGER,
  LeftFeModeP3 INTEGER, RightFeModeP3 INTEGER, LeftFeModeP4 INTEGER, RightFeModeP4 INTEGER,
  ExtParamsLeft MEMO, ExtParamsRight MEMO, EvokeIndicators MEMO);

create table Audio (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  CustomerID INTEGER, Changed TIMESTAMP, DataLeft MEMO, DataRight MEMO, Coment MEMO,
  DataLeftAC3 MEMO, DataRightAC3 MEMO);

create table Acoustician (
  AcousticianID INTEGER PRIMARY KEY AUTOINCREMENT,
  Lastname VARCHAR(100), Firstname VARCHAR(100), Street VARCHAR(100), City VARCHAR(100),
  State VARCHAR(100), Country VARCHAR(100), ZIP VARCHAR(100), PhoneBusiness VARCHAR(100),
  PhoneMobile VARCHAR(100), CompanyName VARCHAR(100));
