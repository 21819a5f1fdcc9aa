-- Sales: quotations, invoices, delivery challans and sales returns (Sales pages, bllSales*, dalSale*).
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, routines dropped and created again.
-- Stock (ARCHITECTURE.md, Stock): an invoice line takes its Qty out of M_ProductBalance at the warehouse of
-- its point of sale (M_Pos.WHID), a return line puts it back there; quotations and challans move no stock.
-- Customers are free text on the documents; the challan's customer list is every name already used on a
-- quotation, invoice or challan.
-- Dates: quotation and return dates arrive as Common.ToMDY makes them (MM/dd/yyyy, '01/01/0001' for none),
-- invoice dates as typed (dd/MM/yyyy), challan dates as datetime values. Searches give dates back as dd/MM/yyyy.
-- Line values arrive as text; they are sent back as text too, so the pages' line tables take typed-in values.

CREATE TABLE IF NOT EXISTS M_SaleQuotation (
  QuotationID INT NOT NULL PRIMARY KEY,
  QuotationDate DATE NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATE NULL,
  FYear VARCHAR(10) NULL,
  Customer VARCHAR(200) NULL,
  POSID INT NULL,
  TotalAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalDiscount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalTax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Status VARCHAR(20) NULL,
  Remarks VARCHAR(500) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Model holds the line's brand (the pages' Brand column).
CREATE TABLE IF NOT EXISTS D_SaleQuotation (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  QuotationID INT NOT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  Model VARCHAR(100) NULL,
  UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
  Tax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
  Amount DECIMAL(18,4) NOT NULL DEFAULT 0,
  POSID INT NULL,
  QuotationDate DATE NULL,
  KEY IX_D_SaleQuotation_QuotationID (QuotationID)
);

-- COAID: the account chosen on the invoice (M_COA.PK_COAID).
CREATE TABLE IF NOT EXISTS M_SaleInvoice (
  InvoiceID INT NOT NULL PRIMARY KEY,
  InvoiceDate DATE NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATE NULL,
  FYear VARCHAR(10) NULL,
  Customer VARCHAR(200) NULL,
  POSID INT NULL,
  COAID VARCHAR(50) NULL,
  TotalAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalDiscount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalTax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Status VARCHAR(20) NULL,
  Remarks VARCHAR(500) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- WHID: the warehouse the line's stock was taken from (its POS's M_Pos.WHID when saved).
CREATE TABLE IF NOT EXISTS D_SaleInvoice (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InvoiceID INT NOT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  Model VARCHAR(100) NULL,
  UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
  Tax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
  Amount DECIMAL(18,4) NOT NULL DEFAULT 0,
  POSID INT NULL,
  WHID INT NULL,
  COAID VARCHAR(50) NULL,
  KEY IX_D_SaleInvoice_InvoiceID (InvoiceID),
  KEY IX_D_SaleInvoice_Product (ProductCode, BatchNo, WHID)
);

CREATE TABLE IF NOT EXISTS M_DeliveryChallan (
  DeliveryID INT NOT NULL PRIMARY KEY,
  DeliveryDate DATETIME NULL,
  Customer VARCHAR(200) NULL,
  POSID INT NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATETIME NULL,
  Remarks VARCHAR(500) NULL,
  TotalAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalDiscount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalTax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Status VARCHAR(20) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Challan lines carry no batch and no point of sale (the DAL sends none); the DAL deletes them by DeliveryID.
CREATE TABLE IF NOT EXISTS D_DeliveryChallan (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  DeliveryID INT NOT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  Model VARCHAR(100) NULL,
  UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
  Tax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
  Amount DECIMAL(18,4) NOT NULL DEFAULT 0,
  KEY IX_D_DeliveryChallan_DeliveryID (DeliveryID)
);

-- The key column InvoiceID is the return's own number; RefNo is the sale invoice returned against
-- (M_SaleInvoice.InvoiceID), RefDate that invoice's date as typed.
CREATE TABLE IF NOT EXISTS M_SaleReturn (
  InvoiceID INT NOT NULL PRIMARY KEY,
  InvoiceDate DATE NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATE NULL,
  POSID INT NULL,
  COAID VARCHAR(50) NULL,
  TotalAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalDiscount DECIMAL(18,4) NOT NULL DEFAULT 0,
  TotalTax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Status VARCHAR(20) NULL,
  Remarks VARCHAR(500) NULL,
  FYear VARCHAR(10) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- InvoiceID: the return's number (M_SaleReturn.InvoiceID); WHID: the warehouse the stock went back to.
CREATE TABLE IF NOT EXISTS D_SaleReturn (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InvoiceID INT NOT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  Model VARCHAR(100) NULL,
  UnitPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  Qty DECIMAL(18,4) NOT NULL DEFAULT 0,
  Tax DECIMAL(18,4) NOT NULL DEFAULT 0,
  Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
  Amount DECIMAL(18,4) NOT NULL DEFAULT 0,
  POSID INT NULL,
  WHID INT NULL,
  COAID VARCHAR(50) NULL,
  KEY IX_D_SaleReturn_InvoiceID (InvoiceID),
  KEY IX_D_SaleReturn_Product (ProductCode, BatchNo, WHID)
);

DELIMITER $$

-- A stored amount as the pages show it: '12.5', '3', '0'.
DROP FUNCTION IF EXISTS fn_Sales_Text $$
CREATE FUNCTION fn_Sales_Text(p_Value DECIMAL(18,4)) RETURNS VARCHAR(40) DETERMINISTIC
BEGIN
  RETURN TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(COALESCE(p_Value, 0) AS CHAR)));
