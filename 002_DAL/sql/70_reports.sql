-- Reports (Reports/* filter pages -> stp_ERP_Reports_*; the viewer binds each procedure's first result set).
-- Re-runnable: the view is replaced, procedures dropped and created again. Filters arrive as text; '' or NULL
-- means "no filter"; dates as the pages type them (dd/MM/yyyy, fn_Date in 00_core.sql).
-- Figures are computed from the stored documents, product openings, the chart of accounts' openings and
-- the journal vouchers.

-- Every stock movement, one row per document line (ARCHITECTURE.md, Stock): product opening rows (dated by the
-- product's creation, which an update of the product leaves alone),
-- GRN lines (type PO at the GRN's warehouse; type Inventory at the line's destination), external transfers
-- out of their source, internal transfers (out and in), purchase returns, sales invoices and sales returns.
CREATE OR REPLACE VIEW vw_StockMovement AS
  SELECT COALESCE(pr.AddDate, o.AddDate) AS TransDate, 'Opening' AS DocType, o.OpeningID AS DocID, o.WarehouseID AS WHID, o.ProductID,
    o.BatchNo, CAST(o.ProductBalance AS DECIMAL(18,4)) AS QtyIn, CAST(0 AS DECIMAL(18,4)) AS QtyOut
  FROM d_productopening o LEFT JOIN M_Products pr ON pr.PK_ProductID = o.ProductID
  UNION ALL
  SELECT m.GRNDate, IF(d.GRNType = 'Inventory', 'GRN Inventory', 'GRN'), d.GRNID,
    IF(d.GRNType = 'Inventory', COALESCE(d.WHID, d.WarehouseID), d.WarehouseID), d.ProductCode, d.BatchNo,
    CAST(IF(d.GRNType = 'Inventory', COALESCE(d.TransferQty, 0), COALESCE(d.Qty, 0)) AS DECIMAL(18,4)), 0
  FROM D_GoodsReceiptNote d JOIN M_GoodsReceiptNote m ON m.GRNID = d.GRNID
  UNION ALL
  SELECT m.TransferDate, 'Transfer Out', d.TransferID, m.SWHID, d.ProductID, d.BatchNo, 0, d.TransferQty
  FROM D_TransferExternal d JOIN M_TransferExternal m ON m.TransferID = d.TransferID
  UNION ALL
  SELECT m.TransferDate, 'Internal Out', d.TransferID, d.WHIDFrom, d.ProductID, d.BatchNo, 0, d.TransferQty
  FROM D_TransferInternal d JOIN M_TransferInternal m ON m.TransferID = d.TransferID
  UNION ALL
  SELECT m.TransferDate, 'Internal In', d.TransferID, d.WHIDTo, d.ProductID, d.BatchNo, d.TransferQty, 0
  FROM D_TransferInternal d JOIN M_TransferInternal m ON m.TransferID = d.TransferID
  UNION ALL
  SELECT COALESCE(d.POReturnDate, m.POReturnDate), 'Purchase Return', d.POReturnID, d.WarehouseID, d.ProductCode,
    d.BatchNo, 0, CAST(d.Qty AS DECIMAL(18,4))
  FROM D_PurchaseReturn d JOIN M_PurchaseReturn m ON m.POReturnID = d.POReturnID
  UNION ALL
  SELECT m.InvoiceDate, 'Sale', d.InvoiceID, d.WHID, d.ProductCode, d.BatchNo, 0, d.Qty
  FROM D_SaleInvoice d JOIN M_SaleInvoice m ON m.InvoiceID = d.InvoiceID
  UNION ALL
  SELECT m.InvoiceDate, 'Sale Return', d.InvoiceID, d.WHID, d.ProductCode, d.BatchNo, d.Qty, 0
  FROM D_SaleReturn d JOIN M_SaleReturn m ON m.InvoiceID = d.InvoiceID;

DELIMITER $$

-- '' / NULL filter, or the value equals it.
DROP FUNCTION IF EXISTS rpt_Match $$
CREATE FUNCTION rpt_Match(p_Filter VARCHAR(100), p_Value VARCHAR(100)) RETURNS TINYINT(1) DETERMINISTIC
BEGIN
  RETURN TRIM(COALESCE(p_Filter, '')) = '' OR TRIM(p_Filter) = COALESCE(p_Value, '');
END $$

-- A period label: Default the day (dd/MM/yyyy), Monthly yyyy-MM, Quarterly yyyy-Qn, Annually yyyy.
DROP FUNCTION IF EXISTS rpt_Period $$
CREATE FUNCTION rpt_Period(p_Date DATETIME, p_Type VARCHAR(30)) RETURNS VARCHAR(20) DETERMINISTIC
BEGIN
  RETURN CASE TRIM(COALESCE(p_Type, ''))
    WHEN 'Monthly' THEN DATE_FORMAT(p_Date, '%Y-%m')
    WHEN 'Quarterly' THEN CONCAT(YEAR(p_Date), '-Q', QUARTER(p_Date))
    WHEN 'Annually' THEN CAST(YEAR(p_Date) AS CHAR)
    ELSE DATE_FORMAT(p_Date, '%d/%m/%Y') END;
END $$

-- ------------------------------------------------------------------------------------------- accounts
-- Trial balance: per posting account, the opening (COA opening + vouchers before @FromDate), the period's
-- debits and credits and the closing, each on its debit or credit side. @COALevel 1-4 with @COACode keeps the
-- accounts under that level's row; no level with a code keeps that account. @Status 'NonZero' leaves out
-- accounts with nothing to show; @Operation 'Summary' gives one row per first level (category).
DROP PROCEDURE IF EXISTS stp_ERP_Reports_TrialBalance $$
CREATE PROCEDURE stp_ERP_Reports_TrialBalance(IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50),
  IN p_COALevel VARCHAR(30), IN p_COACode VARCHAR(50), IN p_Status VARCHAR(30), IN p_Operation VARCHAR(30))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);
  DECLARE v_Level VARCHAR(30) DEFAULT TRIM(COALESCE(p_COALevel, ''));
  DECLARE v_Code VARCHAR(50) DEFAULT TRIM(COALESCE(p_COACode, ''));

  DROP TEMPORARY TABLE IF EXISTS tmp_rpt_tb;
  CREATE TEMPORARY TABLE tmp_rpt_tb AS
  SELECT a.PK_COAID AS COACode, a.COAName, a.Category, COALESCE(c.CategoryName, '') AS CategoryName,
    CAST(IF(a.CreditDebit = 'Credit', -a.COAOpening, a.COAOpening)
      + COALESCE(SUM(IF(v_From IS NOT NULL AND m.VoucherDate < v_From, d.DebitAmount - d.CreditAmount, 0)), 0) AS DECIMAL(18,2)) AS Opening,
    CAST(COALESCE(SUM(IF((v_From IS NULL OR m.VoucherDate >= v_From) AND (v_To IS NULL OR m.VoucherDate <= v_To), d.DebitAmount, 0)), 0) AS DECIMAL(18,2)) AS PeriodDebit,
    CAST(COALESCE(SUM(IF((v_From IS NULL OR m.VoucherDate >= v_From) AND (v_To IS NULL OR m.VoucherDate <= v_To), d.CreditAmount, 0)), 0) AS DECIMAL(18,2)) AS PeriodCredit
  FROM M_COA a
  LEFT JOIN M_CoaCategory c ON c.CategoryID = a.Category
  LEFT JOIN D_JournalVoucher d ON d.COACode = a.PK_COAID
  LEFT JOIN M_JournalVoucher m ON m.VoucherID = d.VoucherID
  WHERE v_Code = ''
     OR (v_Level = '' AND a.PK_COAID = v_Code)
     OR (v_Level = '1' AND CAST(a.Category AS CHAR) = v_Code)
     OR (v_Level = '2' AND CAST(a.SubCategory AS CHAR) = v_Code)
     OR (v_Level = '3' AND CAST(a.ThirdLevelCOAID AS CHAR) = v_Code)
     OR (v_Level = '4' AND CAST(a.FourthLevelCOAID AS CHAR) = v_Code)
  GROUP BY a.PK_COAID, a.COAName, a.Category, c.CategoryName, a.CreditDebit, a.COAOpening;

  IF TRIM(COALESCE(p_Status, '')) = 'NonZero' THEN
    DELETE FROM tmp_rpt_tb WHERE Opening = 0 AND PeriodDebit = 0 AND PeriodCredit = 0;
  END IF;

  IF TRIM(COALESCE(p_Operation, '')) = 'Summary' THEN
    SELECT CAST(Category AS CHAR) AS COACode, CategoryName AS COAName,
      GREATEST(SUM(Opening), 0) AS OpeningDebit, GREATEST(-SUM(Opening), 0) AS OpeningCredit,
      SUM(PeriodDebit) AS PeriodDebit, SUM(PeriodCredit) AS PeriodCredit,
      GREATEST(SUM(Opening + PeriodDebit - PeriodCredit), 0) AS ClosingDebit,
      GREATEST(-SUM(Opening + PeriodDebit - PeriodCredit), 0) AS ClosingCredit
    FROM tmp_rpt_tb GROUP BY Category, CategoryName ORDER BY Category;
  ELSE
    SELECT COACode, COAName, CategoryName, GREATEST(Opening, 0) AS OpeningDebit, GREATEST(-Opening, 0) AS OpeningCredit,
      PeriodDebit, PeriodCredit, GREATEST(Opening + PeriodDebit - PeriodCredit, 0) AS ClosingDebit,
      GREATEST(-(Opening + PeriodDebit - PeriodCredit), 0) AS ClosingCredit
    FROM tmp_rpt_tb ORDER BY COACode;
  END IF;
  DROP TEMPORARY TABLE IF EXISTS tmp_rpt_tb;
END $$

-- General ledger: per account (@COACode, or every account; @SupplierID keeps the supplier's accounts), an
-- opening row (COA opening + vouchers before @FromDate), then each voucher line of the period, with the
-- running balance (debit positive).
DROP PROCEDURE IF EXISTS stp_ERP_Reports_GeneralLedger $$
CREATE PROCEDURE stp_ERP_Reports_GeneralLedger(IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50),
  IN p_SupplierID VARCHAR(50), IN p_COACode VARCHAR(50))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);

  SELECT DATE_FORMAT(l.VoucherDate, '%d/%m/%Y') AS VoucherDate, l.VoucherID, l.DocType, l.COACode, l.COAName,
    l.SupplierID, l.SupplierName, l.Narration, l.Debit, l.Credit,
    SUM(l.Debit - l.Credit) OVER (PARTITION BY l.COACode ORDER BY l.Seq, l.VoucherDate, l.VoucherID, l.LineID
      ROWS UNBOUNDED PRECEDING) AS Balance
  FROM (
    SELECT 0 AS Seq, v_From AS VoucherDate, NULL AS VoucherID, 0 AS LineID, 'Opening' AS DocType, a.PK_COAID AS COACode,
      a.COAName, a.SupplierID, s.SupplierName, 'Opening balance' AS Narration,
      CAST(GREATEST(x.Opening, 0) AS DECIMAL(18,2)) AS Debit, CAST(GREATEST(-x.Opening, 0) AS DECIMAL(18,2)) AS Credit
    FROM M_COA a
    JOIN (SELECT a2.PK_COAID, IF(a2.CreditDebit = 'Credit', -a2.COAOpening, a2.COAOpening)
            + COALESCE((SELECT SUM(d.DebitAmount - d.CreditAmount) FROM D_JournalVoucher d
                        JOIN M_JournalVoucher m ON m.VoucherID = d.VoucherID
                        WHERE d.COACode = a2.PK_COAID AND v_From IS NOT NULL AND m.VoucherDate < v_From), 0) AS Opening
          FROM M_COA a2) x ON x.PK_COAID = a.PK_COAID
    LEFT JOIN M_Suppliers s ON CAST(s.PkSupplierId AS CHAR) = a.SupplierID
    WHERE rpt_Match(p_COACode, a.PK_COAID) AND rpt_Match(p_SupplierID, a.SupplierID)
    UNION ALL
    SELECT 1, m.VoucherDate, m.VoucherID, d.LineID, COALESCE(t.Name, 'Journal Voucher'), a.PK_COAID, a.COAName, a.SupplierID,
      s.SupplierName, m.Narration, d.DebitAmount, d.CreditAmount
    FROM D_JournalVoucher d
    JOIN M_JournalVoucher m ON m.VoucherID = d.VoucherID
    JOIN M_COA a ON a.PK_COAID = d.COACode
    LEFT JOIN M_JVType t ON t.ID = m.VoucherType
    LEFT JOIN M_Suppliers s ON CAST(s.PkSupplierId AS CHAR) = a.SupplierID
    WHERE rpt_Match(p_COACode, a.PK_COAID) AND rpt_Match(p_SupplierID, a.SupplierID)
      AND (v_From IS NULL OR m.VoucherDate >= v_From) AND (v_To IS NULL OR m.VoucherDate <= v_To)
  ) l
  ORDER BY l.COACode, l.Seq, l.VoucherDate, l.VoucherID, l.LineID;
END $$

-- ------------------------------------------------------------------------------------------- inventory
-- Stock position per warehouse and product: the balance before @DateFrom, what came in and went out in the
-- period, and the balance at @DateTo.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_InventoryPosition $$
CREATE PROCEDURE stp_ERP_Reports_InventoryPosition(IN p_ProductID VARCHAR(50), IN p_DateFrom VARCHAR(50),
  IN p_DateTo VARCHAR(50), IN p_WHID VARCHAR(50))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_DateFrom, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_DateTo, 1);

  SELECT s.WHID, w.WHName, s.ProductID, p.ProductName, b.BrandName AS Brand,
    SUM(IF(v_From IS NOT NULL AND DATE(s.TransDate) < v_From, s.QtyIn - s.QtyOut, 0)) AS OpeningQty,
    SUM(IF(v_From IS NULL OR DATE(s.TransDate) >= v_From, s.QtyIn, 0)) AS InQty,
    SUM(IF(v_From IS NULL OR DATE(s.TransDate) >= v_From, s.QtyOut, 0)) AS OutQty,
    SUM(s.QtyIn - s.QtyOut) AS ClosingQty
  FROM vw_StockMovement s
  LEFT JOIN M_WareHouse w ON w.PK_WHID = s.WHID
  LEFT JOIN M_Products p ON p.PK_ProductID = s.ProductID
  LEFT JOIN M_Brands b ON b.BrandId = p.Brand
  WHERE rpt_Match(p_ProductID, s.ProductID) AND rpt_Match(p_WHID, CAST(s.WHID AS CHAR))
    AND (v_To IS NULL OR DATE(s.TransDate) <= v_To)
  GROUP BY s.WHID, w.WHName, s.ProductID, p.ProductName, b.BrandName
  ORDER BY w.WHName, s.ProductID;
END $$

-- Product stock ledger: every movement up to @TillDate with the running balance per product, batch and
-- warehouse, day by day (a day's product opening first). @SupplierID keeps the products of that supplier.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_ProductStockLedgerReport $$
CREATE PROCEDURE stp_ERP_Reports_ProductStockLedgerReport(IN p_ProductID VARCHAR(50), IN p_SupplierID VARCHAR(50),
  IN p_TillDate VARCHAR(50), IN p_BatchNo VARCHAR(50), IN p_WarehouseID VARCHAR(50))
BEGIN
  DECLARE v_Till DATE DEFAULT fn_Date(p_TillDate, 1);

  SELECT DATE_FORMAT(s.TransDate, '%d/%m/%Y') AS TransDate, s.DocType, s.DocID, s.WHID, w.WHName, s.ProductID,
    p.ProductName, s.BatchNo, p.FK_Supplier AS SupplierID, sp.SupplierName, s.QtyIn, s.QtyOut,
    SUM(s.QtyIn - s.QtyOut) OVER (PARTITION BY s.ProductID, s.BatchNo, s.WHID ORDER BY DATE(s.TransDate), s.DocType <> 'Opening', s.DocType, s.DocID
      ROWS UNBOUNDED PRECEDING) AS BalanceQty
  FROM vw_StockMovement s
  LEFT JOIN M_WareHouse w ON w.PK_WHID = s.WHID
  LEFT JOIN M_Products p ON p.PK_ProductID = s.ProductID
  LEFT JOIN M_Suppliers sp ON sp.PkSupplierId = p.FK_Supplier
  WHERE rpt_Match(p_ProductID, s.ProductID) AND rpt_Match(p_SupplierID, CAST(p.FK_Supplier AS CHAR))
    AND rpt_Match(p_BatchNo, s.BatchNo) AND rpt_Match(p_WarehouseID, CAST(s.WHID AS CHAR))
    AND (v_Till IS NULL OR DATE(s.TransDate) <= v_Till)
  ORDER BY s.ProductID, s.BatchNo, w.WHName, DATE(s.TransDate), s.DocType <> 'Opening', s.DocType, s.DocID;
END $$

-- Inventory movement per warehouse, product and batch over the period: opening, received (product opening
-- stock and GRNs of type PO), transferred in (GRN of type Inventory, internal in), transferred out (external
-- and internal), sold, returned by customers, returned to suppliers, closing.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_InventoryMovement $$
CREATE PROCEDURE stp_ERP_Reports_InventoryMovement(IN p_ProductID VARCHAR(50), IN p_SupplierID VARCHAR(50),
  IN p_DateFrom VARCHAR(50), IN p_DateTo VARCHAR(50), IN p_BatchNo VARCHAR(50), IN p_WHID VARCHAR(50))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_DateFrom, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_DateTo, 1);

  SELECT s.WHID, w.WHName, s.ProductID, p.ProductName, s.BatchNo, sp.SupplierName,
    SUM(IF(v_From IS NOT NULL AND DATE(s.TransDate) < v_From, s.QtyIn - s.QtyOut, 0)) AS OpeningQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType IN ('Opening', 'GRN'), s.QtyIn, 0)) AS ReceivedQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType IN ('GRN Inventory', 'Internal In'), s.QtyIn, 0)) AS TransferInQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType IN ('Transfer Out', 'Internal Out'), s.QtyOut, 0)) AS TransferOutQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType = 'Sale', s.QtyOut, 0)) AS SoldQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType = 'Sale Return', s.QtyIn, 0)) AS ReturnedQty,
    SUM(IF((v_From IS NULL OR DATE(s.TransDate) >= v_From) AND s.DocType = 'Purchase Return', s.QtyOut, 0)) AS PurchaseReturnQty,
    SUM(s.QtyIn - s.QtyOut) AS ClosingQty
  FROM vw_StockMovement s
  LEFT JOIN M_WareHouse w ON w.PK_WHID = s.WHID
  LEFT JOIN M_Products p ON p.PK_ProductID = s.ProductID
  LEFT JOIN M_Suppliers sp ON sp.PkSupplierId = p.FK_Supplier
  WHERE rpt_Match(p_ProductID, s.ProductID) AND rpt_Match(p_SupplierID, CAST(p.FK_Supplier AS CHAR))
    AND rpt_Match(p_BatchNo, s.BatchNo) AND rpt_Match(p_WHID, CAST(s.WHID AS CHAR))
    AND (v_To IS NULL OR DATE(s.TransDate) <= v_To)
  GROUP BY s.WHID, w.WHName, s.ProductID, p.ProductName, s.BatchNo, sp.SupplierName
  ORDER BY w.WHName, s.ProductID, s.BatchNo;
END $$

-- Stock aging (no page calls it): per product, batch and warehouse with stock at @TillDate, the date it
-- first came in and its age in days.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_StockAging $$
CREATE PROCEDURE stp_ERP_Reports_StockAging(IN p_SupplierID VARCHAR(50), IN p_ProductID VARCHAR(50),
  IN p_TillDate VARCHAR(50), IN p_BatchNo VARCHAR(50), IN p_WHID VARCHAR(50))
BEGIN
  DECLARE v_Till DATE DEFAULT COALESCE(fn_Date(p_TillDate, 1), CURDATE());

  SELECT s.WHID, w.WHName, s.ProductID, p.ProductName, s.BatchNo, sp.SupplierName,
    DATE_FORMAT(MIN(IF(s.QtyIn > 0, s.TransDate, NULL)), '%d/%m/%Y') AS FirstInDate,
    DATEDIFF(v_Till, MIN(IF(s.QtyIn > 0, s.TransDate, NULL))) AS AgeDays,
    SUM(s.QtyIn - s.QtyOut) AS BalanceQty
  FROM vw_StockMovement s
  LEFT JOIN M_WareHouse w ON w.PK_WHID = s.WHID
  LEFT JOIN M_Products p ON p.PK_ProductID = s.ProductID
  LEFT JOIN M_Suppliers sp ON sp.PkSupplierId = p.FK_Supplier
  WHERE rpt_Match(p_ProductID, s.ProductID) AND rpt_Match(p_SupplierID, CAST(p.FK_Supplier AS CHAR))
    AND rpt_Match(p_BatchNo, s.BatchNo) AND rpt_Match(p_WHID, CAST(s.WHID AS CHAR))
    AND DATE(s.TransDate) <= v_Till
  GROUP BY s.WHID, w.WHName, s.ProductID, p.ProductName, s.BatchNo, sp.SupplierName
  HAVING BalanceQty <> 0
  ORDER BY AgeDays DESC, s.ProductID;
END $$

-- ------------------------------------------------------------------------------------------- purchase
-- Pending GRN: purchase-order lines (@GRNType 'PO') and external-transfer lines (@GRNType 'Inventory') not yet
-- fully received by GRNs of that type; both when the type is blank. Dates filter the base document's date,
-- @WHID its receiving warehouse (the PO's, or the transfer line's destination).
DROP PROCEDURE IF EXISTS stp_ERP_Reports_PendingGRN $$
CREATE PROCEDURE stp_ERP_Reports_PendingGRN(IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50),
  IN p_WHID VARCHAR(50), IN p_GRNType VARCHAR(20))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);
  DECLARE v_Type VARCHAR(20) DEFAULT TRIM(COALESCE(p_GRNType, ''));

  SELECT * FROM (
    SELECT 'PO' AS GRNType, o.POID AS DocID, DATE_FORMAT(o.PODate, '%d/%m/%Y') AS DocDate, s.SupplierName AS FromName,
      o.WarehouseID AS WHID, w.WHName, d.ProductCode AS ProductID, p.ProductName, d.BatchNo,
      CAST(SUM(d.Qty) AS DECIMAL(18,4)) AS Qty,
      CAST(COALESCE((SELECT SUM(g.Qty) FROM D_GoodsReceiptNote g WHERE g.GRNType = 'PO' AND g.POID = o.POID
                     AND g.ProductCode = d.ProductCode AND g.BatchNo = COALESCE(d.BatchNo, '')), 0) AS DECIMAL(18,4)) AS ReceivedQty
    FROM M_purchaseOrder o
    JOIN D_PurchaseOrder d ON d.POID = o.POID
    LEFT JOIN M_Suppliers s ON s.PkSupplierId = o.SupplierID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = o.WarehouseID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
    WHERE v_Type IN ('', 'PO') AND rpt_Match(p_WHID, CAST(o.WarehouseID AS CHAR))
      AND (v_From IS NULL OR DATE(o.PODate) >= v_From) AND (v_To IS NULL OR DATE(o.PODate) <= v_To)
    GROUP BY o.POID, o.PODate, s.SupplierName, o.WarehouseID, w.WHName, d.ProductCode, p.ProductName, d.BatchNo
    UNION ALL
    SELECT 'Inventory', m.TransferID, DATE_FORMAT(m.TransferDate, '%d/%m/%Y'), sw.WHName, d.WHID, w.WHName,
      d.ProductID, p.ProductName, d.BatchNo, SUM(d.TransferQty),
      CAST(COALESCE((SELECT SUM(g.TransferQty) FROM D_GoodsReceiptNote g WHERE g.GRNType = 'Inventory'
                     AND g.POID = m.TransferID AND g.ProductCode = d.ProductID AND g.BatchNo = d.BatchNo), 0) AS DECIMAL(18,4))
    FROM M_TransferExternal m
    JOIN D_TransferExternal d ON d.TransferID = m.TransferID
    LEFT JOIN M_WareHouse sw ON sw.PK_WHID = m.SWHID
    LEFT JOIN M_WareHouse w ON w.PK_WHID = d.WHID
    LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductID
    WHERE v_Type IN ('', 'Inventory') AND rpt_Match(p_WHID, CAST(d.WHID AS CHAR))
      AND (v_From IS NULL OR DATE(m.TransferDate) >= v_From) AND (v_To IS NULL OR DATE(m.TransferDate) <= v_To)
    GROUP BY m.TransferID, m.TransferDate, sw.WHName, d.WHID, w.WHName, d.ProductID, p.ProductName, d.BatchNo
  ) x
  WHERE x.ReceivedQty < x.Qty
  ORDER BY x.GRNType, x.DocID, x.ProductID;
END $$

-- Purchase request analysis: the request lines with their country, warehouse and supplier.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_PurchaseRequest $$
CREATE PROCEDURE stp_ERP_Reports_PurchaseRequest(IN p_CountryID VARCHAR(50), IN p_WarehouseID VARCHAR(50),
  IN p_SupplierID VARCHAR(50), IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);

  SELECT r.PRID, DATE_FORMAT(r.PRDate, '%d/%m/%Y') AS PRDate, c.CountryName, w.WHName, s.SupplierName,
    d.ProductCode AS ProductID, COALESCE(p.ProductName, d.ProductName) AS ProductName, d.BatchNo, d.Qty, d.UnitPrice,
    d.Amount, r.Status
  FROM M_purchaseRequest r
  JOIN D_PurchaseRequest d ON d.PRID = r.PRID
  LEFT JOIN Country c ON c.CountryId = r.CountryID
  LEFT JOIN M_WareHouse w ON w.PK_WHID = r.WarehouseID
  LEFT JOIN M_Suppliers s ON s.PkSupplierId = r.SupplierID
  LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
  WHERE rpt_Match(p_CountryID, CAST(r.CountryID AS CHAR)) AND rpt_Match(p_WarehouseID, CAST(r.WarehouseID AS CHAR))
    AND rpt_Match(p_SupplierID, CAST(r.SupplierID AS CHAR))
    AND (v_From IS NULL OR DATE(r.PRDate) >= v_From) AND (v_To IS NULL OR DATE(r.PRDate) <= v_To)
  ORDER BY r.PRID, d.LineID;
END $$

-- Purchase analysis: goods received on GRNs of type PO, per period (@ReportType) and per product
-- (@Document 'Product Wise') or supplier ('Supplier Wise'): quantity, gross (qty x price), discount, tax, amount.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_PurchaseAnalysisReport $$
CREATE PROCEDURE stp_ERP_Reports_PurchaseAnalysisReport(IN p_ProductId VARCHAR(50), IN p_SupplierId VARCHAR(50),
  IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50), IN p_BatchNo VARCHAR(50), IN p_ReportType VARCHAR(30),
  IN p_Document VARCHAR(30))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);
  DECLARE v_BySupplier TINYINT(1) DEFAULT TRIM(COALESCE(p_Document, '')) = 'Supplier Wise';

  SELECT rpt_Period(m.GRNDate, p_ReportType) AS Period,
    IF(v_BySupplier, CAST(d.SupplierID AS CHAR), d.ProductCode) AS Code,
    IF(v_BySupplier, MAX(s.SupplierName), MAX(p.ProductName)) AS Name,
    CAST(SUM(d.Qty) AS DECIMAL(18,4)) AS Qty, CAST(SUM(d.Qty * d.UnitPrice) AS DECIMAL(18,4)) AS GrossAmount,
    CAST(SUM(COALESCE(d.Amount * d.Discount / 100, 0)) AS DECIMAL(18,4)) AS Discount, CAST(SUM(COALESCE(d.Amount * d.Tax / 100, 0)) AS DECIMAL(18,4)) AS Tax,
    CAST(SUM(COALESCE(d.Amount, 0)) AS DECIMAL(18,4)) AS Amount
  FROM D_GoodsReceiptNote d
  JOIN M_GoodsReceiptNote m ON m.GRNID = d.GRNID
  LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
  LEFT JOIN M_Suppliers s ON s.PkSupplierId = d.SupplierID
  WHERE d.GRNType = 'PO' AND rpt_Match(p_ProductId, d.ProductCode) AND rpt_Match(p_SupplierId, CAST(d.SupplierID AS CHAR))
    AND rpt_Match(p_BatchNo, d.BatchNo)
    AND (v_From IS NULL OR DATE(m.GRNDate) >= v_From) AND (v_To IS NULL OR DATE(m.GRNDate) <= v_To)
  GROUP BY rpt_Period(m.GRNDate, p_ReportType), IF(v_BySupplier, CAST(d.SupplierID AS CHAR), d.ProductCode)
  ORDER BY MIN(m.GRNDate), Code;
END $$

-- ------------------------------------------------------------------------------------------- sales
-- Sales analysis: sales-invoice lines per period (@ReportTypeRadio), point of sale, salesman (the POS's)
-- and product; @Brand matches the product's brand name or the line's model.
DROP PROCEDURE IF EXISTS stp_ERP_Reports_SaleAnalysisReport $$
CREATE PROCEDURE stp_ERP_Reports_SaleAnalysisReport(IN p_FromDate VARCHAR(50), IN p_ToDate VARCHAR(50),
  IN p_POSID VARCHAR(50), IN p_Brand VARCHAR(100), IN p_ProductId VARCHAR(50), IN p_SalemanID VARCHAR(50),
  IN p_ReportTypeRadio VARCHAR(30))
BEGIN
  DECLARE v_From DATE DEFAULT fn_Date(p_FromDate, 1);
  DECLARE v_To DATE DEFAULT fn_Date(p_ToDate, 1);

  SELECT rpt_Period(m.InvoiceDate, p_ReportTypeRadio) AS Period, ps.POSName, IFNULL(u.Username, sm.SalemanName) AS SalemanName,
    d.ProductCode AS ProductID,
    MAX(p.ProductName) AS ProductName, MAX(COALESCE(b.BrandName, d.Model)) AS Brand,
    SUM(d.Qty) AS Qty, SUM(d.Qty * d.UnitPrice) AS GrossAmount, SUM(d.Discount) AS Discount, SUM(d.Amount * d.Tax / 100) AS Tax,
    SUM(d.Amount) AS Amount
  FROM D_SaleInvoice d
  JOIN M_SaleInvoice m ON m.InvoiceID = d.InvoiceID
  LEFT JOIN M_Pos ps ON ps.PK_POSID = m.POSID
  LEFT JOIN M_Salesman sm ON sm.PK_SalemanID = ps.SalemanID
  LEFT JOIN M_Users u ON CAST(u.UserID AS CHAR) = sm.SalemanName
  LEFT JOIN M_Products p ON p.PK_ProductID = d.ProductCode
  LEFT JOIN M_Brands b ON b.BrandId = p.Brand
  WHERE rpt_Match(p_POSID, CAST(m.POSID AS CHAR)) AND rpt_Match(p_ProductId, d.ProductCode)
    AND rpt_Match(p_SalemanID, CAST(ps.SalemanID AS CHAR))
    AND (TRIM(COALESCE(p_Brand, '')) = '' OR b.BrandName = TRIM(p_Brand) OR d.Model = TRIM(p_Brand))
    AND (v_From IS NULL OR m.InvoiceDate >= v_From) AND (v_To IS NULL OR m.InvoiceDate <= v_To)
  GROUP BY rpt_Period(m.InvoiceDate, p_ReportTypeRadio), ps.POSName, sm.SalemanName, d.ProductCode
  ORDER BY MIN(m.InvoiceDate), ps.POSName, d.ProductCode;
END $$

DELIMITER ;
