-- Accounts: chart of accounts (four levels and the posting accounts) and journal vouchers.
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.
-- Codes and names may not be empty: a save without one fails and the page reports the failure.

-- Level 1 (FirstLevelCOA, DalCoaCategory).
CREATE TABLE IF NOT EXISTS M_CoaCategory (
  CategoryID INT NOT NULL PRIMARY KEY,
  CategoryName VARCHAR(100) NOT NULL CHECK (TRIM(CategoryName) <> '')
);

-- Level 2 (SecondLevelCOA, DALCoaSubCategory); CategoryID = parent level 1.
CREATE TABLE IF NOT EXISTS M_CoaSubCategory (
  SubCategoryID INT NOT NULL PRIMARY KEY,
  SubCategoryName VARCHAR(100) NOT NULL CHECK (TRIM(SubCategoryName) <> ''),
  CategoryID INT NOT NULL
);

-- Level 3 (ThirdLevelCOA, DALThirdLevelCOA); SecondLevelCOAID = parent level 2 (SubCategoryID).
CREATE TABLE IF NOT EXISTS M_ThirdLevelCOA (
  ThirdLevelCOAID INT NOT NULL PRIMARY KEY,
  ThirdLevelCOAName VARCHAR(100) NOT NULL CHECK (TRIM(ThirdLevelCOAName) <> ''),
  SecondLevelCOAID INT NOT NULL
);

-- Level 4 (FourthLevelCOA, DALFourthLevelCOA); ThirdLevelCOAID = parent level 3.
CREATE TABLE IF NOT EXISTS M_FourthLevelCOA (
  FourthLevelCOAID INT NOT NULL PRIMARY KEY,
  FourthLevelCOAName VARCHAR(100) NOT NULL CHECK (TRIM(FourthLevelCOAName) <> ''),
  ThirdLevelCOAID INT NOT NULL
);