END $$

-- The warehouse a point of sale sells from.
DROP FUNCTION IF EXISTS fn_Sales_POSWH $$
CREATE FUNCTION fn_Sales_POSWH(p_POSID VARCHAR(50)) RETURNS INT READS SQL DATA
BEGIN
  RETURN (SELECT COALESCE(WHID, PK_POSID) FROM M_Pos WHERE CAST(PK_POSID AS CHAR) = TRIM(p_POSID));
END $$

-- ------------------------------------------------------------------------------------------- quotation
-- LoadQuotation: [0] points of sale Code/Name; [1] the empty line table (columns in the page's order).
-- SaveMaster / Update: the header (Update first deletes the old lines; the DAL then sends them all again).
-- Detail: one line. SearchQuotation: [0] header, [1] lines. GetReport: header and lines, one row per line.
DROP PROCEDURE IF EXISTS stp_SaleQuotation_CRUD $$
CREATE PROCEDURE stp_SaleQuotation_CRUD(
  IN p_QuotationID VARCHAR(50), IN p_QuotationDate VARCHAR(50), IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(50),
  IN p_FYear VARCHAR(10), IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE,
  IN p_Remarks VARCHAR(500), IN p_Status VARCHAR(20), IN p_AddDate VARCHAR(50), IN p_Customer VARCHAR(200),
  IN p_POSID VARCHAR(50), IN p_AddUser VARCHAR(50), IN p_Operation VARCHAR(30),
  IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(50), IN p_BatchNo VARCHAR(50), IN p_Qty VARCHAR(50),
  IN p_Model VARCHAR(100), IN p_Tax VARCHAR(50), IN p_Discount VARCHAR(50), IN p_Amount VARCHAR(50),
  IN p_DOCID VARCHAR(50))
BEGIN
  IF p_Operation = 'LoadQuotation' THEN
    SELECT CAST(PK_POSID AS CHAR) AS Code, POSName AS Name FROM M_Pos ORDER BY PK_POSID;
    SELECT CAST('' AS CHAR(20)) AS QuotationID, CAST('' AS CHAR(30)) AS ProductCode, CAST('' AS CHAR(150)) AS ProductName,
      CAST('' AS CHAR(40)) AS UnitPrice, CAST('' AS CHAR(40)) AS Qty, CAST('' AS CHAR(50)) AS BatchNo,
      CAST('' AS CHAR(100)) AS Brand, CAST('' AS CHAR(40)) AS Tax, CAST('' AS CHAR(40)) AS Discount,
      CAST('' AS CHAR(40)) AS Amount
    FROM DUAL WHERE 1 = 0;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_SaleQuotation (QuotationID, QuotationDate, RefNo, RefDate, FYear, Customer, POSID,
      TotalAmount, TotalDiscount, TotalTax, Status, Remarks, AddUser)
    VALUES (CAST(p_QuotationID AS SIGNED), fn_Date(p_QuotationDate, 0), p_RefNo,
      fn_Date(p_RefDate, 0), p_FYear, p_Customer, CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED),
      COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0), p_Status, p_Remarks, p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    DELETE FROM D_SaleQuotation WHERE QuotationID = CAST(p_QuotationID AS SIGNED);
    UPDATE M_SaleQuotation SET QuotationDate = fn_Date(p_QuotationDate, 0), RefNo = p_RefNo,
      RefDate = fn_Date(p_RefDate, 0), Customer = p_Customer, POSID = CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED),
      TotalAmount = COALESCE(p_TotalAmount, 0), TotalDiscount = COALESCE(p_TotalDiscount, 0), TotalTax = COALESCE(p_TotalTax, 0),
      Status = p_Status, Remarks = p_Remarks, ModifyUser = p_AddUser, ModifyDate = NOW()
    WHERE QuotationID = CAST(p_QuotationID AS SIGNED);
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_SaleQuotation (QuotationID, ProductCode, BatchNo, Model, UnitPrice, Qty, Tax, Discount, Amount, POSID, QuotationDate)
    VALUES (CAST(p_QuotationID AS SIGNED), p_ProductCode, COALESCE(p_BatchNo, ''), p_Model, fn_Num(p_UnitPrice),
      fn_Num(p_Qty), fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount),
      CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), fn_Date(p_QuotationDate, 0));
  ELSEIF p_Operation = 'SearchQuotation' THEN
    SELECT DATE_FORMAT(QuotationDate, '%d/%m/%Y') AS QuotationDate, RefNo, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate,
      Customer, Remarks, CAST(POSID AS CHAR) AS POSID, CAST(TotalTax AS DOUBLE) AS TotalTax,
      CAST(TotalDiscount AS DOUBLE) AS TotalDiscount, CAST(TotalAmount AS DOUBLE) AS TotalAmount
    FROM M_SaleQuotation WHERE CAST(QuotationID AS CHAR) = TRIM(p_QuotationID);
    SELECT CAST(d.QuotationID AS CHAR) AS QuotationID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS ProductName,
      fn_Sales_Text(d.UnitPrice) AS UnitPrice, fn_Sales_Text(d.Qty) AS Qty, d.BatchNo, d.Model AS Brand,
      fn_Sales_Text(d.Tax) AS Tax, fn_Sales_Text(d.Discount) AS Discount, fn_Sales_Text(d.Amount) AS Amount
    FROM D_SaleQuotation d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE CAST(d.QuotationID AS CHAR) = TRIM(p_QuotationID) ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.QuotationID, DATE_FORMAT(m.QuotationDate, '%d/%m/%Y') AS QuotationDate, m.RefNo,
      DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate, m.Customer, m.POSID, ps.POSName, m.Remarks,
      CAST(m.TotalTax AS DOUBLE) AS TotalTax, CAST(m.TotalDiscount AS DOUBLE) AS TotalDiscount,
      CAST(m.TotalAmount AS DOUBLE) AS TotalAmount, d.ProductCode, p.ProductName, d.BatchNo, d.Model AS Brand,
      CAST(d.UnitPrice AS DOUBLE) AS UnitPrice, CAST(d.Qty AS DOUBLE) AS Qty, CAST(d.Tax AS DOUBLE) AS Tax,
      CAST(d.Discount AS DOUBLE) AS Discount, CAST(d.Amount AS DOUBLE) AS Amount
    FROM M_SaleQuotation m
    LEFT JOIN D_SaleQuotation d ON d.QuotationID = m.QuotationID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Pos ps ON ps.PK_POSID = m.POSID
    WHERE CAST(m.QuotationID AS CHAR) = TRIM(p_DOCID) ORDER BY d.LineID;
  END IF;
