-- Purchase: requests, orders, goods receipt notes (GRN) and purchase returns, with the look-ups
-- stp_GRNType and stp_ReturnType. Stock: a GRN adds to M_ProductBalance (20_definitions.sql), a
-- return takes away; an Update first reverses and deletes the document's old lines, then the
-- DAL's Detail calls apply the new ones (ARCHITECTURE.md, Stock).
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, functions and procedures dropped and created again.
-- Values arrive as the pages send them: numbers and IDs mostly as text, dates as text (dd/MM/yyyy as
-- typed, MM/dd/yyyy after Common.ToMDY) or as a DATETIME; the fn_Pur* functions read them.

CREATE TABLE IF NOT EXISTS M_purchaseRequest (
  PRID INT NOT NULL PRIMARY KEY,
  PRDate DATETIME NULL,
  Status VARCHAR(20) NULL,
  SupplierID INT NULL,
  WarehouseID INT NULL,
  CountryID INT NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATETIME NULL,
  Remarks VARCHAR(500) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS D_PurchaseRequest (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PRID INT NOT NULL,
  ProductCode VARCHAR(30) NULL,
  ProductName VARCHAR(150) NULL,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  Qty DOUBLE NOT NULL DEFAULT 0,
  BatchNo VARCHAR(50) NULL,
  Brand VARCHAR(100) NULL,
  Tax DOUBLE NOT NULL DEFAULT 0,
  Discount DOUBLE NOT NULL DEFAULT 0,
  Amount DOUBLE NOT NULL DEFAULT 0,
  WarehouseID INT NULL,
  SupplierID INT NULL,
  PRDate DATETIME NULL,
  KEY IX_D_PurchaseRequest_PRID (PRID)
);

-- TotalAmount is the grand total the page shows (lines + tax - discount).
CREATE TABLE IF NOT EXISTS M_purchaseOrder (
  POID INT NOT NULL PRIMARY KEY,
  PODate DATETIME NULL,
  Status VARCHAR(20) NULL,
  SupplierID INT NULL,
  WarehouseID INT NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATETIME NULL,
  Remarks VARCHAR(500) NULL,
  TotalAmount DOUBLE NOT NULL DEFAULT 0,
  TotalDiscount DOUBLE NOT NULL DEFAULT 0,
  TotalTax DOUBLE NOT NULL DEFAULT 0,
  COAID VARCHAR(50) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Tax and Discount are percents of Amount (as the pages total them).
CREATE TABLE IF NOT EXISTS D_PurchaseOrder (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  POID INT NOT NULL,
  ProductCode VARCHAR(30) NULL,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  Qty DOUBLE NOT NULL DEFAULT 0,
  BatchNo VARCHAR(50) NULL,
  Brand VARCHAR(100) NULL,
  Tax DOUBLE NOT NULL DEFAULT 0,
  Discount DOUBLE NOT NULL DEFAULT 0,
  Amount DOUBLE NOT NULL DEFAULT 0,
  COAID VARCHAR(50) NULL,
  KEY IX_D_PurchaseOrder_POID (POID)
);

-- GRNType 'PO': POID is the purchase order received; 'Inventory': POID is the external transfer
-- (M_TransferExternal.TransferID) received.
CREATE TABLE IF NOT EXISTS M_GoodsReceiptNote (
  GRNID INT NOT NULL PRIMARY KEY,
  GRNType VARCHAR(20) NULL,
  POID INT NULL,
  BaseDocDate DATETIME NULL,
  GRNDate DATETIME NULL,
  Status VARCHAR(20) NULL,
  SupplierID INT NULL,
  WarehouseID INT NULL,
  POSID INT NULL,
  Remarks VARCHAR(500) NULL,
  TotalAmount DOUBLE NOT NULL DEFAULT 0,
  TotalDiscount DOUBLE NOT NULL DEFAULT 0,
  TotalTax DOUBLE NOT NULL DEFAULT 0,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Lines of type 'PO' carry Qty (received), Tax and Discount (percents of Amount), Amount and add Qty
-- at WarehouseID; lines of type 'Inventory' carry BalanceQty, TransferQty (received) and WHID (the
-- transfer line's destination) and add TransferQty at WHID (WarehouseID when WHID is empty).
CREATE TABLE IF NOT EXISTS D_GoodsReceiptNote (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  GRNID INT NOT NULL,
  GRNType VARCHAR(20) NULL,
  POID INT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  Qty DOUBLE NULL,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  Brand VARCHAR(100) NULL,
  Tax DOUBLE NULL,
  Discount DOUBLE NULL,
  Amount DOUBLE NULL,
  BalanceQty DOUBLE NULL,
  TransferQty DOUBLE NULL,
  WHID INT NULL,
  WarehouseID INT NULL,
  SupplierID INT NULL,
  GRNDate DATETIME NULL,
  KEY IX_D_GoodsReceiptNote_GRNID (GRNID),
  KEY IX_D_GoodsReceiptNote_POID (GRNType, POID)
);

-- RefNo holds the return type ('PO' or 'GRN'), POID the source document of that type.
CREATE TABLE IF NOT EXISTS M_PurchaseReturn (
  POReturnID INT NOT NULL PRIMARY KEY,
  POID INT NULL,
  PODate DATETIME NULL,
  POReturnDate DATETIME NULL,
  Status VARCHAR(20) NULL,
  SupplierID INT NULL,
  WarehouseID INT NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATETIME NULL,
  TotalAmount DOUBLE NOT NULL DEFAULT 0,
  TotalDiscount DOUBLE NOT NULL DEFAULT 0,
  TotalTax DOUBLE NOT NULL DEFAULT 0,
  Remarks VARCHAR(500) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Model is the product's brand (the DAL sends the line's Brand as @Model). Qty leaves WarehouseID.
CREATE TABLE IF NOT EXISTS D_PurchaseReturn (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  POReturnID INT NOT NULL,
  POID INT NULL,
  ProductCode VARCHAR(30) NOT NULL,
  UnitPrice DOUBLE NOT NULL DEFAULT 0,
  Qty DOUBLE NOT NULL DEFAULT 0,
  BatchNo VARCHAR(50) NOT NULL DEFAULT '',
  Model VARCHAR(100) NULL,
  Tax DOUBLE NOT NULL DEFAULT 0,
  Discount DOUBLE NOT NULL DEFAULT 0,
  Amount DOUBLE NOT NULL DEFAULT 0,
  WarehouseID INT NULL,
  SupplierID INT NULL,
  POReturnDate DATETIME NULL,
  KEY IX_D_PurchaseReturn_POReturnID (POReturnID)
);

DELIMITER $$

-- An ID sent as text: the integer, NULL when empty or not a whole number.
DROP FUNCTION IF EXISTS fn_PurInt $$
CREATE FUNCTION fn_PurInt(p VARCHAR(100)) RETURNS INT DETERMINISTIC
BEGIN
  DECLARE t VARCHAR(100) DEFAULT TRIM(COALESCE(p, ''));
  IF t REGEXP '^[0-9]{1,9}$' THEN
    RETURN CAST(t AS SIGNED);
  END IF;
  RETURN NULL;
END $$

-- Purchase request (dalPurchaseRequest). LoadPR: the empty line table (the BLL adds the placeholder
-- row). SaveMaster/Update: the header (Update deletes the lines first; the DAL's Detail calls put
-- them back). SearchPR: header, then lines in LoadPR's column order. GetReport: header joined
-- with its lines.
DROP PROCEDURE IF EXISTS stp_PurchaseRequest_CRUD $$
CREATE PROCEDURE stp_PurchaseRequest_CRUD(
  IN p_Operation VARCHAR(30), IN p_PRID VARCHAR(20), IN p_PRDate VARCHAR(60), IN p_Status VARCHAR(20),
  IN p_SupplierID VARCHAR(20), IN p_WarehouseID VARCHAR(20), IN p_CountryID VARCHAR(20),
  IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(60), IN p_Remarks VARCHAR(500), IN p_AddUser VARCHAR(50),
  IN p_ProductCode VARCHAR(30), IN p_ProductName VARCHAR(150), IN p_UnitPrice VARCHAR(40),
  IN p_Qty VARCHAR(40), IN p_BatchNo VARCHAR(50), IN p_Brand VARCHAR(100), IN p_Tax VARCHAR(40),
  IN p_Discount VARCHAR(40), IN p_Amount VARCHAR(40), IN p_DOCID VARCHAR(20))
BEGIN
  DECLARE v_ID INT DEFAULT fn_PurInt(COALESCE(p_PRID, p_DOCID));
  IF p_Operation = 'LoadPR' THEN
    SELECT CAST(PRID AS CHAR) AS PRID, ProductCode, ProductName AS Name, fn_Text(UnitPrice) AS UnitPrice,
           fn_Text(Qty) AS Qty, BatchNo, Brand, fn_Text(Tax) AS Tax, fn_Text(Discount) AS Discount,
           fn_Text(Amount) AS Amount
    FROM D_PurchaseRequest WHERE 1 = 0;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_purchaseRequest (PRID, PRDate, Status, SupplierID, WarehouseID, CountryID, RefNo, RefDate,
                                   Remarks, AddUser, AddDate)
    VALUES (v_ID, fn_Date(p_PRDate, 1), p_Status, fn_PurInt(p_SupplierID), fn_PurInt(p_WarehouseID),
            fn_PurInt(p_CountryID), p_RefNo, fn_Date(p_RefDate, 1), p_Remarks, p_AddUser, NOW());
  ELSEIF p_Operation = 'Update' THEN
    DELETE FROM D_PurchaseRequest WHERE PRID = v_ID;
    UPDATE M_purchaseRequest
    SET PRDate = fn_Date(p_PRDate, 1), Status = p_Status, SupplierID = fn_PurInt(p_SupplierID),
        WarehouseID = fn_PurInt(p_WarehouseID), CountryID = fn_PurInt(p_CountryID), RefNo = p_RefNo,
        RefDate = fn_Date(p_RefDate, 1), Remarks = p_Remarks, ModifyUser = p_AddUser, ModifyDate = NOW()
    WHERE PRID = v_ID;
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_PurchaseRequest (PRID, ProductCode, ProductName, UnitPrice, Qty, BatchNo, Brand, Tax, Discount,
                                   Amount, WarehouseID, SupplierID, PRDate)
    VALUES (v_ID, p_ProductCode, p_ProductName, fn_Num(p_UnitPrice), fn_Num(p_Qty), p_BatchNo, p_Brand,
            fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount), fn_PurInt(p_WarehouseID),
            fn_PurInt(p_SupplierID),
            COALESCE(fn_Date(p_PRDate, 1), (SELECT PRDate FROM M_purchaseRequest WHERE PRID = v_ID)));
  ELSEIF p_Operation = 'SearchPR' THEN
    SELECT DATE_FORMAT(m.PRDate, '%d/%m/%Y') AS PRDate, m.SupplierID, m.CountryID, m.RefNo,
           DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate, m.Remarks,
           (SELECT ROUND(COALESCE(SUM(d.Amount + d.Amount * d.Tax / 100 - d.Discount), 0), 4)
              FROM D_PurchaseRequest d WHERE d.PRID = m.PRID) AS `Grand Total`,
           m.WarehouseID
    FROM M_purchaseRequest m WHERE m.PRID = v_ID;
    SELECT CAST(PRID AS CHAR) AS PRID, ProductCode, ProductName AS Name, fn_Text(UnitPrice) AS UnitPrice,
           fn_Text(Qty) AS Qty, BatchNo, Brand, fn_Text(Tax) AS Tax, fn_Text(Discount) AS Discount,
           fn_Text(Amount) AS Amount
    FROM D_PurchaseRequest WHERE PRID = v_ID ORDER BY LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.PRID, DATE_FORMAT(m.PRDate, '%d/%m/%Y') AS PRDate, m.Status, m.SupplierID, s.SupplierName,
           m.WarehouseID, w.WHName, m.CountryID, m.RefNo, DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate,
           m.Remarks, m.AddUser, d.ProductCode, d.ProductName, d.Brand, d.BatchNo, d.UnitPrice, d.Qty, d.Tax,
           d.Discount, d.Amount
    FROM M_purchaseRequest m
    JOIN D_PurchaseRequest d ON d.PRID = m.PRID
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = m.WarehouseID
    WHERE m.PRID = fn_PurInt(p_DOCID)
    ORDER BY d.LineID;
  END IF;
END $$

-- Purchase order (dalPurchase). LoadPO: the empty line table (also the Purchase Return page's).
-- SaveMaster/Update: the header with its totals (Update deletes the lines first). SearchPO:
-- header, then lines in LoadPO's column order with the product's name. GetReport: header joined
-- with its lines.
DROP PROCEDURE IF EXISTS stp_PurchaseOrder_CRUD $$
CREATE PROCEDURE stp_PurchaseOrder_CRUD(
  IN p_Operation VARCHAR(30), IN p_POID VARCHAR(20), IN p_PODate VARCHAR(60), IN p_Status VARCHAR(20),
  IN p_SupplierID VARCHAR(20), IN p_WarehouseID VARCHAR(20), IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(60),
  IN p_Remarks VARCHAR(500), IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE,
  IN p_COAID VARCHAR(50), IN p_AddUser VARCHAR(50), IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(40),
  IN p_Qty VARCHAR(40), IN p_BatchNo VARCHAR(50), IN p_Brand VARCHAR(100), IN p_Tax VARCHAR(40),
  IN p_Discount VARCHAR(40), IN p_Amount VARCHAR(40), IN p_DOCID VARCHAR(20))
BEGIN
  DECLARE v_ID INT DEFAULT fn_PurInt(COALESCE(p_POID, p_DOCID));
  IF p_Operation = 'LoadPO' THEN
    SELECT CAST(POID AS CHAR) AS POID, ProductCode, ProductCode AS Name, fn_Text(UnitPrice) AS UnitPrice,
           fn_Text(Qty) AS Qty, BatchNo, Brand, fn_Text(Tax) AS Tax, fn_Text(Discount) AS Discount,
           fn_Text(Amount) AS Amount
    FROM D_PurchaseOrder WHERE 1 = 0;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_purchaseOrder (POID, PODate, Status, SupplierID, WarehouseID, RefNo, RefDate, Remarks,
                                 TotalAmount, TotalDiscount, TotalTax, COAID, AddUser, AddDate)
    VALUES (v_ID, fn_Date(p_PODate, 1), p_Status, fn_PurInt(p_SupplierID), fn_PurInt(p_WarehouseID), p_RefNo,
            fn_Date(p_RefDate, 0), p_Remarks, COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0),
            COALESCE(p_TotalTax, 0), NULLIF(p_COAID, ''), p_AddUser, NOW());
  ELSEIF p_Operation = 'Update' THEN
    DELETE FROM D_PurchaseOrder WHERE POID = v_ID;
    UPDATE M_purchaseOrder
    SET PODate = fn_Date(p_PODate, 1), Status = p_Status, SupplierID = fn_PurInt(p_SupplierID),
        WarehouseID = fn_PurInt(p_WarehouseID), RefNo = p_RefNo, RefDate = fn_Date(p_RefDate, 0),
        Remarks = p_Remarks, TotalAmount = COALESCE(p_TotalAmount, 0), TotalDiscount = COALESCE(p_TotalDiscount, 0),
        TotalTax = COALESCE(p_TotalTax, 0), COAID = NULLIF(p_COAID, ''), ModifyUser = p_AddUser, ModifyDate = NOW()
    WHERE POID = v_ID;
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_PurchaseOrder (POID, ProductCode, UnitPrice, Qty, BatchNo, Brand, Tax, Discount, Amount, COAID)
    VALUES (v_ID, p_ProductCode, fn_Num(p_UnitPrice), fn_Num(p_Qty), p_BatchNo, p_Brand, fn_Num(p_Tax),
            fn_Num(p_Discount), fn_Num(p_Amount), NULLIF(p_COAID, ''));
  ELSEIF p_Operation = 'SearchPO' THEN
    SELECT DATE_FORMAT(PODate, '%d/%m/%Y') AS PODate, SupplierID, RefNo, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate,
           Remarks, COAID, TotalTax, TotalAmount, TotalDiscount, WarehouseID
    FROM M_purchaseOrder WHERE POID = v_ID;
    SELECT CAST(d.POID AS CHAR) AS POID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS Name,
           fn_Text(d.UnitPrice) AS UnitPrice, fn_Text(d.Qty) AS Qty, d.BatchNo, d.Brand,
           fn_Text(d.Tax) AS Tax, fn_Text(d.Discount) AS Discount, fn_Text(d.Amount) AS Amount
    FROM D_PurchaseOrder d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE d.POID = v_ID ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.POID, DATE_FORMAT(m.PODate, '%d/%m/%Y') AS PODate, m.Status, m.SupplierID, s.SupplierName,
           m.WarehouseID, w.WHName, m.RefNo, DATE_FORMAT(m.RefDate, '%d/%m/%Y') AS RefDate, m.Remarks, m.COAID,
           c.COAName, m.TotalAmount, m.TotalDiscount, m.TotalTax, m.AddUser, d.ProductCode, p.ProductName,
           d.Brand, d.BatchNo, d.UnitPrice, d.Qty, d.Tax, d.Discount, d.Amount
    FROM M_purchaseOrder m
    JOIN D_PurchaseOrder d ON d.POID = m.POID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = m.WarehouseID
    LEFT JOIN M_COA c ON c.PK_COAID = m.COAID
    WHERE m.POID = fn_PurInt(p_DOCID)
    ORDER BY d.LineID;
  END IF;
END $$

-- The base documents a GRN can receive (BllCommon.BindGRNType): @Type 'PO' purchase orders,
-- 'Inventory' external transfers. In Add mode only those with quantity still to receive (ordered
-- or transferred less received, by product; transfers by product, batch and destination); in any
-- other mode all of them (a shown GRN's document stays in the list).
DROP PROCEDURE IF EXISTS stp_GRNType $$
CREATE PROCEDURE stp_GRNType(IN p_Type VARCHAR(20), IN p_FormMode VARCHAR(20))
BEGIN
  IF p_Type = 'PO' THEN
    SELECT m.POID AS ID,
           CONCAT('PO ', m.POID, ' - ', COALESCE(s.SupplierName, ''), ' - ', COALESCE(DATE_FORMAT(m.PODate, '%d/%m/%Y'), '')) AS Name
    FROM M_purchaseOrder m
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    WHERE COALESCE(p_FormMode, '') <> 'Add'
       OR m.POID IN (SELECT o.POID
                     FROM (SELECT POID, ProductCode, SUM(Qty) AS Q FROM D_PurchaseOrder GROUP BY POID, ProductCode) o
                     LEFT JOIN (SELECT POID, ProductCode, SUM(Qty) AS R FROM D_GoodsReceiptNote
                                WHERE GRNType = 'PO' GROUP BY POID, ProductCode) g
                       ON g.POID = o.POID AND g.ProductCode = o.ProductCode
                     WHERE o.Q > COALESCE(g.R, 0))
    ORDER BY m.POID;
  ELSEIF p_Type = 'Inventory' THEN
    SELECT m.TransferID AS ID,
           CONCAT('Transfer ', m.TransferID, ' - ', COALESCE(w.WHName, ''), ' - ', COALESCE(DATE_FORMAT(m.TransferDate, '%d/%m/%Y'), '')) AS Name
    FROM M_TransferExternal m
    LEFT JOIN M_WareHouse w ON w.PK_WHID = m.SWHID
    WHERE COALESCE(p_FormMode, '') <> 'Add'
       OR m.TransferID IN (SELECT o.TransferID
                           FROM (SELECT TransferID, ProductID, COALESCE(BatchNo, '') AS BatchNo, WHID, SUM(TransferQty) AS Q
                                 FROM D_TransferExternal GROUP BY TransferID, ProductID, COALESCE(BatchNo, ''), WHID) o
                           LEFT JOIN (SELECT POID, ProductCode, BatchNo, WHID, SUM(TransferQty) AS R FROM D_GoodsReceiptNote
                                      WHERE GRNType = 'Inventory' GROUP BY POID, ProductCode, BatchNo, WHID) g
                             ON g.POID = o.TransferID AND g.ProductCode = o.ProductID AND g.BatchNo = o.BatchNo
                            AND g.WHID <=> o.WHID
                           WHERE o.Q > COALESCE(g.R, 0))
    ORDER BY m.TransferID;
  ELSE
    SELECT 0 AS ID, '' AS Name FROM DUAL WHERE 1 = 0;
  END IF;
END $$

-- Goods receipt note (dalGoodsReceiptNote; LoadPOS for DalCommon). LoadFromPO: the base document's
-- date and warehouse ID (as WHName), then the lines still to receive (Qty or TransferQty = what is
-- left), with the remaining document totals on every PO line. Save/Update: the header (Update
-- takes the old lines' quantities back out of stock and deletes them; an empty base document or
-- date keeps the stored one). Detail: one line, added to the stock. SearchGRN: header (Warehouse is
-- the warehouse ID), then the lines in the layout of the GRN's type.
DROP PROCEDURE IF EXISTS stp_GRN_CRUD $$
CREATE PROCEDURE stp_GRN_CRUD(
  IN p_Operation VARCHAR(30), IN p_GRNID VARCHAR(20), IN p_POID VARCHAR(20), IN p_GRNDate VARCHAR(60),
  IN p_Status VARCHAR(20), IN p_SupplierID VARCHAR(20), IN p_WarehouseID VARCHAR(20), IN p_POSID VARCHAR(20),
  IN p_Remarks VARCHAR(500), IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE, IN p_TotalTax DOUBLE,
  IN p_GRNType VARCHAR(20), IN p_AddUser VARCHAR(50), IN p_BaseDocDate VARCHAR(60),
  IN p_ProductCode VARCHAR(30), IN p_UnitPrice VARCHAR(40), IN p_Qty VARCHAR(40), IN p_BatchNo VARCHAR(50),
  IN p_Brand VARCHAR(100), IN p_Tax VARCHAR(40), IN p_Discount VARCHAR(40), IN p_Amount VARCHAR(40),
  IN p_BalanceQTY VARCHAR(40), IN p_TransferQTY VARCHAR(40), IN p_WHID VARCHAR(20), IN p_DOCID VARCHAR(20))
BEGIN
  DECLARE v_ID INT DEFAULT fn_PurInt(COALESCE(p_GRNID, p_DOCID));
  DECLARE v_Doc INT DEFAULT fn_PurInt(p_POID);
  DECLARE v_Type VARCHAR(20);
  IF p_Operation = 'LoadPOS' THEN
    SELECT PK_POSID AS ID, POSName AS Name FROM M_Pos ORDER BY PK_POSID;
  ELSEIF p_Operation = 'LoadFromPO' AND p_GRNType = 'Inventory' THEN
    SELECT DATE_FORMAT(m.TransferDate, '%d/%m/%Y') AS TransferDate,
           (SELECT MIN(d.WHID) FROM D_TransferExternal d WHERE d.TransferID = m.TransferID) AS WHName
    FROM M_TransferExternal m WHERE m.TransferID = v_Doc;
    SELECT CAST(x.TransferID AS CHAR) AS POID, x.ProductID AS ProductCode, COALESCE(p.ProductName, x.ProductID) AS Name,
           x.Model AS Brand, x.BatchNo, fn_Text(x.UnitPrice) AS UnitPrice, fn_Text(x.BalanceQty) AS BalanceQty,
           fn_Text(x.Pending) AS TransferQty, CAST(x.WHID AS CHAR) AS WHID
    FROM (SELECT y.*, y.Cum - GREATEST(y.Cum - y.TransferQty, LEAST(y.Cum, y.Rec)) AS Pending
          FROM (SELECT d.LineID, d.TransferID, d.ProductID, d.Model, COALESCE(d.BatchNo, '') AS BatchNo, d.UnitPrice,
                       d.BalanceQty, d.TransferQty, d.WHID,
                       SUM(d.TransferQty) OVER (PARTITION BY d.ProductID, COALESCE(d.BatchNo, ''), d.WHID ORDER BY d.LineID) AS Cum,
                       COALESCE((SELECT SUM(g.TransferQty) FROM D_GoodsReceiptNote g
                                 WHERE g.GRNType = 'Inventory' AND g.POID = d.TransferID AND g.ProductCode = d.ProductID
                                   AND g.BatchNo = COALESCE(d.BatchNo, '') AND g.WHID <=> d.WHID), 0) AS Rec
                FROM D_TransferExternal d WHERE d.TransferID = v_Doc) y) x
    LEFT JOIN M_Products p ON p.PK_ProductID = x.ProductID
    WHERE x.Pending > 0
    ORDER BY x.LineID;
  ELSEIF p_Operation = 'LoadFromPO' THEN
    SELECT DATE_FORMAT(PODate, '%d/%m/%Y') AS PODate, WarehouseID AS WHName FROM M_purchaseOrder WHERE POID = v_Doc;
    SELECT CAST(x.POID AS CHAR) AS POID, x.ProductCode, COALESCE(p.ProductName, x.ProductCode) AS Name, x.Brand,
           x.BatchNo, fn_Text(x.UnitPrice) AS UnitPrice, fn_Text(x.Pending) AS Qty, fn_Text(x.Tax) AS Tax,
           fn_Text(x.Discount) AS Discount, fn_Text(x.UnitPrice * x.Pending) AS Amount,
           fn_Text(SUM(x.UnitPrice * x.Pending * x.Tax / 100) OVER ()) AS TotalTax,
           fn_Text(SUM(x.UnitPrice * x.Pending * x.Discount / 100) OVER ()) AS TotalDiscount,
           fn_Text(SUM(x.UnitPrice * x.Pending * (1 + x.Tax / 100 - x.Discount / 100)) OVER ()) AS TotalAmount
    FROM (SELECT y.*, y.Cum - GREATEST(y.Cum - y.Qty, LEAST(y.Cum, y.Rec)) AS Pending
          FROM (SELECT d.LineID, d.POID, d.ProductCode, d.Brand, d.BatchNo, d.UnitPrice, d.Qty, d.Tax, d.Discount,
                       SUM(d.Qty) OVER (PARTITION BY d.ProductCode, COALESCE(d.BatchNo, '') ORDER BY d.LineID) AS Cum,
                       COALESCE((SELECT SUM(g.Qty) FROM D_GoodsReceiptNote g
                                 WHERE g.GRNType = 'PO' AND g.POID = d.POID AND g.ProductCode = d.ProductCode
                                   AND g.BatchNo = COALESCE(d.BatchNo, '')), 0) AS Rec
                FROM D_PurchaseOrder d WHERE d.POID = v_Doc) y) x
    LEFT JOIN M_Products p ON p.PK_ProductID = x.ProductCode
    WHERE x.Pending > 0
    ORDER BY x.LineID;
  ELSEIF p_Operation = 'Save' THEN
    INSERT INTO M_GoodsReceiptNote (GRNID, GRNType, POID, BaseDocDate, GRNDate, Status, SupplierID, WarehouseID, POSID,
                                    Remarks, TotalAmount, TotalDiscount, TotalTax, AddUser, AddDate)
    VALUES (v_ID, p_GRNType, v_Doc, fn_Date(p_BaseDocDate, 0), fn_Date(p_GRNDate, 0), p_Status,
            COALESCE(fn_PurInt(p_SupplierID),
                     IF(p_GRNType = 'PO', (SELECT SupplierID FROM M_purchaseOrder WHERE POID = v_Doc), NULL)),
            fn_PurInt(p_WarehouseID), fn_PurInt(p_POSID), p_Remarks, COALESCE(p_TotalAmount, 0),
            COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0), p_AddUser, NOW());
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_ProductBalance b
    JOIN (SELECT ProductCode, BatchNo, IF(GRNType = 'Inventory', COALESCE(WHID, WarehouseID), WarehouseID) AS WH,
                 SUM(IF(GRNType = 'Inventory', COALESCE(TransferQty, 0), COALESCE(Qty, 0))) AS Q
          FROM D_GoodsReceiptNote WHERE GRNID = v_ID
          GROUP BY ProductCode, BatchNo, IF(GRNType = 'Inventory', COALESCE(WHID, WarehouseID), WarehouseID)) o
      ON b.ProductID = o.ProductCode AND b.BatchNo = o.BatchNo AND b.WHID = o.WH
    SET b.BalanceQty = b.BalanceQty - o.Q;
    DELETE FROM D_GoodsReceiptNote WHERE GRNID = v_ID;
    UPDATE M_GoodsReceiptNote
    SET GRNType = COALESCE(NULLIF(p_GRNType, ''), GRNType), POID = COALESCE(v_Doc, POID),
        BaseDocDate = COALESCE(fn_Date(p_BaseDocDate, 0), BaseDocDate), GRNDate = fn_Date(p_GRNDate, 0),
        Status = p_Status, SupplierID = COALESCE(fn_PurInt(p_SupplierID), SupplierID),
        WarehouseID = fn_PurInt(p_WarehouseID), POSID = COALESCE(fn_PurInt(p_POSID), POSID), Remarks = p_Remarks,
        TotalAmount = COALESCE(p_TotalAmount, 0), TotalDiscount = COALESCE(p_TotalDiscount, 0),
        TotalTax = COALESCE(p_TotalTax, 0), ModifyUser = p_AddUser, ModifyDate = NOW()
    WHERE GRNID = v_ID;
  ELSEIF p_Operation = 'Detail' AND p_GRNType = 'Inventory' THEN
    INSERT INTO D_GoodsReceiptNote (GRNID, GRNType, POID, ProductCode, UnitPrice, BatchNo, Brand, BalanceQty,
                                    TransferQty, WHID, WarehouseID)
    VALUES (v_ID, p_GRNType, v_Doc, p_ProductCode, fn_Num(p_UnitPrice), COALESCE(p_BatchNo, ''), p_Brand,
            fn_Num(p_BalanceQTY), fn_Num(p_TransferQTY), fn_PurInt(p_WHID), fn_PurInt(p_WarehouseID));
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_ProductCode, COALESCE(p_BatchNo, ''), COALESCE(fn_PurInt(p_WHID), fn_PurInt(p_WarehouseID)),
            fn_Num(p_TransferQTY))
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_GoodsReceiptNote (GRNID, GRNType, POID, ProductCode, UnitPrice, Qty, BatchNo, Brand, Tax, Discount,
                                    Amount, WarehouseID, SupplierID, GRNDate)
    VALUES (v_ID, p_GRNType, v_Doc, p_ProductCode, fn_Num(p_UnitPrice), fn_Num(p_Qty), COALESCE(p_BatchNo, ''),
            p_Brand, fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount), fn_PurInt(p_WarehouseID),
            COALESCE(fn_PurInt(p_SupplierID), (SELECT SupplierID FROM M_purchaseOrder WHERE POID = v_Doc)),
            COALESCE(fn_Date(p_GRNDate, 0), (SELECT GRNDate FROM M_GoodsReceiptNote WHERE GRNID = v_ID)));
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_ProductCode, COALESCE(p_BatchNo, ''), fn_PurInt(p_WarehouseID), fn_Num(p_Qty))
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'SearchGRN' THEN
    SET v_Type = (SELECT GRNType FROM M_GoodsReceiptNote WHERE GRNID = v_ID);
    SELECT DATE_FORMAT(GRNDate, '%d/%m/%Y') AS GRNDate, WarehouseID AS Warehouse, Remarks, GRNType, TotalAmount,
           TotalTax, TotalDiscount, POID, DATE_FORMAT(BaseDocDate, '%d/%m/%Y') AS BaseDocDate
    FROM M_GoodsReceiptNote WHERE GRNID = v_ID;
    IF v_Type = 'Inventory' THEN
      SELECT CAST(d.POID AS CHAR) AS POID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS Name, d.Brand,
             d.BatchNo, fn_Text(d.UnitPrice) AS UnitPrice, fn_Text(d.BalanceQty) AS BalanceQty,
             fn_Text(d.TransferQty) AS TransferQty, CAST(d.WHID AS CHAR) AS WHID
      FROM D_GoodsReceiptNote d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
      WHERE d.GRNID = v_ID ORDER BY d.LineID;
    ELSE
      SELECT CAST(d.POID AS CHAR) AS POID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS Name, d.Brand,
             d.BatchNo, fn_Text(d.UnitPrice) AS UnitPrice, fn_Text(d.Qty) AS Qty, fn_Text(d.Tax) AS Tax,
             fn_Text(d.Discount) AS Discount, fn_Text(d.Amount) AS Amount
      FROM D_GoodsReceiptNote d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
      WHERE d.GRNID = v_ID ORDER BY d.LineID;
    END IF;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.GRNID, DATE_FORMAT(m.GRNDate, '%d/%m/%Y') AS GRNDate, m.GRNType, m.POID AS BaseDocID,
           DATE_FORMAT(m.BaseDocDate, '%d/%m/%Y') AS BaseDocDate, m.SupplierID, s.SupplierName, m.WarehouseID,
           w.WHName, m.Remarks, m.TotalAmount, m.TotalDiscount, m.TotalTax, m.AddUser, d.POID, d.ProductCode,
           p.ProductName, d.Brand, d.BatchNo, d.UnitPrice,
           IF(d.GRNType = 'Inventory', d.TransferQty, d.Qty) AS Qty, d.BalanceQty, d.TransferQty, d.WHID,
           d.Tax, d.Discount, d.Amount
    FROM M_GoodsReceiptNote m
    JOIN D_GoodsReceiptNote d ON d.GRNID = m.GRNID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = m.WarehouseID
    WHERE m.GRNID = fn_PurInt(p_DOCID)
    ORDER BY d.LineID;
  END IF;
