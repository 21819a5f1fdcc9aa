-- Core objects used by DalCommon and DalDalreza: next-ID lookup, exception log, report names.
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

DELIMITER ;