END $$

-- The next reference number of a point of sale's quotations (read-only: the DAL runs it twice).
DROP PROCEDURE IF EXISTS stp_RefNo_MaxID_SaleQuotation $$
CREATE PROCEDURE stp_RefNo_MaxID_SaleQuotation(IN p_POSID VARCHAR(50))
BEGIN
  SELECT CONCAT('SQ-', TRIM(p_POSID), '-', COUNT(*) + 1) AS RefNo
  FROM M_SaleQuotation WHERE CAST(POSID AS CHAR) = TRIM(p_POSID);
END $$

-- --------------------------------------------------------------------------------------------- invoice
-- LoadInvoice: [0] points of sale Code/Name; [1] the empty line table.
-- SaveMaster: the header. Update: puts the old lines' stock back, deletes them, updates the header.
-- Detail: one line; takes its Qty out of the POS's warehouse stock. SearchInvoice: [0] header, [1] lines
-- (AvailableQty: the batch's balance now). GetReport: header and lines.
DROP PROCEDURE IF EXISTS stp_SaleInvoice_CRUD $$
CREATE PROCEDURE stp_SaleInvoice_CRUD(
  IN p_InvoiceID VARCHAR(50), IN p_InvoiceDate VARCHAR(50), IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(50),
  IN p_FYear VARCHAR(10), IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE,
  IN p_Remarks VARCHAR(500), IN p_Status VARCHAR(20), IN p_COAID VARCHAR(50), IN p_ModifyUser VARCHAR(50),
  IN p_AddDate VARCHAR(50), IN p_Customer VARCHAR(200), IN p_POSID VARCHAR(50), IN p_AddUser VARCHAR(50),
  IN p_Operation VARCHAR(30), IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(50), IN p_BatchNo VARCHAR(50),
  IN p_Qty VARCHAR(50), IN p_Model VARCHAR(100), IN p_Tax VARCHAR(50), IN p_Discount VARCHAR(50),
  IN p_Amount VARCHAR(50), IN p_DOCID VARCHAR(50))
BEGIN
  DECLARE v_WHID INT;
  IF p_Operation = 'LoadInvoice' THEN
    SELECT CAST(PK_POSID AS CHAR) AS Code, POSName AS Name FROM M_Pos ORDER BY PK_POSID;
    SELECT CAST('' AS CHAR(20)) AS InvoiceID, CAST('' AS CHAR(30)) AS ProductCode, CAST('' AS CHAR(150)) AS ProductName,
      CAST('' AS CHAR(50)) AS BatchNo, CAST('' AS CHAR(100)) AS Brand, CAST('' AS CHAR(40)) AS UnitPrice,
      CAST('' AS CHAR(40)) AS Qty, CAST('' AS CHAR(40)) AS AvailableQty, CAST('' AS CHAR(40)) AS Tax,
      CAST('' AS CHAR(40)) AS Discount, CAST('' AS CHAR(40)) AS Amount
    FROM DUAL WHERE 1 = 0;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_SaleInvoice (InvoiceID, InvoiceDate, RefNo, RefDate, FYear, Customer, POSID, COAID,
      TotalAmount, TotalDiscount, TotalTax, Status, Remarks, AddUser)
    VALUES (CAST(p_InvoiceID AS SIGNED), fn_Date(p_InvoiceDate, 1), p_RefNo,
      fn_Date(p_RefDate, 1), p_FYear, p_Customer, CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), p_COAID,
      COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0), p_Status, p_Remarks, p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
      SELECT ProductCode, BatchNo, WHID, SUM(Qty) FROM D_SaleInvoice
      WHERE InvoiceID = CAST(p_InvoiceID AS SIGNED) AND WHID IS NOT NULL GROUP BY ProductCode, BatchNo, WHID
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
    DELETE FROM D_SaleInvoice WHERE InvoiceID = CAST(p_InvoiceID AS SIGNED);
    UPDATE M_SaleInvoice SET InvoiceDate = fn_Date(p_InvoiceDate, 1), RefNo = p_RefNo,
      RefDate = fn_Date(p_RefDate, 1), Customer = p_Customer, POSID = CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED),
      COAID = p_COAID, TotalAmount = COALESCE(p_TotalAmount, 0), TotalDiscount = COALESCE(p_TotalDiscount, 0),
      TotalTax = COALESCE(p_TotalTax, 0), Status = p_Status, Remarks = p_Remarks,
      ModifyUser = COALESCE(p_ModifyUser, p_AddUser), ModifyDate = NOW()
    WHERE InvoiceID = CAST(p_InvoiceID AS SIGNED);
  ELSEIF p_Operation = 'Detail' THEN
    SET v_WHID = fn_Sales_POSWH(p_POSID);
    INSERT INTO D_SaleInvoice (InvoiceID, ProductCode, BatchNo, Model, UnitPrice, Qty, Tax, Discount, Amount, POSID, WHID, COAID)
    VALUES (CAST(p_InvoiceID AS SIGNED), p_ProductCode, COALESCE(p_BatchNo, ''), p_Model, fn_Num(p_UnitPrice),
      fn_Num(p_Qty), fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount),
      CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), v_WHID, p_COAID);
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_ProductCode, COALESCE(p_BatchNo, ''), v_WHID, -fn_Num(p_Qty))
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'SearchInvoice' THEN
    SELECT DATE_FORMAT(InvoiceDate, '%d/%m/%Y') AS InvoiceDate, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate, RefNo,
      Remarks, CAST(POSID AS CHAR) AS POSID, Customer, CAST(TotalTax AS DOUBLE) AS TotalTax,
      CAST(TotalDiscount AS DOUBLE) AS TotalDiscount, CAST(TotalAmount AS DOUBLE) AS TotalAmount, COAID
    FROM M_SaleInvoice WHERE CAST(InvoiceID AS CHAR) = TRIM(p_InvoiceID);
    SELECT CAST(d.InvoiceID AS CHAR) AS InvoiceID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS ProductName,
      d.BatchNo, d.Model AS Brand, fn_Sales_Text(d.UnitPrice) AS UnitPrice, fn_Sales_Text(d.Qty) AS Qty,
      CAST(COALESCE(b.BalanceQty, 0) AS CHAR) AS AvailableQty, fn_Sales_Text(d.Tax) AS Tax,
      fn_Sales_Text(d.Discount) AS Discount, fn_Sales_Text(d.Amount) AS Amount
    FROM D_SaleInvoice d
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_ProductBalance b ON b.ProductID = d.ProductCode AND b.BatchNo = d.BatchNo AND b.WHID = d.WHID
    WHERE CAST(d.InvoiceID AS CHAR) = TRIM(p_InvoiceID) ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.InvoiceID, DATE_FORMAT(m.InvoiceDate, '%d/%m/%Y') AS InvoiceDate, m.RefNo,
      DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate, m.Customer, m.POSID, ps.POSName, m.COAID, c.COAName, m.Remarks,
      CAST(m.TotalTax AS DOUBLE) AS TotalTax, CAST(m.TotalDiscount AS DOUBLE) AS TotalDiscount,
      CAST(m.TotalAmount AS DOUBLE) AS TotalAmount, d.ProductCode, p.ProductName, d.BatchNo, d.Model AS Brand,
      CAST(d.UnitPrice AS DOUBLE) AS UnitPrice, CAST(d.Qty AS DOUBLE) AS Qty, CAST(d.Tax AS DOUBLE) AS Tax,
      CAST(d.Discount AS DOUBLE) AS Discount, CAST(d.Amount AS DOUBLE) AS Amount
    FROM M_SaleInvoice m
    LEFT JOIN D_SaleInvoice d ON d.InvoiceID = m.InvoiceID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Pos ps ON ps.PK_POSID = m.POSID
    LEFT JOIN M_COA c ON c.PK_COAID = m.COAID
    WHERE CAST(m.InvoiceID AS CHAR) = TRIM(p_DOCID) ORDER BY d.LineID;
  END IF;
