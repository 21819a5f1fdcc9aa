-- Core objects used by DalCommon and DalDalreza: next-ID lookup, exception log, report names; and the
-- functions every document's procedures use to read the numbers and dates the pages send as text.
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.

-- Exception log written by stp_LogException (DalCommon.LogException) and read by Administration/Dalreza.
CREATE TABLE IF NOT EXISTS M_ExceptionLog (
  MessageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ErrorMessage TEXT NULL,
  AddUser VARCHAR(50) NULL,
  FormName VARCHAR(100) NULL,
  Operation VARCHAR(100) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Report titles and their file names (DalCommon.GetReportName).
CREATE TABLE IF NOT EXISTS M_Reports (
  Title VARCHAR(100) NOT NULL PRIMARY KEY,
  ReportName VARCHAR(200) NOT NULL
);

DELIMITER $$

-- The named column's highest value + 1 (1 on an empty table). Table and column come from the
-- code's constants (T-SQL brackets are dropped); they are quoted as identifiers.
DROP PROCEDURE IF EXISTS GET_TABLE_MAX_ID $$
CREATE PROCEDURE GET_TABLE_MAX_ID(IN p_Table VARCHAR(50), IN p_Column VARCHAR(50))
BEGIN
  SET @bellerio_maxid_sql = CONCAT('SELECT COALESCE(MAX(`',
    REPLACE(REPLACE(REPLACE(p_Column, '[', ''), ']', ''), '`', '``'), '`), 0) + 1 AS MaxID FROM `',
    REPLACE(REPLACE(REPLACE(REPLACE(p_Table, '[', ''), ']', ''), 'dbo.', ''), '`', '``'), '`');
  PREPARE bellerio_maxid_stmt FROM @bellerio_maxid_sql;
  EXECUTE bellerio_maxid_stmt;
  DEALLOCATE PREPARE bellerio_maxid_stmt;
END $$

DROP PROCEDURE IF EXISTS stp_LogException $$
CREATE PROCEDURE stp_LogException(IN p_ErrorMessage TEXT, IN p_AddUser VARCHAR(50),
  IN p_FormName VARCHAR(100), IN p_Operation VARCHAR(100))
BEGIN
  INSERT INTO M_ExceptionLog (ErrorMessage, AddUser, FormName, Operation)
  VALUES (p_ErrorMessage, p_AddUser, p_FormName, p_Operation);
END $$

-- LoadException: every log row, newest first. Delete: removes the row with @MessageID, then lists.
DROP PROCEDURE IF EXISTS stp_LogException_CRUD $$
CREATE PROCEDURE stp_LogException_CRUD(IN p_MessageID VARCHAR(50), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Delete' THEN
    DELETE FROM M_ExceptionLog WHERE CAST(MessageID AS CHAR) = TRIM(p_MessageID);
  END IF;
  SELECT MessageID, ErrorMessage, FormName, Operation, AddUser, AddDate
  FROM M_ExceptionLog ORDER BY MessageID DESC;
END $$

-- A number sent as text ('12.5', '', NULL): its value, 0 when empty or not a number.
DROP FUNCTION IF EXISTS fn_Num $$
CREATE FUNCTION fn_Num(p VARCHAR(100)) RETURNS DOUBLE DETERMINISTIC
BEGIN
  DECLARE t VARCHAR(100) DEFAULT REPLACE(TRIM(COALESCE(p, '')), ',', '');
  IF t REGEXP '^[-+]?([0-9]+[.]?[0-9]*|[.][0-9]+)([eE][-+]?[0-9]+)?$' THEN
    RETURN CAST(t AS DOUBLE);
  END IF;
  RETURN 0;
END $$

-- A date sent as text: 'yyyy-mm-dd[ ...]' (a DATETIME parameter), or 'a/b/yyyy[ time]' read
-- day first (p_DayFirst = 1: as typed, dd/MM/yyyy) or month first (0: Common.ToMDY's MM/dd/yyyy).
-- NULL when empty, unreadable or before 1900 (ToMDY gives 01/01/0001 for no date).
DROP FUNCTION IF EXISTS fn_Date $$
CREATE FUNCTION fn_Date(p VARCHAR(60), p_DayFirst TINYINT) RETURNS DATETIME DETERMINISTIC
BEGIN
  DECLARE t VARCHAR(60) DEFAULT TRIM(COALESCE(p, ''));
  DECLARE a INT; DECLARE b INT; DECLARE y INT; DECLARE d INT; DECLARE m INT;
  IF t REGEXP '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN
    SET y = CAST(SUBSTRING_INDEX(t, '-', 1) AS SIGNED);
    SET m = CAST(SUBSTRING_INDEX(SUBSTRING_INDEX(t, '-', 2), '-', -1) AS SIGNED);
    SET d = CAST(LEFT(SUBSTRING_INDEX(SUBSTRING_INDEX(t, '-', 3), '-', -1), 2) AS SIGNED);
  ELSEIF t REGEXP '^[0-9]{1,2}[/.-][0-9]{1,2}[/.-][0-9]{4}' THEN
    SET t = REPLACE(REPLACE(SUBSTRING_INDEX(t, ' ', 1), '-', '/'), '.', '/');
    SET a = CAST(SUBSTRING_INDEX(t, '/', 1) AS SIGNED);
    SET b = CAST(SUBSTRING_INDEX(SUBSTRING_INDEX(t, '/', 2), '/', -1) AS SIGNED);
    SET y = CAST(SUBSTRING_INDEX(t, '/', -1) AS SIGNED);
    SET d = IF(p_DayFirst = 1, a, b);
    SET m = IF(p_DayFirst = 1, b, a);
  ELSE
    RETURN NULL;
  END IF;
  IF y < 1900 OR m < 1 OR m > 12 OR d < 1 OR d > 31 THEN
    RETURN NULL;
  END IF;
  RETURN CAST(MAKEDATE(y, 1) + INTERVAL (m - 1) MONTH + INTERVAL (d - 1) DAY AS DATETIME);
END $$

-- A stored number as the pages' grids hold it: text with no trailing zeros (5.0000 -> '5'); NULL stays NULL.
DROP FUNCTION IF EXISTS fn_Text $$
CREATE FUNCTION fn_Text(p DOUBLE) RETURNS VARCHAR(40) DETERMINISTIC
BEGIN
  IF p IS NULL THEN
    RETURN NULL;
  END IF;
  RETURN CAST(ROUND(p, 4) + 0e0 AS CHAR);
END $$

DELIMITER ;