END $$

-- The source documents a purchase return can take its lines from (BllCommon.BindReturnType):
-- @Type 'GRN' receipts of purchase orders, 'PO' purchase orders with goods received.
DROP PROCEDURE IF EXISTS stp_ReturnType $$
CREATE PROCEDURE stp_ReturnType(IN p_Type VARCHAR(20))
BEGIN
  IF p_Type = 'GRN' THEN
    SELECT GRNID AS ID, CONCAT('GRN ', GRNID, ' - PO ', COALESCE(POID, ''), ' - ', COALESCE(DATE_FORMAT(GRNDate, '%d/%m/%Y'), '')) AS Name
    FROM M_GoodsReceiptNote WHERE GRNType = 'PO' ORDER BY GRNID;
  ELSEIF p_Type = 'PO' THEN
    SELECT m.POID AS ID, CONCAT('PO ', m.POID, ' - ', COALESCE(s.SupplierName, ''), ' - ', COALESCE(DATE_FORMAT(m.PODate, '%d/%m/%Y'), '')) AS Name
    FROM M_purchaseOrder m LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    WHERE m.POID IN (SELECT POID FROM D_GoodsReceiptNote WHERE GRNType = 'PO')
    ORDER BY m.POID;
  ELSE
    SELECT 0 AS ID, '' AS Name FROM DUAL WHERE 1 = 0;
  END IF;