END $$

DROP PROCEDURE IF EXISTS stp_RefNo_MaxID_SaleInvoice $$
CREATE PROCEDURE stp_RefNo_MaxID_SaleInvoice(IN p_POSID VARCHAR(50))
BEGIN
  SELECT CONCAT('SI-', TRIM(p_POSID), '-', COUNT(*) + 1) AS RefNo
  FROM M_SaleInvoice WHERE CAST(POSID AS CHAR) = TRIM(p_POSID);
END $$

-- Stock of a product (and batch, when one is given) at the point of sale's warehouse; never NULL.
-- UnitPrice and Model are not part of a balance.
DROP PROCEDURE IF EXISTS stp_ProductBalance $$
CREATE PROCEDURE stp_ProductBalance(IN p_ProductID VARCHAR(30), IN p_BatchNo VARCHAR(50), IN p_UnitPrice VARCHAR(50),
  IN p_POSID VARCHAR(50), IN p_Model VARCHAR(100))
BEGIN
  SELECT COALESCE(SUM(BalanceQty), 0) AS BalanceQty FROM M_ProductBalance
  WHERE ProductID = p_ProductID AND WHID = fn_Sales_POSWH(p_POSID)
    AND (COALESCE(p_BatchNo, '') = '' OR BatchNo = p_BatchNo);