-- Posting accounts (COA page, stp_COA_CRUD). PK_COAID is the typed account code, the one that journal
-- voucher lines (D_JournalVoucher.COACode) and documents (COAID) store. The four levels are kept as
-- their IDs (0 = none). Opening balance COAOpening on side CreditDebit ('Credit', 'Debit' or ' ').
CREATE TABLE IF NOT EXISTS M_COA (
  PK_COAID VARCHAR(50) NOT NULL PRIMARY KEY CHECK (TRIM(PK_COAID) <> ''),
  COAName VARCHAR(150) NOT NULL CHECK (TRIM(COAName) <> ''),
  COALevel VARCHAR(50) NULL,
  Category INT NOT NULL DEFAULT 0,
  SubCategory INT NOT NULL DEFAULT 0,
  ThirdLevelCOAID INT NOT NULL DEFAULT 0,
  FourthLevelCOAID INT NOT NULL DEFAULT 0,
  CreditDebit VARCHAR(10) NOT NULL DEFAULT ' ',
  COAOpening DECIMAL(18,2) NOT NULL DEFAULT 0,
  SupplierID VARCHAR(50) NULL,
  Remarks VARCHAR(250) NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Journal voucher types (stp_JournalVoucher_CRUD LoadJVType).
CREATE TABLE IF NOT EXISTS M_JVType (
  ID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO M_JVType (ID, Name) VALUES
  (1, 'Journal Voucher'), (2, 'Cash Payment'), (3, 'Cash Receipt'), (4, 'Bank Payment'), (5, 'Bank Receipt');

-- Journal voucher header; VoucherID is the next number from GET_TABLE_MAX_ID, VoucherType an M_JVType.ID.
CREATE TABLE IF NOT EXISTS M_JournalVoucher (
  VoucherID INT NOT NULL PRIMARY KEY,
  VoucherDate DATE NOT NULL,
  VoucherType INT NULL,
  Narration VARCHAR(500) NULL,
  TotalDebit DECIMAL(18,2) NOT NULL DEFAULT 0,
  TotalCredit DECIMAL(18,2) NOT NULL DEFAULT 0,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Journal voucher lines: one account (COACode = M_COA.PK_COAID) with its debit or credit amount.
CREATE TABLE IF NOT EXISTS D_JournalVoucher (
  LineID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  VoucherID INT NOT NULL,
  COACode VARCHAR(50) NOT NULL,
  DebitAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  CreditAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  KEY IX_D_JournalVoucher_VoucherID (VoucherID),
  KEY IX_D_JournalVoucher_COACode (COACode)
);

DELIMITER $$

-- Level look-ups for the cascading lists (DalCommon.BindCOACategory, BindSubCategory, BindThirdLevelCOA,
-- BindFourthLevelCOA). The parent ID arrives as text ('' when nothing is chosen: no rows).
DROP PROCEDURE IF EXISTS stp_COACategory $$
CREATE PROCEDURE stp_COACategory()
BEGIN
  SELECT CategoryID AS CategoryId, CategoryName FROM M_CoaCategory ORDER BY CategoryName;
END $$

DROP PROCEDURE IF EXISTS stp_COASubCategory $$
CREATE PROCEDURE stp_COASubCategory(IN p_Category VARCHAR(20))
BEGIN
  SELECT SubCategoryID, SubCategoryName FROM M_CoaSubCategory
  WHERE CAST(CategoryID AS CHAR) = TRIM(p_Category) ORDER BY SubCategoryName;
END $$

DROP PROCEDURE IF EXISTS stp_COAThirdLevel $$
CREATE PROCEDURE stp_COAThirdLevel(IN p_SecondLevelCOAID VARCHAR(20))
BEGIN
  SELECT ThirdLevelCOAID, ThirdLevelCOAName FROM M_ThirdLevelCOA
  WHERE CAST(SecondLevelCOAID AS CHAR) = TRIM(p_SecondLevelCOAID) ORDER BY ThirdLevelCOAName;
END $$

DROP PROCEDURE IF EXISTS stp_COAFourthLevel $$
CREATE PROCEDURE stp_COAFourthLevel(IN p_ThirdLevelCOAID VARCHAR(20))
BEGIN
  SELECT FourthLevelCOAID, FourthLevelCOAName FROM M_FourthLevelCOA
  WHERE CAST(ThirdLevelCOAID AS CHAR) = TRIM(p_ThirdLevelCOAID) ORDER BY FourthLevelCOAName;
END $$

-- Level and code look-ups of the reports and documents (DalCommon.LoadCOALevel, BindCOACode).
-- LoadCOALevel: the four levels (ID 1-4). LoadCOACode: the rows of the level given in @COALeve
-- (1 categories, 2 sub-categories, 3 third level, 4 fourth level, each by its ID); any other value,
-- '' included, lists the posting accounts (ID = M_COA.PK_COAID).
DROP PROCEDURE IF EXISTS stp_LoadCOALeve $$
CREATE PROCEDURE stp_LoadCOALeve(IN p_COALeve VARCHAR(30), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'LoadCOALevel' THEN
    SELECT 1 AS ID, 'First Level' AS Name UNION ALL SELECT 2, 'Second Level'
    UNION ALL SELECT 3, 'Third Level' UNION ALL SELECT 4, 'Fourth Level';
  ELSEIF p_Operation = 'LoadCOACode' THEN
    CASE TRIM(COALESCE(p_COALeve, ''))
      WHEN '1' THEN SELECT CAST(CategoryID AS CHAR) AS ID, CategoryName AS Name FROM M_CoaCategory ORDER BY CategoryID;
      WHEN '2' THEN SELECT CAST(SubCategoryID AS CHAR) AS ID, SubCategoryName AS Name FROM M_CoaSubCategory ORDER BY SubCategoryID;
      WHEN '3' THEN SELECT CAST(ThirdLevelCOAID AS CHAR) AS ID, ThirdLevelCOAName AS Name FROM M_ThirdLevelCOA ORDER BY ThirdLevelCOAID;
      WHEN '4' THEN SELECT CAST(FourthLevelCOAID AS CHAR) AS ID, FourthLevelCOAName AS Name FROM M_FourthLevelCOA ORDER BY FourthLevelCOAID;
      ELSE SELECT PK_COAID AS ID, COAName AS Name FROM M_COA ORDER BY PK_COAID;
    END CASE;
  END IF;
END $$

-- Posting accounts (dalCOA). LoadCOA lists the accounts in the COA page's grid order (the four levels
-- by name, empty when 0); Add and Edit write one account (Edit by its code); Delete removes one and
-- lists the rest.
DROP PROCEDURE IF EXISTS stp_COA_CRUD $$
CREATE PROCEDURE stp_COA_CRUD(IN p_PK_COAID VARCHAR(50), IN p_COAName VARCHAR(150), IN p_COALevel VARCHAR(50),
  IN p_Category INT, IN p_SubCategory INT, IN p_ThirdLevelCOAID INT, IN p_FourthLevelCOAID INT,
  IN p_CreditDebit VARCHAR(10), IN p_COAOpening DOUBLE, IN p_SupplierID VARCHAR(50), IN p_Remarks VARCHAR(250),
  IN p_AddUser VARCHAR(50), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Add' THEN
    INSERT INTO M_COA (PK_COAID, COAName, COALevel, Category, SubCategory, ThirdLevelCOAID, FourthLevelCOAID,
      CreditDebit, COAOpening, SupplierID, Remarks, AddUser)
    VALUES (TRIM(p_PK_COAID), p_COAName, p_COALevel, COALESCE(p_Category, 0), COALESCE(p_SubCategory, 0),
      COALESCE(p_ThirdLevelCOAID, 0), COALESCE(p_FourthLevelCOAID, 0), COALESCE(p_CreditDebit, ' '),
      COALESCE(p_COAOpening, 0), p_SupplierID, p_Remarks, p_AddUser);
  ELSEIF p_Operation = 'Edit' THEN
    UPDATE M_COA SET COAName = p_COAName, COALevel = p_COALevel, Category = COALESCE(p_Category, 0),
      SubCategory = COALESCE(p_SubCategory, 0), ThirdLevelCOAID = COALESCE(p_ThirdLevelCOAID, 0),
      FourthLevelCOAID = COALESCE(p_FourthLevelCOAID, 0), CreditDebit = COALESCE(p_CreditDebit, ' '),
      COAOpening = COALESCE(p_COAOpening, 0), SupplierID = p_SupplierID, Remarks = p_Remarks
    WHERE PK_COAID = TRIM(p_PK_COAID);
  ELSE
    IF p_Operation = 'Delete' THEN
      DELETE FROM M_COA WHERE PK_COAID = TRIM(p_PK_COAID);
    END IF;
    SELECT a.PK_COAID, a.COAName, a.COALevel, c.CategoryName, s.SubCategoryName, t.ThirdLevelCOAName,
      f.FourthLevelCOAName, a.CreditDebit, a.COAOpening, a.SupplierID, a.Remarks
    FROM M_COA a
    LEFT JOIN M_CoaCategory c ON c.CategoryID = a.Category
    LEFT JOIN M_CoaSubCategory s ON s.SubCategoryID = a.SubCategory
    LEFT JOIN M_ThirdLevelCOA t ON t.ThirdLevelCOAID = a.ThirdLevelCOAID
    LEFT JOIN M_FourthLevelCOA f ON f.FourthLevelCOAID = a.FourthLevelCOAID
    ORDER BY a.PK_COAID;
  END IF;
END $$

-- Journal vouchers (dalJournalVoucher). The page sends the date as MM/dd/yyyy (Common.ToMDY) and shows
-- it as dd/MM/yyyy, the form SearchJV returns it in. Lines: LoadJV (no rows) and SearchJV's second
-- result set have the columns VoucherID, Code, Name, DebitAmount, CreditAmount in that order.
DROP PROCEDURE IF EXISTS stp_JournalVoucher_CRUD $$
CREATE PROCEDURE stp_JournalVoucher_CRUD(IN p_VoucherID VARCHAR(20), IN p_VoucherDate VARCHAR(40),
  IN p_Narration VARCHAR(500), IN p_VoucherType VARCHAR(20), IN p_TotalDebit DOUBLE, IN p_TotalCredit DOUBLE,
  IN p_AddUser VARCHAR(50), IN p_COACode VARCHAR(50), IN p_DebitAmount VARCHAR(30), IN p_CreditAmount VARCHAR(30),
  IN p_Operation VARCHAR(30))
BEGIN
  CASE p_Operation
    WHEN 'LoadJV' THEN
      SELECT d.VoucherID, d.COACode AS Code, a.COAName AS Name, d.DebitAmount, d.CreditAmount
      FROM D_JournalVoucher d LEFT JOIN M_COA a ON a.PK_COAID = d.COACode WHERE 1 = 0;
    WHEN 'LoadJVType' THEN
      SELECT ID, Name FROM M_JVType ORDER BY ID;
    WHEN 'LoadCOA' THEN
      SELECT PK_COAID AS Code, COAName AS Name FROM M_COA ORDER BY COAName;
    WHEN 'SearchJV' THEN
      SELECT DATE_FORMAT(VoucherDate, '%d/%m/%Y') AS VoucherDate, Narration, TotalDebit, TotalCredit,
        VoucherType AS JVType
      FROM M_JournalVoucher WHERE CAST(VoucherID AS CHAR) = TRIM(p_VoucherID);
      SELECT d.VoucherID, d.COACode AS Code, a.COAName AS Name, d.DebitAmount, d.CreditAmount
      FROM D_JournalVoucher d LEFT JOIN M_COA a ON a.PK_COAID = d.COACode
      WHERE CAST(d.VoucherID AS CHAR) = TRIM(p_VoucherID) ORDER BY d.LineID;
    WHEN 'SaveMaster' THEN
      INSERT INTO M_JournalVoucher (VoucherID, VoucherDate, VoucherType, Narration, TotalDebit, TotalCredit, AddUser)
      VALUES (TRIM(p_VoucherID), STR_TO_DATE(SUBSTRING_INDEX(TRIM(p_VoucherDate), ' ', 1), '%m/%d/%Y'),
        NULLIF(TRIM(p_VoucherType), ''), p_Narration, COALESCE(p_TotalDebit, 0), COALESCE(p_TotalCredit, 0), p_AddUser);
    WHEN 'Update' THEN
      UPDATE M_JournalVoucher SET VoucherDate = STR_TO_DATE(SUBSTRING_INDEX(TRIM(p_VoucherDate), ' ', 1), '%m/%d/%Y'),
        VoucherType = NULLIF(TRIM(p_VoucherType), ''), Narration = p_Narration,
        TotalDebit = COALESCE(p_TotalDebit, 0), TotalCredit = COALESCE(p_TotalCredit, 0)
      WHERE CAST(VoucherID AS CHAR) = TRIM(p_VoucherID);
    WHEN 'Detail' THEN
      INSERT INTO D_JournalVoucher (VoucherID, COACode, DebitAmount, CreditAmount)
      VALUES (TRIM(p_VoucherID), p_COACode, COALESCE(NULLIF(TRIM(p_DebitAmount), ''), 0),
        COALESCE(NULLIF(TRIM(p_CreditAmount), ''), 0));
  END CASE;
END $$

DELIMITER ;