END $$

-- Purchase return (dalPurchaseReturn). LoadFromPO (@POID, @RefNo = return type): the lines that
-- can still be returned (received less returned from the same document; for an order also less what
-- was returned from its receipts), in LoadPO's column order.
-- Save/Update: the header (Update puts the old lines' quantities back into stock and deletes them);
-- no return date means today. Detail: one line, taken out of stock at @WarehouseID.
-- ShowData: header, then lines. GetReport: header joined with its lines.
DROP PROCEDURE IF EXISTS stp_POReturn_CRUD $$
CREATE PROCEDURE stp_POReturn_CRUD(
  IN p_Operation VARCHAR(30), IN p_POReturnID VARCHAR(20), IN p_POID VARCHAR(20), IN p_PODate VARCHAR(60),
  IN p_POReturnDate VARCHAR(60), IN p_Status VARCHAR(20), IN p_SupplierID VARCHAR(20), IN p_WarehouseID VARCHAR(20),
  IN p_RefNo VARCHAR(50), IN p_RefDate VARCHAR(60), IN p_TotalAmount DOUBLE, IN p_TotalDiscount DOUBLE,
  IN p_TotalTax DOUBLE, IN p_Remarks VARCHAR(500), IN p_AddUser VARCHAR(50), IN p_ProductCode VARCHAR(30),
  IN p_UnitPrice VARCHAR(40), IN p_Qty VARCHAR(40), IN p_BatchNo VARCHAR(50), IN p_Model VARCHAR(100),
  IN p_Tax VARCHAR(40), IN p_Discount VARCHAR(40), IN p_Amount VARCHAR(40), IN p_DOCID VARCHAR(20))
BEGIN
  DECLARE v_ID INT DEFAULT fn_PurInt(COALESCE(p_POReturnID, p_DOCID));
  DECLARE v_Doc INT DEFAULT fn_PurInt(p_POID);
  IF p_Operation = 'LoadFromPO' THEN
    SELECT CAST(x.Doc AS CHAR) AS POID, x.ProductCode, COALESCE(p.ProductName, x.ProductCode) AS Name,
           fn_Text(x.UnitPrice) AS UnitPrice, fn_Text(x.Qty - x.Returned) AS Qty, x.BatchNo, x.Brand,
           fn_Text(x.Tax) AS Tax, '0' AS Discount, fn_Text(x.UnitPrice * (x.Qty - x.Returned)) AS Amount
    FROM (SELECT v_Doc AS Doc, g.ProductCode, g.BatchNo, MAX(g.Brand) AS Brand, MAX(g.UnitPrice) AS UnitPrice,
                 MAX(COALESCE(g.Tax, 0)) AS Tax, SUM(g.Qty) AS Qty, MIN(g.LineID) AS LineID,
                 COALESCE((SELECT SUM(r.Qty) FROM D_PurchaseReturn r JOIN M_PurchaseReturn h ON h.POReturnID = r.POReturnID
                           WHERE r.ProductCode = g.ProductCode AND r.BatchNo = g.BatchNo
                             AND ((h.RefNo = p_RefNo AND r.POID = v_Doc)
                               OR (p_RefNo = 'PO' AND h.RefNo = 'GRN' AND r.POID IN
                                   (SELECT GRNID FROM M_GoodsReceiptNote WHERE GRNType = 'PO' AND POID = v_Doc)))), 0) AS Returned
          FROM D_GoodsReceiptNote g
          WHERE g.GRNType = 'PO' AND ((p_RefNo = 'GRN' AND g.GRNID = v_Doc) OR (p_RefNo = 'PO' AND g.POID = v_Doc))
          GROUP BY g.ProductCode, g.BatchNo) x
    LEFT JOIN M_Products p ON p.PK_ProductID = x.ProductCode
    WHERE x.Qty - x.Returned > 0
    ORDER BY x.LineID;
  ELSEIF p_Operation = 'Save' THEN
    INSERT INTO M_PurchaseReturn (POReturnID, POID, PODate, POReturnDate, Status, SupplierID, WarehouseID, RefNo,
                                  RefDate, TotalAmount, TotalDiscount, TotalTax, Remarks, AddUser, AddDate)
    VALUES (v_ID, v_Doc, fn_Date(p_PODate, 0), COALESCE(fn_Date(p_POReturnDate, 0), CURDATE()), p_Status,
            fn_PurInt(p_SupplierID), fn_PurInt(p_WarehouseID), p_RefNo, fn_Date(p_RefDate, 0),
            COALESCE(p_TotalAmount, 0), COALESCE(p_TotalDiscount, 0), COALESCE(p_TotalTax, 0), p_Remarks, p_AddUser, NOW());
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_ProductBalance b
    JOIN (SELECT ProductCode, BatchNo, WarehouseID, SUM(Qty) AS Q FROM D_PurchaseReturn WHERE POReturnID = v_ID
          GROUP BY ProductCode, BatchNo, WarehouseID) o
      ON b.ProductID = o.ProductCode AND b.BatchNo = o.BatchNo AND b.WHID = o.WarehouseID
    SET b.BalanceQty = b.BalanceQty + o.Q;
    DELETE FROM D_PurchaseReturn WHERE POReturnID = v_ID;
    UPDATE M_PurchaseReturn
    SET POID = v_Doc, PODate = fn_Date(p_PODate, 0),
        POReturnDate = COALESCE(fn_Date(p_POReturnDate, 0), POReturnDate), Status = p_Status,
        SupplierID = fn_PurInt(p_SupplierID), WarehouseID = fn_PurInt(p_WarehouseID), RefNo = p_RefNo,
        RefDate = fn_Date(p_RefDate, 0), TotalAmount = COALESCE(p_TotalAmount, 0),
        TotalDiscount = COALESCE(p_TotalDiscount, 0), TotalTax = COALESCE(p_TotalTax, 0), Remarks = p_Remarks,
        ModifyUser = p_AddUser, ModifyDate = NOW()
    WHERE POReturnID = v_ID;
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_PurchaseReturn (POReturnID, POID, ProductCode, UnitPrice, Qty, BatchNo, Model, Tax, Discount, Amount,
                                  WarehouseID, SupplierID, POReturnDate)
    VALUES (v_ID, v_Doc, p_ProductCode, fn_Num(p_UnitPrice), fn_Num(p_Qty), COALESCE(p_BatchNo, ''), p_Model,
            fn_Num(p_Tax), fn_Num(p_Discount), fn_Num(p_Amount), fn_PurInt(p_WarehouseID),
            fn_PurInt(p_SupplierID),
            COALESCE(fn_Date(p_POReturnDate, 0), (SELECT POReturnDate FROM M_PurchaseReturn WHERE POReturnID = v_ID)));
    INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
    VALUES (p_ProductCode, COALESCE(p_BatchNo, ''), fn_PurInt(p_WarehouseID), -fn_Num(p_Qty))
    ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
  ELSEIF p_Operation = 'ShowData' THEN
    SELECT POReturnID, POID, DATE_FORMAT(POReturnDate, '%d/%m/%Y') AS POReturnDate, SupplierID, WarehouseID, RefNo,
           Remarks, TotalAmount, TotalDiscount, TotalTax
    FROM M_PurchaseReturn WHERE POReturnID = v_ID;
    SELECT CAST(d.POID AS CHAR) AS POID, d.ProductCode, COALESCE(p.ProductName, d.ProductCode) AS Name,
           fn_Text(d.UnitPrice) AS UnitPrice, fn_Text(d.Qty) AS Qty, d.BatchNo, d.Model AS Brand,
           fn_Text(d.Tax) AS Tax, fn_Text(d.Discount) AS Discount, fn_Text(d.Amount) AS Amount
    FROM D_PurchaseReturn d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE d.POReturnID = v_ID ORDER BY d.LineID;
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.POReturnID, DATE_FORMAT(m.POReturnDate, '%d/%m/%Y') AS POReturnDate, m.RefNo AS ReturnType,
           m.POID AS SourceDocID, m.SupplierID, s.SupplierName, m.WarehouseID, w.WHName, m.Remarks, m.TotalAmount,
           m.TotalDiscount, m.TotalTax, m.AddUser, d.ProductCode, p.ProductName, d.Model AS Brand, d.BatchNo,
           d.UnitPrice, d.Qty, d.Tax, d.Discount, d.Amount
    FROM M_PurchaseReturn m
    JOIN D_PurchaseReturn d ON d.POReturnID = m.POReturnID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = m.SupplierID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = m.WarehouseID
    WHERE m.POReturnID = fn_PurInt(p_DOCID)
    ORDER BY d.LineID;
  END IF;
END $$

DELIMITER ;