END $$

-- The invoice footer's product (DalCommon.LoadProductsWithBatchNoCombo; only SalesInvoice calls it): [0] its code,
-- sale price, tax % and discount (the product master has no sale discount: 0); [1] its batches in stock at the
-- point of sale's warehouse (Code/Name = the batch number).
DROP PROCEDURE IF EXISTS stp_LoadProductsWithBatchNoCombo $$
CREATE PROCEDURE stp_LoadProductsWithBatchNoCombo(IN p_ProductID VARCHAR(30), IN p_POSID VARCHAR(50))
BEGIN
  SELECT PK_ProductID AS Code, UnitPrice, TaxPer AS Tax, CAST(0 AS DOUBLE) AS Discount
  FROM M_Products WHERE PK_ProductID = p_ProductID;
  SELECT BatchNo AS Code, BatchNo AS Name FROM M_ProductBalance
  WHERE ProductID = p_ProductID AND WHID = fn_Sales_POSWH(p_POSID) AND BalanceQty > 0
  ORDER BY BatchNo;
END $$

-- A batch's quantity at the point of sale's warehouse (DalCommon.LaodAvailableBalance; read-only, run twice).
DROP PROCEDURE IF EXISTS stp_ERP_AvailableQTY $$
CREATE PROCEDURE stp_ERP_AvailableQTY(IN p_BatchNo VARCHAR(50), IN p_ProductID VARCHAR(30), IN p_POSID VARCHAR(50))
BEGIN
  SELECT COALESCE(SUM(BalanceQty), 0) AS AvailableQty FROM M_ProductBalance
  WHERE ProductID = p_ProductID AND BatchNo = COALESCE(p_BatchNo, '') AND WHID = fn_Sales_POSWH(p_POSID);
END $$

-- ----------------------------------------------------------------------------------- delivery challan
-- LoadDeliveryChallan: [0] points of sale Code/Name; [1] the empty line table; [2] customers (Name).
-- SaveMaster / Update: the header (the DAL then deletes the lines itself and sends them again). Detail: one
-- line (@SaveType tells which save it belongs to; no stock moves). SearchDeliveryChallan: [0] header, [1] lines.
DROP PROCEDURE IF EXISTS stp_DeliveryChallan_CRUD $$
CREATE PROCEDURE stp_DeliveryChallan_CRUD(
  IN p_DeliveryID VARCHAR(50), IN p_DeliveryDate DATETIME, IN p_Customer VARCHAR(200), IN p_POSID VARCHAR(50),
  IN p_RefNo VARCHAR(50), IN p_RefDate DATETIME, IN p_Remarks VARCHAR(500), IN p_TotalAmount DOUBLE,
  IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE, IN p_Status VARCHAR(20), IN p_AddUser VARCHAR(50),
  IN p_AddDate VARCHAR(50), IN p_ModifyUser VARCHAR(50), IN p_Operation VARCHAR(30),
  IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(50), IN p_Qty VARCHAR(50), IN p_Model VARCHAR(100),
  IN p_Tax VARCHAR(50), IN p_Discount VARCHAR(50), IN p_Amount VARCHAR(50), IN p_SaveType VARCHAR(30),
  IN p_DOCID VARCHAR(50))
