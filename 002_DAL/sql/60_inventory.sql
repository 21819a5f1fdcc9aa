-- Inventory: external transfers (ExternalTransfer page, dalTransferExternal) and internal transfers
-- (dalTransferInternal). Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.
-- Stock lives in M_ProductBalance(ProductID = product code, BatchNo, WHID, BalanceQty) (20_definitions.sql).

-- External transfer header: goods leave the source warehouse SWHID; the GRN of type Inventory
-- (POID = TransferID) receives them at each line's destination WHID.
CREATE TABLE IF NOT EXISTS M_TransferExternal (
  TransferID INT NOT NULL PRIMARY KEY,
  TransferDate DATETIME NULL,
  SupplierID VARCHAR(20) NULL,
  SWHID INT NULL,
  RefNo VARCHAR(50) NULL,
  Status VARCHAR(20) NULL,
  Remarks VARCHAR(500) NULL,
  TotalQty DECIMAL(18,4) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- External transfer lines; Model holds the brand (the page's Brand column), WHID the destination.
CREATE TABLE IF NOT EXISTS D_TransferExternal (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TransferID INT NOT NULL,
  ProductID VARCHAR(50) NOT NULL,
  UnitPrice DECIMAL(18,4) NULL,
  BalanceQty DECIMAL(18,4) NULL,
  Model VARCHAR(100) NULL,
  BatchNo VARCHAR(50) NULL,
  TransferQty DECIMAL(18,4) NOT NULL DEFAULT 0,
  WHID INT NULL,
  KEY IX_D_TransferExternal_TransferID (TransferID)
);

-- Internal transfer header (sent as @InvoiceID / @InvoiceDate by dalTransferInternal).
CREATE TABLE IF NOT EXISTS M_TransferInternal (
  TransferID INT NOT NULL PRIMARY KEY,
  TransferDate DATETIME NULL,
  RefNo VARCHAR(50) NULL,
  RefDate DATETIME NULL,
  SupplierID VARCHAR(20) NULL,
  Remarks VARCHAR(500) NULL,
  Status VARCHAR(20) NULL,
  TotalQty DECIMAL(18,4) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyUser VARCHAR(50) NULL,
  ModifyDate DATETIME NULL
);

-- Internal transfer lines. The DAL sends no batch: the quantity is taken from the source warehouse's
-- batches in BatchNo order, one stored line per batch drawn on (BatchNo records which).
CREATE TABLE IF NOT EXISTS D_TransferInternal (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TransferID INT NOT NULL,
  ProductID VARCHAR(50) NOT NULL,
  UnitPrice DECIMAL(18,4) NULL,
  BalanceQty DECIMAL(18,4) NULL,
  Model VARCHAR(100) NULL,
  BatchNo VARCHAR(50) NULL,
  TransferQty DECIMAL(18,4) NOT NULL DEFAULT 0,
  WHIDFrom INT NULL,
  WHIDTo INT NULL,
  KEY IX_D_TransferInternal_TransferID (TransferID)
);

DELIMITER $$

-- Adds p_Qty (negative: takes away) to the balance of a product code, batch and warehouse.
DROP PROCEDURE IF EXISTS inv_AddStock $$
CREATE PROCEDURE inv_AddStock(IN p_ProductID VARCHAR(30), IN p_BatchNo VARCHAR(50), IN p_WHID INT, IN p_Qty DECIMAL(18,4))
BEGIN
  INSERT INTO M_ProductBalance (ProductID, BatchNo, WHID, BalanceQty)
  VALUES (p_ProductID, COALESCE(p_BatchNo, ''), p_WHID, p_Qty)
  ON DUPLICATE KEY UPDATE BalanceQty = BalanceQty + VALUES(BalanceQty);
END $$

-- External transfer (ExternalTransfer page). LoadTransfer: unused table, source warehouses, empty line
-- template. LoadWH: destination warehouses. SearchTransfer: header, lines (the grid's 9 columns, as text).
-- SaveMaster/Update: header (Update refuses a transfer that a GRN has received, else first puts the old lines'
-- quantities back at the old source and deletes them); Detail: one line, its quantity taken out of the source warehouse @SWHID.
-- GetReport: the IET print, one row per line.
DROP PROCEDURE IF EXISTS stp_TransferExternal_CRUD $$
CREATE PROCEDURE stp_TransferExternal_CRUD(
  IN p_Operation VARCHAR(30), IN p_TransferID VARCHAR(50), IN p_TransferDate VARCHAR(50),
  IN p_SupplierID VARCHAR(20), IN p_SWHID VARCHAR(50), IN p_RefNo VARCHAR(50), IN p_Status VARCHAR(20),
  IN p_Remarks VARCHAR(500), IN p_TotalQty DOUBLE, IN p_AddUser VARCHAR(50), IN p_ProductID VARCHAR(50),
  IN p_UnitPrice VARCHAR(50), IN p_BalanceQty VARCHAR(50), IN p_Model VARCHAR(100), IN p_BatchNo VARCHAR(50),
  IN p_TransferQty VARCHAR(50), IN p_WHID VARCHAR(50), IN p_DOCID VARCHAR(50))
BEGIN
  IF p_Operation = 'LoadTransfer' THEN
    SELECT COALESCE(MAX(TransferID), 0) + 1 AS TransferID FROM M_TransferExternal;
    SELECT WHName AS Name, PK_WHID AS ID FROM M_WareHouse ORDER BY WHName;
    SELECT CAST(NULL AS CHAR) AS TransferID, CAST(NULL AS CHAR) AS ProductID, CAST(NULL AS CHAR) AS ProductName,
      CAST(NULL AS CHAR) AS Brand, CAST(NULL AS CHAR) AS UnitPrice, CAST(NULL AS CHAR) AS BatchNo,
      CAST(NULL AS CHAR) AS BalanceQty, CAST(NULL AS CHAR) AS TransferQty, CAST(NULL AS CHAR) AS WHID
    FROM DUAL WHERE 1 = 0;
  ELSEIF p_Operation = 'LoadWH' THEN
    SELECT WHName AS Name, PK_WHID AS ID FROM M_WareHouse ORDER BY WHName;
  ELSEIF p_Operation = 'SearchTransfer' THEN
    SELECT DATE_FORMAT(TransferDate, '%d/%m/%Y') AS TransferDate, RefNo, Remarks, CAST(SWHID AS CHAR) AS SWHID,
      fn_Text(TotalQty) AS TotalQty
    FROM M_TransferExternal WHERE CAST(TransferID AS CHAR) = TRIM(p_TransferID);
    SELECT CAST(d.TransferID AS CHAR) AS TransferID, d.ProductID, COALESCE(p.ProductName, '') AS ProductName,
      COALESCE(d.Model, '') AS Brand, fn_Text(d.UnitPrice) AS UnitPrice, d.BatchNo,
      fn_Text(d.BalanceQty) AS BalanceQty, fn_Text(d.TransferQty) AS TransferQty, CAST(d.WHID AS CHAR) AS WHID
    FROM D_TransferExternal d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductID
    WHERE CAST(d.TransferID AS CHAR) = TRIM(p_TransferID) ORDER BY d.LineID;
  ELSEIF p_Operation = 'SaveMaster' THEN
    INSERT INTO M_TransferExternal (TransferID, TransferDate, SupplierID, SWHID, RefNo, Status, Remarks, TotalQty, AddUser)
    VALUES (CAST(p_TransferID AS UNSIGNED), fn_Date(p_TransferDate, 1), p_SupplierID, CAST(NULLIF(p_SWHID, '') AS UNSIGNED),
      p_RefNo, p_Status, p_Remarks, p_TotalQty, p_AddUser);
  ELSEIF p_Operation = 'Update' THEN
    IF EXISTS (SELECT 1 FROM D_GoodsReceiptNote WHERE GRNType = 'Inventory' AND CAST(POID AS CHAR) = TRIM(p_TransferID)) THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'This transfer has been received and can not be updated';
    END IF;
    UPDATE M_ProductBalance b
    JOIN (SELECT d.ProductID, COALESCE(d.BatchNo, '') AS BatchNo, m.SWHID, SUM(d.TransferQty) AS Qty
          FROM D_TransferExternal d JOIN M_TransferExternal m ON m.TransferID = d.TransferID
          WHERE CAST(d.TransferID AS CHAR) = TRIM(p_TransferID)
          GROUP BY d.ProductID, COALESCE(d.BatchNo, ''), m.SWHID) o
      ON o.ProductID = b.ProductID AND o.BatchNo = b.BatchNo AND o.SWHID = b.WHID
    SET b.BalanceQty = b.BalanceQty + o.Qty;
    DELETE FROM D_TransferExternal WHERE CAST(TransferID AS CHAR) = TRIM(p_TransferID);
    UPDATE M_TransferExternal SET TransferDate = fn_Date(p_TransferDate, 1), SWHID = CAST(NULLIF(p_SWHID, '') AS UNSIGNED),
      RefNo = p_RefNo, Status = p_Status, Remarks = p_Remarks, TotalQty = p_TotalQty, ModifyUser = p_AddUser, ModifyDate = NOW(6)
    WHERE CAST(TransferID AS CHAR) = TRIM(p_TransferID);
  ELSEIF p_Operation = 'Detail' THEN
    INSERT INTO D_TransferExternal (TransferID, ProductID, UnitPrice, BalanceQty, Model, BatchNo, TransferQty, WHID)
    VALUES (CAST(p_TransferID AS UNSIGNED), p_ProductID, fn_Num(p_UnitPrice), fn_Num(p_BalanceQty), p_Model,
      COALESCE(p_BatchNo, ''), fn_Num(p_TransferQty), CAST(NULLIF(p_WHID, '') AS UNSIGNED));
    CALL inv_AddStock(p_ProductID, p_BatchNo, CAST(NULLIF(p_SWHID, '') AS UNSIGNED), -fn_Num(p_TransferQty));
  ELSEIF p_Operation = 'GetReport' THEN
    SELECT m.TransferID, DATE_FORMAT(m.TransferDate, '%d/%m/%Y') AS TransferDate, m.RefNo, m.Remarks, m.SWHID,
      sw.WHName AS SWHName, m.TotalQty, d.ProductID, p.ProductName, d.Model AS Brand, d.BatchNo, d.UnitPrice,
      d.BalanceQty, d.TransferQty, d.WHID, dw.WHName
    FROM M_TransferExternal m
    JOIN D_TransferExternal d ON d.TransferID = m.TransferID
    LEFT JOIN M_WareHouse sw ON sw.PK_WHID = m.SWHID
    LEFT JOIN M_WareHouse dw ON dw.PK_WHID = d.WHID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductID
    WHERE CAST(m.TransferID AS CHAR) = TRIM(p_DOCID) ORDER BY d.LineID;
  END IF;
END $$

-- The footer's product (code, unit price) when it has stock in the source warehouse, and its batches there.
DROP PROCEDURE IF EXISTS stp_LoadInventoryTransferProducts $$
CREATE PROCEDURE stp_LoadInventoryTransferProducts(IN p_ProductID VARCHAR(50), IN p_WHID VARCHAR(50))
BEGIN
  SELECT p.PK_ProductID AS Code, p.UnitPrice FROM M_Products p
  WHERE p.PK_ProductID = p_ProductID
    AND EXISTS (SELECT 1 FROM M_ProductBalance b WHERE b.ProductID = p.PK_ProductID
                AND CAST(b.WHID AS CHAR) = TRIM(p_WHID) AND b.BalanceQty > 0);
  SELECT BatchNo FROM M_ProductBalance
  WHERE ProductID = p_ProductID AND CAST(WHID AS CHAR) = TRIM(p_WHID) AND BalanceQty > 0 ORDER BY BatchNo;
END $$

-- Next reference number of a source warehouse's transfers: IET-<WHID>-<n>. Reads only.
DROP PROCEDURE IF EXISTS stp_RefNo_MaxID_InventoryTransfer $$
CREATE PROCEDURE stp_RefNo_MaxID_InventoryTransfer(IN p_WHID VARCHAR(50))
BEGIN
  SELECT CONCAT('IET-', TRIM(p_WHID), '-', LPAD(COUNT(*) + 1, 4, '0')) AS RefNo
  FROM M_TransferExternal WHERE CAST(SWHID AS CHAR) = TRIM(p_WHID);
END $$

-- Internal transfer (bllTransferInternal; no page). LoadTransfer: empty line template. SaveMaster: the header
-- (sent as @InvoiceID/@InvoiceDate); saving an existing transfer again first undoes its old lines' movement
-- (the DAL then deletes those lines). Detail: moves @TransferQty from @WHIDFrom to @WHIDTo, drawing on the
-- source's batches in BatchNo order (one stored line per batch). SearchTransfer: header, lines.
DROP PROCEDURE IF EXISTS stp_TransferInternal_CRUD $$
CREATE PROCEDURE stp_TransferInternal_CRUD(
  IN p_Operation VARCHAR(30), IN p_InvoiceID VARCHAR(50), IN p_InvoiceDate VARCHAR(50), IN p_RefNo VARCHAR(50),
  IN p_RefDate VARCHAR(50), IN p_SupplierID VARCHAR(20), IN p_Remarks VARCHAR(500), IN p_Status VARCHAR(20),
  IN p_ModifyDate VARCHAR(50), IN p_ModifyUser VARCHAR(50), IN p_AddDate VARCHAR(50), IN p_TotalQty DOUBLE,
  IN p_AddUser VARCHAR(50), IN p_TransferID VARCHAR(50), IN p_ProductID VARCHAR(50), IN p_UnitPrice VARCHAR(50),
  IN p_BalanceQty VARCHAR(50), IN p_Model VARCHAR(100), IN p_TransferQty VARCHAR(50), IN p_WHIDFrom VARCHAR(50),
  IN p_WHIDTo VARCHAR(50))
BEGIN
  DECLARE v_Left DECIMAL(18,4);
  DECLARE v_Take DECIMAL(18,4);
  DECLARE v_Bal DECIMAL(18,4);
  DECLARE v_Batch VARCHAR(50);
  DECLARE v_Last VARCHAR(50) DEFAULT '';
  DECLARE v_From INT;
  DECLARE v_To INT;
  DECLARE v_None INT DEFAULT 0;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_None = 1;

  IF p_Operation = 'LoadTransfer' THEN
    SELECT CAST(NULL AS CHAR) AS TransferID, CAST(NULL AS CHAR) AS ProductID, CAST(NULL AS CHAR) AS ProductName,
      CAST(NULL AS CHAR) AS Model, CAST(NULL AS CHAR) AS UnitPrice, CAST(NULL AS CHAR) AS BalanceQty,
      CAST(NULL AS CHAR) AS TransferQty, CAST(NULL AS CHAR) AS WHIDFrom, CAST(NULL AS CHAR) AS WHIDTo
    FROM DUAL WHERE 1 = 0;
  ELSEIF p_Operation = 'SaveMaster' THEN
    UPDATE M_ProductBalance b
    JOIN (SELECT ProductID, COALESCE(BatchNo, '') AS BatchNo, WHIDFrom, SUM(TransferQty) AS Qty FROM D_TransferInternal
          WHERE CAST(TransferID AS CHAR) = TRIM(p_InvoiceID) GROUP BY ProductID, COALESCE(BatchNo, ''), WHIDFrom) o
      ON o.ProductID = b.ProductID AND o.BatchNo = b.BatchNo AND o.WHIDFrom = b.WHID
    SET b.BalanceQty = b.BalanceQty + o.Qty;
    UPDATE M_ProductBalance b
    JOIN (SELECT ProductID, COALESCE(BatchNo, '') AS BatchNo, WHIDTo, SUM(TransferQty) AS Qty FROM D_TransferInternal
          WHERE CAST(TransferID AS CHAR) = TRIM(p_InvoiceID) GROUP BY ProductID, COALESCE(BatchNo, ''), WHIDTo) o
      ON o.ProductID = b.ProductID AND o.BatchNo = b.BatchNo AND o.WHIDTo = b.WHID
    SET b.BalanceQty = b.BalanceQty - o.Qty;
    INSERT INTO M_TransferInternal (TransferID, TransferDate, RefNo, RefDate, SupplierID, Remarks, Status, TotalQty, AddUser)
    VALUES (CAST(p_InvoiceID AS UNSIGNED), fn_Date(p_InvoiceDate, 1), p_RefNo, fn_Date(p_RefDate, 1), p_SupplierID,
      p_Remarks, p_Status, p_TotalQty, p_AddUser)
    ON DUPLICATE KEY UPDATE TransferDate = VALUES(TransferDate), RefNo = VALUES(RefNo), RefDate = VALUES(RefDate),
      SupplierID = VALUES(SupplierID), Remarks = VALUES(Remarks), Status = VALUES(Status), TotalQty = VALUES(TotalQty),
      ModifyUser = VALUES(AddUser), ModifyDate = NOW(6);
  ELSEIF p_Operation = 'Detail' THEN
    SET v_Left = fn_Num(p_TransferQty);
    SET v_From = CAST(NULLIF(TRIM(p_WHIDFrom), '') AS UNSIGNED);
    SET v_To = CAST(NULLIF(TRIM(p_WHIDTo), '') AS UNSIGNED);
    WHILE v_Left > 0 DO
      SET v_None = 0;
      SELECT BatchNo, BalanceQty INTO v_Batch, v_Bal FROM M_ProductBalance
      WHERE ProductID = p_ProductID AND WHID = v_From AND BalanceQty > 0 ORDER BY BatchNo LIMIT 1;
      IF v_None = 1 THEN
        SET v_Batch = v_Last;
        SET v_Take = v_Left;
      ELSE
        SET v_Take = LEAST(v_Left, v_Bal);
      END IF;
      CALL inv_AddStock(p_ProductID, v_Batch, v_From, -v_Take);
      CALL inv_AddStock(p_ProductID, v_Batch, v_To, v_Take);
      INSERT INTO D_TransferInternal (TransferID, ProductID, UnitPrice, BalanceQty, Model, BatchNo, TransferQty, WHIDFrom, WHIDTo)
      VALUES (CAST(p_TransferID AS UNSIGNED), p_ProductID, fn_Num(p_UnitPrice), fn_Num(p_BalanceQty), p_Model, v_Batch,
        v_Take, v_From, v_To);
      SET v_Last = v_Batch;
      SET v_Left = v_Left - v_Take;
    END WHILE;
  ELSEIF p_Operation = 'SearchTransfer' THEN
    SELECT TransferID, DATE_FORMAT(TransferDate, '%d/%m/%Y') AS TransferDate, RefNo, DATE_FORMAT(RefDate, '%d/%m/%Y') AS RefDate,
      SupplierID, Remarks, Status, TotalQty
    FROM M_TransferInternal WHERE CAST(TransferID AS CHAR) = TRIM(p_TransferID);
    SELECT CAST(d.TransferID AS CHAR) AS TransferID, d.ProductID, COALESCE(p.ProductName, '') AS ProductName, d.Model,
      fn_Text(d.UnitPrice) AS UnitPrice, fn_Text(d.BalanceQty) AS BalanceQty, d.BatchNo, fn_Text(d.TransferQty) AS TransferQty,
      CAST(d.WHIDFrom AS CHAR) AS WHIDFrom, CAST(d.WHIDTo AS CHAR) AS WHIDTo
    FROM D_TransferInternal d LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductID
    WHERE CAST(d.TransferID AS CHAR) = TRIM(p_TransferID) ORDER BY d.LineID;
  END IF;
END $$

DELIMITER ;
