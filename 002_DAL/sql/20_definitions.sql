-- Definitions: brands, warehouses, suppliers, products with their opening rows, points of sale,
-- salesmen, and the stock balance table every document moves (ARCHITECTURE.md, Stock).
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.

-- Brands (DALBrand's inline SQL; next ID from GET_TABLE_MAX_ID('M_Brands','BrandId')).
CREATE TABLE IF NOT EXISTS M_Brands (
  BrandId INT NOT NULL PRIMARY KEY,
  BrandName VARCHAR(100) NOT NULL
);

-- Warehouses (stp_WareHouse_CRUD; looked up as ID/Name by stp_LoadWHID and the others).
CREATE TABLE IF NOT EXISTS M_WareHouse (
  PK_WHID INT NOT NULL PRIMARY KEY,
  WHName VARCHAR(100) NOT NULL,
  WHLocation VARCHAR(255) NULL,
  WhIncharge VARCHAR(100) NULL,
  WHCity INT NULL,
  WHCountry INT NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Suppliers (stp_Suppliers_CRUD; looked up as ID/Name by stp_LoadSupplier, stp_LoadWHandSupplier).
CREATE TABLE IF NOT EXISTS M_Suppliers (
  PkSupplierId INT NOT NULL PRIMARY KEY,
  SupplierName VARCHAR(150) NOT NULL,
  Description VARCHAR(255) NULL,
  SupplierRegistrationNo VARCHAR(50) NULL,
  SupplierType VARCHAR(50) NULL,
  SupplierAC VARCHAR(50) NULL,
  PaymentMode VARCHAR(50) NULL,
  City INT NULL,
  Country INT NULL,
  ContactPerson VARCHAR(100) NULL,
  Address VARCHAR(255) NULL,
  ContactNo VARCHAR(50) NULL,
  SupplierBank VARCHAR(100) NULL,
  ContractDate DATE NULL,
  ContractExpiry DATE NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Products: the code the user types is the key (stp_LoadProducts returns it as Code).
-- Brand holds the brand ID (M_Brands.BrandId) that the Products page sends.
CREATE TABLE IF NOT EXISTS M_Products (
  PK_ProductID VARCHAR(30) NOT NULL PRIMARY KEY,
  ProductName VARCHAR(150) NOT NULL,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  TaxPer DOUBLE NOT NULL DEFAULT 0,
  Brand INT NULL,
  FK_Supplier INT NULL,
  PurchaseRate DOUBLE NOT NULL DEFAULT 0,
  PurchaseDiscPer DOUBLE NOT NULL DEFAULT 0,
  UOMPurchase VARCHAR(20) NULL,
  UOMSale VARCHAR(20) NULL,
  MinLimit INT NULL,
  MaxLimit INT NULL,
  ProductOpening DOUBLE NOT NULL DEFAULT 0,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- A product's opening stock, split into warehouse and batch rows (DalProducts: deleted by
-- ProductID, then one 'Detail' call per row). Each row is also in M_ProductBalance.
CREATE TABLE IF NOT EXISTS d_productopening (
  OpeningID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ProductID VARCHAR(30) NOT NULL,
  WarehouseID INT NOT NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  ProductBalance INT NOT NULL DEFAULT 0,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  Brand VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_d_productopening_ProductID (ProductID)
);

-- Stock: one balance row per product code, batch and warehouse (ARCHITECTURE.md, Stock).
-- Documents add with INSERT ... ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty).
CREATE TABLE IF NOT EXISTS M_ProductBalance (
  ProductID VARCHAR(30) NOT NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  WHID INT NOT NULL,
  BalanceQty DOUBLE NOT NULL DEFAULT 0,
  PRIMARY KEY (ProductID, BatchNo, WHID)
);

-- Points of sale. Country/City hold CountryId/CityId; WHID is the warehouse (M_WareHouse.PK_WHID)
-- its sales draw stock from: stp_POS_CRUD stores the POS's own ID there when the caller sends none
-- (the Pos page sends 0), so sales read M_Pos.WHID and never find it NULL.
CREATE TABLE IF NOT EXISTS M_Pos (
  PK_POSID INT NOT NULL PRIMARY KEY,
  POSName VARCHAR(100) NOT NULL,
  Country INT NULL,
  City INT NULL,
  Address VARCHAR(255) NULL,
  SalemanID INT NULL,
  WHID INT NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Salesmen: SalemanName holds the ID of the user picked from stp_LoadUser.
CREATE TABLE IF NOT EXISTS M_Salesman (
  PK_SalemanID INT NOT NULL PRIMARY KEY,
  SalemanName VARCHAR(50) NOT NULL,
  FatherName VARCHAR(100) NULL,
  DateofBirth DATE NULL,
  NICNo VARCHAR(20) NULL,
  ContactNo VARCHAR(30) NULL,
  DateofJoing DATE NULL,
  DateofLeaving DATE NULL,
  Email VARCHAR(100) NULL,
  SupervisorID VARCHAR(50) NULL,
  Address VARCHAR(255) NULL,
  BloodGroup VARCHAR(10) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

-- Points of sale. Select: [0] salesmen, [1] warehouses, [2] the POS list the page's grid binds
-- (ID, name, country name, city name, address; newest first). Delete returns the list first.
DROP PROCEDURE IF EXISTS stp_POS_CRUD $$
CREATE PROCEDURE stp_POS_CRUD(IN p_PK_POSID VARCHAR(20), IN p_POSName VARCHAR(100), IN p_City VARCHAR(20),
  IN p_Country VARCHAR(20), IN p_Address VARCHAR(255), IN p_AddUser VARCHAR(50), IN p_SalemanID INT,
  IN p_WHID INT, IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    INSERT INTO M_Pos (PK_POSID, POSName, Country, City, Address, SalemanID, WHID, AddUser)
    VALUES (p_PK_POSID, p_POSName, NULLIF(TRIM(p_Country), ''), NULLIF(TRIM(p_City), ''), p_Address,
      NULLIF(p_SalemanID, 0), COALESCE(NULLIF(p_WHID, 0), p_PK_POSID), p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_Pos SET POSName = p_POSName, Country = NULLIF(TRIM(p_Country), ''), City = NULLIF(TRIM(p_City), ''),
      Address = p_Address, SalemanID = COALESCE(NULLIF(p_SalemanID, 0), SalemanID),
      WHID = COALESCE(NULLIF(p_WHID, 0), WHID)
    WHERE PK_POSID = p_PK_POSID;
  ELSEIF p_Operation = 'Select' THEN
    SELECT s.PK_SalemanID AS ID, IFNULL(u.Username, s.SalemanName) AS Name
    FROM M_Salesman s LEFT JOIN M_Users u ON CAST(u.UserID AS CHAR) = s.SalemanName ORDER BY s.PK_SalemanID;
    SELECT PK_WHID AS ID, WHName AS Name FROM M_WareHouse ORDER BY PK_WHID;
  END IF;
  IF p_Operation = 'Delete' THEN
    DELETE FROM M_Pos WHERE PK_POSID = p_PK_POSID;
  END IF;
  IF p_Operation IN ('Select', 'Delete') THEN
    SELECT p.PK_POSID, p.POSName, IFNULL(c.CountryName, '') AS CountryName, IFNULL(ci.CityName, '') AS CityName,
      IFNULL(p.Address, '') AS Address, p.WHID
    FROM M_Pos p LEFT JOIN Country c ON c.CountryId = p.Country LEFT JOIN City ci ON ci.CityId = p.City
    ORDER BY p.PK_POSID DESC;
  END IF;
END $$

-- Reverses a product's opening rows in the stock balances (before they are deleted or rewritten).
DROP PROCEDURE IF EXISTS stp_ReverseProductOpening $$
CREATE PROCEDURE stp_ReverseProductOpening(IN p_ProductID VARCHAR(30))
BEGIN
  UPDATE M_ProductBalance b
    JOIN (SELECT ProductID, BatchNo, WarehouseID, SUM(ProductBalance) AS Qty FROM d_productopening
          WHERE ProductID = p_ProductID GROUP BY ProductID, BatchNo, WarehouseID) o
      ON o.ProductID = b.ProductID AND o.BatchNo = b.BatchNo AND o.WarehouseID = b.WHID
  SET b.BalanceQty = b.BalanceQty - o.Qty;
END $$

-- Products. Save/Update write the product (and reverse its old opening rows, which the DAL then
-- deletes and re-sends as 'Detail' rows); Detail adds one opening row and its stock balance.
-- LoadBrandWHAndSUP: [0] suppliers, [1] product list (newest first), [2] warehouses, [3] @ProductID's opening rows,
-- [4] brands. Delete reverses the opening stock, removes the product and returns the list first.
DROP PROCEDURE IF EXISTS stp_Products_CRUD $$
CREATE PROCEDURE stp_Products_CRUD(IN p_PK_ProductID VARCHAR(30), IN p_ProductName VARCHAR(150),
  IN p_UnitPrice DOUBLE, IN p_TaxPer DOUBLE, IN p_Brand VARCHAR(50), IN p_FK_Supplier INT,
  IN p_PurchaseRate DOUBLE, IN p_PurchaseDiscPer DOUBLE, IN p_UOMPurchase VARCHAR(20), IN p_UOMSale VARCHAR(20),
  IN p_MinLimit INT, IN p_MaxLimit INT, IN p_AddUser VARCHAR(50), IN p_ProductOpening DOUBLE,
  IN p_WarehouseID VARCHAR(20), IN p_ProductBalance VARCHAR(30), IN p_BatchNo VARCHAR(50),
  IN p_ProductID VARCHAR(30), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    CALL stp_ReverseProductOpening(p_PK_ProductID);
    INSERT INTO M_Products (PK_ProductID, ProductName, UnitPrice, TaxPer, Brand, FK_Supplier, PurchaseRate,
      PurchaseDiscPer, UOMPurchase, UOMSale, MinLimit, MaxLimit, ProductOpening, AddUser)
    VALUES (p_PK_ProductID, p_ProductName, IFNULL(p_UnitPrice, 0), IFNULL(p_TaxPer, 0), NULLIF(p_Brand, 0),
      NULLIF(p_FK_Supplier, 0), IFNULL(p_PurchaseRate, 0), IFNULL(p_PurchaseDiscPer, 0), p_UOMPurchase, p_UOMSale,
      p_MinLimit, p_MaxLimit, IFNULL(p_ProductOpening, 0), p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    CALL stp_ReverseProductOpening(p_PK_ProductID);
    UPDATE M_Products SET ProductName = p_ProductName, Brand = NULLIF(p_Brand, 0),
      FK_Supplier = NULLIF(p_FK_Supplier, 0), UOMPurchase = p_UOMPurchase, UOMSale = p_UOMSale,
      MinLimit = p_MinLimit, MaxLimit = p_MaxLimit, ProductOpening = IFNULL(p_ProductOpening, 0)
    WHERE PK_ProductID = p_PK_ProductID;
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO d_productopening (ProductID, WarehouseID, BatchNo, ProductBalance, UnitPrice, Brand)
    VALUES (p_PK_ProductID, p_WarehouseID, IFNULL(p_BatchNo, ''), p_ProductBalance, IFNULL(p_UnitPrice, 0), p_Brand);
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_PK_ProductID, IFNULL(p_BatchNo, ''), p_WarehouseID, p_ProductBalance)
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'LoadBrandWHAndSUP' THEN
    SELECT PkSupplierId AS ID, SupplierName AS Name FROM M_Suppliers ORDER BY PkSupplierId;
    SELECT p.PK_ProductID, p.ProductName, p.Brand, IFNULL(b.BrandName, '') AS BrandName, p.UnitPrice, p.TaxPer,
      p.PurchaseRate, p.PurchaseDiscPer, p.MaxLimit, p.MinLimit, p.UOMSale, p.UOMPurchase, p.ProductOpening
    FROM M_Products p LEFT JOIN M_Brands b ON b.BrandId = p.Brand ORDER BY p.AddDate DESC, p.PK_ProductID;
    SELECT PK_WHID AS ID, WHName AS Name FROM M_WareHouse ORDER BY PK_WHID;
    SELECT CAST(o.WarehouseID AS CHAR) AS WarehouseID, IFNULL(w.WHName, '') AS WarehouseName, o.BatchNo,
      CAST(o.ProductBalance AS CHAR) AS ProductBalance
    FROM d_productopening o LEFT JOIN M_WareHouse w ON w.PK_WHID = o.WarehouseID
    WHERE o.ProductID = p_ProductID ORDER BY o.OpeningID;
    SELECT BrandId AS ID, BrandName AS Name FROM M_Brands ORDER BY BrandName;
  ELSEIF p_Operation = 'Delete' THEN
    CALL stp_ReverseProductOpening(p_PK_ProductID);
    DELETE FROM d_productopening WHERE ProductID = p_PK_ProductID;
    DELETE FROM M_Products WHERE PK_ProductID = p_PK_ProductID;
    SELECT p.PK_ProductID, p.ProductName, p.Brand, IFNULL(b.BrandName, '') AS BrandName, p.UnitPrice, p.TaxPer,
      p.PurchaseRate, p.PurchaseDiscPer, p.MaxLimit, p.MinLimit, p.UOMSale, p.UOMPurchase, p.ProductOpening
    FROM M_Products p LEFT JOIN M_Brands b ON b.BrandId = p.Brand ORDER BY p.AddDate DESC, p.PK_ProductID;
  END IF;
END $$

-- Salesmen (SalemanName = the picked user's ID). Select: [0] points of sale, [1] the list the page's
-- grid binds (newest first), with the user's name and dates as dd/MM/yyyy. Delete returns the list first.
DROP PROCEDURE IF EXISTS stp_Salesman_CRUD $$
CREATE PROCEDURE stp_Salesman_CRUD(IN p_PK_SalemanID VARCHAR(20), IN p_SalemanName VARCHAR(50),
  IN p_FatherName VARCHAR(100), IN p_DateofBirth VARCHAR(50), IN p_NICNo VARCHAR(20), IN p_ContactNo VARCHAR(30),
  IN p_DateofJoing VARCHAR(50), IN p_DateofLeaving VARCHAR(50), IN p_Email VARCHAR(100),
  IN p_SupervisorID VARCHAR(50), IN p_Address VARCHAR(255), IN p_BloodGroup VARCHAR(10),
  IN p_AddUser VARCHAR(50), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    INSERT INTO M_Salesman (PK_SalemanID, SalemanName, FatherName, DateofBirth, NICNo, ContactNo, DateofJoing,
      DateofLeaving, Email, SupervisorID, Address, BloodGroup, AddUser)
    VALUES (p_PK_SalemanID, p_SalemanName, p_FatherName, fn_Date(p_DateofBirth, 1), p_NICNo, p_ContactNo,
      fn_Date(p_DateofJoing, 1), fn_Date(p_DateofLeaving, 1), p_Email, p_SupervisorID, p_Address, p_BloodGroup,
      p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_Salesman SET SalemanName = p_SalemanName, FatherName = p_FatherName,
      DateofBirth = fn_Date(p_DateofBirth, 1), NICNo = p_NICNo, ContactNo = p_ContactNo,
      DateofJoing = fn_Date(p_DateofJoing, 1), DateofLeaving = fn_Date(p_DateofLeaving, 1), Email = p_Email,
      SupervisorID = p_SupervisorID, Address = p_Address, BloodGroup = p_BloodGroup
    WHERE PK_SalemanID = p_PK_SalemanID;
  ELSEIF p_Operation = 'Select' THEN
    SELECT PK_POSID AS ID, POSName AS Name FROM M_Pos ORDER BY PK_POSID;
  ELSEIF p_Operation = 'Delete' THEN
    DELETE FROM M_Salesman WHERE PK_SalemanID = p_PK_SalemanID;
  END IF;
  IF p_Operation IN ('Select', 'Delete') THEN
    SELECT s.PK_SalemanID, IFNULL(u.Username, s.SalemanName) AS SalemanName, IFNULL(s.FatherName, '') AS FatherName,
      IFNULL(DATE_FORMAT(s.DateofBirth, '%d/%m/%Y'), '') AS DateofBirth, IFNULL(s.NICNo, '') AS NICNo,
      IFNULL(s.ContactNo, '') AS ContactNo, IFNULL(DATE_FORMAT(s.DateofJoing, '%d/%m/%Y'), '') AS DateofJoing,
      IFNULL(DATE_FORMAT(s.DateofLeaving, '%d/%m/%Y'), '') AS DateofLeaving, IFNULL(s.Email, '') AS Email,
      IFNULL(s.SupervisorID, '') AS SupervisorID, IFNULL(s.BloodGroup, '') AS BloodGroup,
      IFNULL(s.Address, '') AS Address
    FROM M_Salesman s LEFT JOIN M_Users u ON CAST(u.UserID AS CHAR) = s.SalemanName
    ORDER BY s.PK_SalemanID DESC;
  END IF;
END $$

-- Suppliers, for a caller of BllSupplier (no page calls it). Select and Delete return the list.
DROP PROCEDURE IF EXISTS stp_Suppliers_CRUD $$
CREATE PROCEDURE stp_Suppliers_CRUD(IN p_PkSupplierId VARCHAR(20), IN p_SupplierName VARCHAR(150),
  IN p_Description VARCHAR(255), IN p_SupplierRegistrationNo VARCHAR(50), IN p_SupplierType VARCHAR(50),
  IN p_SupplierAC VARCHAR(50), IN p_PaymentMode VARCHAR(50), IN p_City VARCHAR(20), IN p_Country VARCHAR(20),
  IN p_ContactPerson VARCHAR(100), IN p_Address VARCHAR(255), IN p_ContactNo VARCHAR(50),
  IN p_SupplierBank VARCHAR(100), IN p_ContractDate VARCHAR(50), IN p_ContractExpiry VARCHAR(50),
  IN p_AddUser VARCHAR(50), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    INSERT INTO M_Suppliers (PkSupplierId, SupplierName, Description, SupplierRegistrationNo, SupplierType,
      SupplierAC, PaymentMode, City, Country, ContactPerson, Address, ContactNo, SupplierBank, ContractDate,
      ContractExpiry, AddUser)
    VALUES (p_PkSupplierId, p_SupplierName, p_Description, p_SupplierRegistrationNo, p_SupplierType, p_SupplierAC,
      p_PaymentMode, NULLIF(TRIM(p_City), ''), NULLIF(TRIM(p_Country), ''), p_ContactPerson, p_Address, p_ContactNo,
      p_SupplierBank, fn_Date(p_ContractDate, 1), fn_Date(p_ContractExpiry, 1), p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_Suppliers SET SupplierName = p_SupplierName, Description = p_Description,
      SupplierRegistrationNo = p_SupplierRegistrationNo, SupplierType = p_SupplierType, SupplierAC = p_SupplierAC,
      PaymentMode = p_PaymentMode, City = NULLIF(TRIM(p_City), ''), Country = NULLIF(TRIM(p_Country), ''),
      ContactPerson = p_ContactPerson, Address = p_Address, ContactNo = p_ContactNo, SupplierBank = p_SupplierBank,
      ContractDate = fn_Date(p_ContractDate, 1), ContractExpiry = fn_Date(p_ContractExpiry, 1)
    WHERE PkSupplierId = p_PkSupplierId;
  ELSEIF p_Operation = 'Delete' THEN
    DELETE FROM M_Suppliers WHERE PkSupplierId = p_PkSupplierId;
  END IF;
  IF p_Operation IN ('Select', 'Delete') THEN
    SELECT PkSupplierId, SupplierName, IFNULL(Description, '') AS Description,
      IFNULL(SupplierRegistrationNo, '') AS SupplierRegistrationNo, IFNULL(SupplierType, '') AS SupplierType,
      IFNULL(SupplierAC, '') AS SupplierAC, IFNULL(PaymentMode, '') AS PaymentMode, City, Country,
      IFNULL(ContactPerson, '') AS ContactPerson, IFNULL(Address, '') AS Address, IFNULL(ContactNo, '') AS ContactNo,
      IFNULL(SupplierBank, '') AS SupplierBank, IFNULL(DATE_FORMAT(ContractDate, '%d/%m/%Y'), '') AS ContractDate,
      IFNULL(DATE_FORMAT(ContractExpiry, '%d/%m/%Y'), '') AS ContractExpiry
    FROM M_Suppliers ORDER BY PkSupplierId;
  END IF;
END $$

-- Warehouses, for a caller of BllWareHouse (no page calls it). Select and Delete return the list.
DROP PROCEDURE IF EXISTS stp_WareHouse_CRUD $$
CREATE PROCEDURE stp_WareHouse_CRUD(IN p_PK_WHID VARCHAR(20), IN p_WHName VARCHAR(100), IN p_WHLocation VARCHAR(255),
  IN p_WhIncharge VARCHAR(100), IN p_WHCity VARCHAR(20), IN p_WHCountry VARCHAR(20), IN p_AddUser VARCHAR(50),
  IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    INSERT INTO M_WareHouse (PK_WHID, WHName, WHLocation, WhIncharge, WHCity, WHCountry, AddUser)
    VALUES (p_PK_WHID, p_WHName, p_WHLocation, p_WhIncharge, NULLIF(TRIM(p_WHCity), ''), NULLIF(TRIM(p_WHCountry), ''),
      p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_WareHouse SET WHName = p_WHName, WHLocation = p_WHLocation, WhIncharge = p_WhIncharge,
      WHCity = NULLIF(TRIM(p_WHCity), ''), WHCountry = NULLIF(TRIM(p_WHCountry), '')
    WHERE PK_WHID = p_PK_WHID;
  ELSEIF p_Operation = 'Delete' THEN
    DELETE FROM M_WareHouse WHERE PK_WHID = p_PK_WHID;
  END IF;
  IF p_Operation IN ('Select', 'Delete') THEN
    SELECT PK_WHID, WHName, IFNULL(WHLocation, '') AS WHLocation, IFNULL(WhIncharge, '') AS WhIncharge,
      WHCity, WHCountry
    FROM M_WareHouse ORDER BY PK_WHID;
  END IF;
END $$

-- Look-ups (DalCommon), with the columns their binders name.
DROP PROCEDURE IF EXISTS stp_LoadBrandList $$
CREATE PROCEDURE stp_LoadBrandList()
BEGIN
  SELECT BrandName AS Brand, BrandId AS ID FROM M_Brands ORDER BY BrandName;
END $$

-- '1=1' lists every product; any other value is one product code. Brand is the brand's name;
-- BatchNo is the product's first batch in stock ('' when it has none).
DROP PROCEDURE IF EXISTS stp_LoadProducts $$
CREATE PROCEDURE stp_LoadProducts(IN p_ProductID VARCHAR(30))
BEGIN
  SELECT p.PK_ProductID AS Code, p.ProductName AS Name, IFNULL(b.BrandName, '') AS Brand,
    IFNULL((SELECT MIN(pb.BatchNo) FROM M_ProductBalance pb WHERE pb.ProductID = p.PK_ProductID), '') AS BatchNo,
    p.UnitPrice, p.TaxPer, p.PurchaseDiscPer AS PurchaseDiscper, p.PurchaseRate
  FROM M_Products p LEFT JOIN M_Brands b ON b.BrandId = p.Brand
  WHERE p_ProductID = '1=1' OR p.PK_ProductID = p_ProductID
  ORDER BY p.ProductName;
END $$

DROP PROCEDURE IF EXISTS stp_LoadProductsBrandWise $$
CREATE PROCEDURE stp_LoadProductsBrandWise(IN p_Brand VARCHAR(100))
BEGIN
  SELECT p.PK_ProductID AS Code, p.ProductName AS Name
  FROM M_Products p JOIN M_Brands b ON b.BrandId = p.Brand
  WHERE b.BrandName = p_Brand OR CAST(b.BrandId AS CHAR) = p_Brand
  ORDER BY p.ProductName;
END $$

-- A product's balances per warehouse and batch.
DROP PROCEDURE IF EXISTS stp_LoadProductsBalance $$
CREATE PROCEDURE stp_LoadProductsBalance(IN p_ProductID VARCHAR(30))
BEGIN
  SELECT b.ProductID, b.BatchNo, b.WHID, IFNULL(w.WHName, '') AS WHName, b.BalanceQty
  FROM M_ProductBalance b LEFT JOIN M_WareHouse w ON w.PK_WHID = b.WHID
  WHERE b.ProductID = p_ProductID ORDER BY b.WHID, b.BatchNo;
END $$

DROP PROCEDURE IF EXISTS stp_LoadWHID $$
CREATE PROCEDURE stp_LoadWHID()
BEGIN
  SELECT PK_WHID AS ID, WHName AS Name FROM M_WareHouse ORDER BY PK_WHID;
END $$

DROP PROCEDURE IF EXISTS stp_LoadWHandSupplier $$
CREATE PROCEDURE stp_LoadWHandSupplier()
BEGIN
  SELECT PK_WHID AS ID, WHName AS Name FROM M_WareHouse ORDER BY PK_WHID;
  SELECT PkSupplierId AS ID, SupplierName AS Name FROM M_Suppliers ORDER BY PkSupplierId;
END $$

DROP PROCEDURE IF EXISTS stp_LoadSupplier $$
CREATE PROCEDURE stp_LoadSupplier()
BEGIN
  SELECT PkSupplierId AS ID, SupplierName AS Name FROM M_Suppliers ORDER BY PkSupplierId;
END $$

DROP PROCEDURE IF EXISTS stp_LoadCountryWH $$
CREATE PROCEDURE stp_LoadCountryWH(IN p_CountryID VARCHAR(20))
BEGIN
  SELECT PK_WHID AS ID, WHName AS Name FROM M_WareHouse
  WHERE CAST(WHCountry AS CHAR) = TRIM(p_CountryID) ORDER BY PK_WHID;
END $$

-- Every batch number in stock; ID is the batch number itself.
DROP PROCEDURE IF EXISTS stp_LoadBatchNo $$
CREATE PROCEDURE stp_LoadBatchNo()
BEGIN
  SELECT DISTINCT BatchNo AS ID, BatchNo AS Name FROM M_ProductBalance WHERE BatchNo <> '' ORDER BY BatchNo;
END $$

DROP PROCEDURE IF EXISTS stp_LoadSalemanID $$
CREATE PROCEDURE stp_LoadSalemanID()
BEGIN
  SELECT s.PK_SalemanID AS ID, IFNULL(u.Username, s.SalemanName) AS Name
  FROM M_Salesman s LEFT JOIN M_Users u ON CAST(u.UserID AS CHAR) = s.SalemanName
  ORDER BY s.PK_SalemanID;
END $$

DELIMITER ;