BEGIN
  IF p_Operation = 'LoadDeliveryChallan' THEN
    SELECT CAST(PK_POSID AS CHAR) AS Code, POSName AS Name FROM M_Pos ORDER BY PK_POSID;
    SELECT CAST('' AS CHAR(20)) AS DeliveryID, CAST('' AS CHAR(30)) AS ProductCode, CAST('' AS CHAR(150)) AS ProductName,
      CAST('' AS CHAR(50)) AS BatchNo, CAST('' AS CHAR(100)) AS Brand, CAST('' AS CHAR(40)) AS UnitPrice,
      CAST('' AS CHAR(40)) AS Qty, CAST('' AS CHAR(40)) AS Tax, CAST('' AS CHAR(40)) AS Discount,
      CAST('' AS CHAR(40)) AS Amount
    FROM DUAL WHERE 1 = 0;
    SELECT Name FROM (
      SELECT TRIM(Customer) AS Name FROM M_SaleQuotation
      UNION SELECT TRIM(Customer) FROM M_SaleInvoice
      UNION SELECT TRIM(Customer) FROM M_DeliveryChallan) c
    WHERE Name IS NOT NULL AND Name <> '' ORDER BY Name;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_DeliveryChallan (DeliveryID, DeliveryDate, Customer, POSID, RefNo, RefDate, Remarks,
      TotalAmount, TotalDiscount, TotalTax, Status, AddUser)
    VALUES (CAST(p_DeliveryID AS SIGNED), p_DeliveryDate, p_Customer, CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), p_RefNo,
      p_RefDate, p_Remarks, COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0),
      p_Status, p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_DeliveryChallan SET DeliveryDate = p_DeliveryDate, Customer = p_Customer,
      POSID = CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), RefNo = p_RefNo, RefDate = p_RefDate, Remarks = p_Remarks,
      TotalAmount = COALESCE(p_TotalAmount, 0), TotalDiscount = COALESCE(p_TotalDiscount, 0),
      TotalTax = COALESCE(p_TotalTax, 0), Status = p_Status, ModifyUser = COALESCE(p_ModifyUser, p_AddUser),
      ModifyDate = NOW()
    WHERE DeliveryID = CAST(p_DeliveryID AS SIGNED);
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_DeliveryChallan (DeliveryID, ProductCode, Model, UnitPrice, Qty, Tax, Discount, Amount)
    VALUES (CAST(p_DeliveryID AS SIGNED), p_ProductCode, p_Model, fn_Num(p_UnitPrice), fn_Num(p_Qty),
      fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount));
  ELSEIF p_Operation = 'SearchDeliveryChallan' THEN
    SELECT DATE_FORMAT(DeliveryDate, '%d/%m/%Y') AS DeliveryDate, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate, Remarks,
      RefNo, Customer, CAST(TotalTax AS DOUBLE) AS TotalTax, CAST(TotalDiscount AS DOUBLE) AS TotalDiscount,
      CAST(TotalAmount AS DOUBLE) AS TotalAmount, CAST(POSID AS CHAR) AS POSID
    FROM M_DeliveryChallan WHERE CAST(DeliveryID AS CHAR) = TRIM(p_DeliveryID);
    SELECT CAST(d.DeliveryID AS CHAR) AS DeliveryID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS ProductName,
      CAST('' AS CHAR(50)) AS BatchNo, d.Model AS Brand, fn_Sales_Text(d.UnitPrice) AS UnitPrice, fn_Sales_Text(d.Qty) AS Qty,
      fn_Sales_Text(d.Tax) AS Tax, fn_Sales_Text(d.Discount) AS Discount, fn_Sales_Text(d.Amount) AS Amount
    FROM D_DeliveryChallan d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE CAST(d.DeliveryID AS CHAR) = TRIM(p_DeliveryID) ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.DeliveryID, DATE_FORMAT(m.DeliveryDate, '%d/%m/%Y') AS DeliveryDate, m.RefNo,
      DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate, m.Customer, m.POSID, ps.POSName, m.Remarks,
      CAST(m.TotalTax AS DOUBLE) AS TotalTax, CAST(m.TotalDiscount AS DOUBLE) AS TotalDiscount,
      CAST(m.TotalAmount AS DOUBLE) AS TotalAmount, d.ProductCode, p.ProductName, d.Model AS Brand,
      CAST(d.UnitPrice AS DOUBLE) AS UnitPrice, CAST(d.Qty AS DOUBLE) AS Qty, CAST(d.Tax AS DOUBLE) AS Tax,
      CAST(d.Discount AS DOUBLE) AS Discount, CAST(d.Amount AS DOUBLE) AS Amount
    FROM M_DeliveryChallan m
    LEFT JOIN D_DeliveryChallan d ON d.DeliveryID = m.DeliveryID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Pos ps ON ps.PK_POSID = m.POSID
    WHERE CAST(m.DeliveryID AS CHAR) = TRIM(p_DOCID) ORDER BY d.LineID;
  END IF;
END $$

DROP PROCEDURE IF EXISTS stp_RefNo_MaxID_DeliveryChallan $$
CREATE PROCEDURE stp_RefNo_MaxID_DeliveryChallan(IN p_POSID VARCHAR(50))
BEGIN
  SELECT CONCAT('DC-', TRIM(p_POSID), '-', COUNT(*) + 1) AS RefNo
  FROM M_DeliveryChallan WHERE CAST(POSID AS CHAR) = TRIM(p_POSID);
END $$

-- ---------------------------------------------------------------------------------------- sales return
-- LoadSaleReturn: the empty line table. LoadInvoiceID: the point of sale's invoice numbers (ID); on a new
-- return (@FormMOde 'Add') only those with something left to return. LoadSaleInvoice (@InvoiceID = the
-- sale invoice): its lines with the quantities left to return (each line less what the invoice's returns gave back of its product and batch, taken
-- from its lines in order), as return lines (ReturnID = the invoice).
-- SaveMaster: the header (RefNo = the invoice). Detail: one line; puts its Qty back into the POS's
-- warehouse stock. SearchSaleReturn (@InvoiceID = the return): [0] header, [1] lines. GetReport.
DROP PROCEDURE IF EXISTS stp_SaleReturn_CRUD $$
CREATE PROCEDURE stp_SaleReturn_CRUD(
  IN p_InvoiceID VARCHAR(50), IN p_InvoiceDate VARCHAR(50), IN p_Status VARCHAR(20), IN p_COAID VARCHAR(50),
  IN p_POSID VARCHAR(50), IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(50), IN p_Remarks VARCHAR(500),
  IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE, IN p_ModifyUser VARCHAR(50),
  IN p_ModifyDate VARCHAR(50), IN p_FYear VARCHAR(10), IN p_AddUser VARCHAR(50), IN p_Operation VARCHAR(30),
  IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(50), IN p_Qty VARCHAR(50), IN p_Model VARCHAR(100),
  IN p_Tax VARCHAR(50), IN p_Discount VARCHAR(50), IN p_Amount VARCHAR(50), IN p_BatchNo VARCHAR(50),
  IN p_FormMode VARCHAR(20), IN p_DOCID VARCHAR(50))
BEGIN
  DECLARE v_WHID INT;
  IF p_Operation = 'LoadSaleReturn' THEN
    SELECT CAST('' AS CHAR(20)) AS ReturnID, CAST('' AS CHAR(30)) AS ProductCode, CAST('' AS CHAR(150)) AS ProductName,
      CAST('' AS CHAR(50)) AS BatchNo, CAST('' AS CHAR(100)) AS Brand, CAST('' AS CHAR(40)) AS UnitPrice,
      CAST('' AS CHAR(40)) AS Qty, CAST('' AS CHAR(40)) AS Tax, CAST('' AS CHAR(40)) AS Discount,
      CAST('' AS CHAR(40)) AS Amount
    FROM DUAL WHERE 1 = 0;
  ELSEIF p_Operation = 'LoadInvoiceID' THEN
    SELECT CAST(m.InvoiceID AS CHAR) AS ID FROM M_SaleInvoice m
    WHERE CAST(m.POSID AS CHAR) = TRIM(p_POSID)
      AND (COALESCE(p_FormMode, '') <> 'Add'
        OR (SELECT COALESCE(SUM(d.Qty), 0) FROM D_SaleInvoice d WHERE d.InvoiceID = m.InvoiceID)
         > (SELECT COALESCE(SUM(r.Qty), 0) FROM D_SaleReturn r JOIN M_SaleReturn h ON h.InvoiceID = r.InvoiceID
            WHERE h.RefNo = CAST(m.InvoiceID AS CHAR)))
    ORDER BY m.InvoiceID;
  ELSEIF p_Operation = 'LoadSaleInvoice' THEN
    SELECT ReturnID, ProductCode, ProductName, BatchNo, Brand, fn_Sales_Text(UnitPrice) AS UnitPrice,
      fn_Sales_Text(LeftQty) AS Qty, fn_Sales_Text(Tax) AS Tax,
      fn_Sales_Text(CASE WHEN Qty = 0 THEN 0 ELSE Discount * LeftQty / Qty END) AS Discount,
      fn_Sales_Text(UnitPrice * LeftQty) AS Amount
    FROM (
      SELECT CAST(d.InvoiceID AS CHAR) AS ReturnID, d.LineID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS ProductName,
        d.BatchNo, d.Model AS Brand, d.UnitPrice, d.Qty, d.Tax, d.Discount,
        d.Qty - LEAST(d.Qty, GREATEST(0, COALESCE(r.Returned, 0)
          - (SUM(d.Qty) OVER (PARTITION BY d.ProductCode, d.BatchNo ORDER BY d.LineID) - d.Qty))) AS LeftQty
      FROM D_SaleInvoice d
      LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
      LEFT JOIN (SELECT r.ProductCode, r.BatchNo, SUM(r.Qty) AS Returned
                 FROM D_SaleReturn r JOIN M_SaleReturn h ON h.InvoiceID = r.InvoiceID
                 WHERE h.RefNo = TRIM(p_InvoiceID) GROUP BY r.ProductCode, r.BatchNo) r
        ON r.ProductCode = d.ProductCode AND r.BatchNo = d.BatchNo
      WHERE CAST(d.InvoiceID AS CHAR) = TRIM(p_InvoiceID)) l
    WHERE LeftQty > 0 ORDER BY LineID;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_SaleReturn (InvoiceID, InvoiceDate, RefNo, RefDate, POSID, COAID, TotalAmount, TotalDiscount,
      TotalTax, Status, Remarks, FYear, AddUser)
    VALUES (CAST(p_InvoiceID AS SIGNED), fn_Date(p_InvoiceDate, 0), TRIM(p_RefNo),
      fn_Date(p_RefDate, 0), CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), p_COAID,
      COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0), p_Status, p_Remarks,
      p_FYear, p_AddUser);
  ELSEIF p_Operation = 'Detail' THEN
    SET v_WHID = fn_Sales_POSWH(p_POSID);
    INSERT INTO D_SaleReturn (InvoiceID, ProductCode, BatchNo, Model, UnitPrice, Qty, Tax, Discount, Amount, POSID, WHID, COAID)
    VALUES (CAST(p_InvoiceID AS SIGNED), p_ProductCode, COALESCE(p_BatchNo, ''), p_Model, fn_Num(p_UnitPrice),
      fn_Num(p_Qty), fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount),
      CAST(NULLIF(TRIM(p_POSID), '') AS SIGNED), v_WHID, p_COAID);
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_ProductCode, COALESCE(p_BatchNo, ''), v_WHID, fn_Num(p_Qty))
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'SearchSaleReturn' THEN
    SELECT DATE_FORMAT(InvoiceDate, '%d/%m/%Y') AS InvoiceDate, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate, Remarks,
      CAST(POSID AS CHAR) AS POSID, COAID, CAST(TotalTax AS DOUBLE) AS TotalTax,
      CAST(TotalDiscount AS DOUBLE) AS TotalDiscount, CAST(TotalAmount AS DOUBLE) AS TotalAmount, RefNo
    FROM M_SaleReturn WHERE CAST(InvoiceID AS CHAR) = TRIM(p_InvoiceID);
    SELECT CAST(d.InvoiceID AS CHAR) AS ReturnID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS ProductName,
      d.BatchNo, d.Model AS Brand, fn_Sales_Text(d.UnitPrice) AS UnitPrice, fn_Sales_Text(d.Qty) AS Qty,
      fn_Sales_Text(d.Tax) AS Tax, fn_Sales_Text(d.Discount) AS Discount, fn_Sales_Text(d.Amount) AS Amount
    FROM D_SaleReturn d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE CAST(d.InvoiceID AS CHAR) = TRIM(p_InvoiceID) ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.InvoiceID AS ReturnID, DATE_FORMAT(m.InvoiceDate, '%d/%m/%Y') AS ReturnDate, m.RefNo AS InvoiceNo,
      DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS InvoiceDate, m.POSID, ps.POSName, m.COAID, c.COAName, m.Remarks,
      CAST(m.TotalTax AS DOUBLE) AS TotalTax, CAST(m.TotalDiscount AS DOUBLE) AS TotalDiscount,
      CAST(m.TotalAmount AS DOUBLE) AS TotalAmount, d.ProductCode, p.ProductName, d.BatchNo, d.Model AS Brand,
      CAST(d.UnitPrice AS DOUBLE) AS UnitPrice, CAST(d.Qty AS DOUBLE) AS Qty, CAST(d.Tax AS DOUBLE) AS Tax,
      CAST(d.Discount AS DOUBLE) AS Discount, CAST(d.Amount AS DOUBLE) AS Amount
    FROM M_SaleReturn m
    LEFT JOIN D_SaleReturn d ON d.InvoiceID = m.InvoiceID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Pos ps ON ps.PK_POSID = m.POSID
    LEFT JOIN M_COA c ON c.PK_COAID = m.COAID
    WHERE CAST(m.InvoiceID AS CHAR) = TRIM(p_DOCID) ORDER BY d.LineID;
  END IF;
END $$

DELIMITER ;
