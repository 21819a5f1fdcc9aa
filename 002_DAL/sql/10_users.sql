-- Users, user categories, modules (forms), rights, menu and the log-in log; the log-in procedures.
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.

CREATE TABLE IF NOT EXISTS M_UserCategory (
  CategoryID INT NOT NULL PRIMARY KEY,
  Category VARCHAR(100) NOT NULL
);

-- One row per application user; Username is the key the pages use (Session["UserID"]),
-- Password is Common.Encrypt's upper-case hex SHA1.
CREATE TABLE IF NOT EXISTS M_Users (
  UserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Username VARCHAR(50) NOT NULL,
  Password VARCHAR(40) NULL,
  Email VARCHAR(100) NULL,
  Mobile VARCHAR(50) NULL,
  FirstName VARCHAR(100) NULL,
  LastName VARCHAR(100) NULL,
  UserCategory INT NULL,
  Designation INT NULL,
  Country INT NULL,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUser VARCHAR(50) NULL,
  UpdateDate DATETIME NULL,
  UNIQUE KEY UX_M_Users_Username (Username)
);

-- The forms whose names the pages pass to Common.CheckUserRights.
CREATE TABLE IF NOT EXISTS M_Modules (
  ModuleID INT NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  UNIQUE KEY UX_M_Modules_Name (Name)
);

-- Rights: one row per user (M_Users.UserID) and module.
CREATE TABLE IF NOT EXISTS D_UserSecurity (
  UserID INT NOT NULL,
  ModuleID INT NOT NULL,
  CanView BOOLEAN NOT NULL DEFAULT 0,
  CanAdd BOOLEAN NOT NULL DEFAULT 0,
  CanEdit BOOLEAN NOT NULL DEFAULT 0,
  CanDelete BOOLEAN NOT NULL DEFAULT 0,
  CanPost BOOLEAN NOT NULL DEFAULT 0,
  AddUser VARCHAR(50) NULL,
  AddDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (UserID, ModuleID),
  CONSTRAINT FK_D_UserSecurity_User FOREIGN KEY (UserID) REFERENCES M_Users (UserID) ON DELETE CASCADE,
  CONSTRAINT FK_D_UserSecurity_Module FOREIGN KEY (ModuleID) REFERENCES M_Modules (ModuleID) ON DELETE CASCADE
);

-- The menu: groups have ParentId 0 and no Url; a page item names the module whose CanView shows it
-- (ModuleID NULL: shown to every user).
CREATE TABLE IF NOT EXISTS M_Menu (
  ID SMALLINT NOT NULL PRIMARY KEY,
  ParentId SMALLINT NOT NULL DEFAULT 0,
  Name VARCHAR(100) NOT NULL,
  Url VARCHAR(200) NULL,
  MenuOrder INT NOT NULL DEFAULT 0,
  MenuImage VARCHAR(100) NULL,
  ModuleID INT NULL
);

-- Log-in log written by stp_ERP_LogUser.
CREATE TABLE IF NOT EXISTS M_LogUser (
  LogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  UserID VARCHAR(50) NULL,
  ComputerName VARCHAR(200) NULL,
  Description VARCHAR(200) NULL,
  IpAddress VARCHAR(50) NULL,
  LoggedInStatus BOOLEAN NULL,
  SessionId VARCHAR(100) NULL,
  LogDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

-- Login: a row when the user name and password match (the page sends the password as typed; it is
-- stored as Common.Encrypt makes it: upper-case hex SHA1).
-- LoadRights: the user's rights, one row per module, in the order Common.ReturnRights reads them:
-- ModuleID, CanView, CanAdd, CanEdit, CanDelete, CanPost, Name, CategoryID.
DROP PROCEDURE IF EXISTS stp_LoginUser $$
CREATE PROCEDURE stp_LoginUser(IN p_Username VARCHAR(50), IN p_Password VARCHAR(200), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Login' THEN
    SELECT UserID, Username FROM M_Users
    WHERE Username = p_Username AND Password = UPPER(SHA1(p_Password));
  ELSEIF p_Operation = 'LoadRights' THEN
    SELECT s.ModuleID, s.CanView, s.CanAdd, s.CanEdit, s.CanDelete, s.CanPost, m.Name,
           IFNULL(u.UserCategory, 0) AS CategoryID
    FROM D_UserSecurity s
    JOIN M_Users u ON u.UserID = s.UserID
    JOIN M_Modules m ON m.ModuleID = s.ModuleID
    WHERE u.Username = p_Username
    ORDER BY s.ModuleID;
  END IF;
END $$

-- The menu the user may see: page items of modules the user can view (and items bound to no module),
-- and the groups that hold at least one of them; groups first, then by MenuOrder.
DROP PROCEDURE IF EXISTS stp_LoadMenu $$
CREATE PROCEDURE stp_LoadMenu(IN p_Username VARCHAR(50))
BEGIN
  SELECT m.ID, m.ParentId, m.Name, IFNULL(m.Url, '') AS Url, m.MenuOrder, IFNULL(m.MenuImage, '') AS MenuImage
  FROM M_Menu m
  WHERE (m.ParentId <> 0 AND (m.ModuleID IS NULL OR EXISTS (
          SELECT 1 FROM D_UserSecurity s JOIN M_Users u ON u.UserID = s.UserID
          WHERE u.Username = p_Username AND s.ModuleID = m.ModuleID AND s.CanView = 1)))
     OR (m.ParentId = 0 AND EXISTS (
          SELECT 1 FROM M_Menu c WHERE c.ParentId = m.ID AND (c.ModuleID IS NULL OR EXISTS (
            SELECT 1 FROM D_UserSecurity s JOIN M_Users u ON u.UserID = s.UserID
            WHERE u.Username = p_Username AND s.ModuleID = c.ModuleID AND s.CanView = 1))))
  ORDER BY m.ParentId, m.MenuOrder;
END $$

DROP PROCEDURE IF EXISTS stp_ERP_LogUser $$
CREATE PROCEDURE stp_ERP_LogUser(IN p_UserID VARCHAR(50), IN p_ComputerName VARCHAR(200),
  IN p_Description VARCHAR(200), IN p_IpAddress VARCHAR(50), IN p_LoggedInStatus BOOLEAN, IN p_SessionId VARCHAR(100))
BEGIN
  INSERT INTO M_LogUser (UserID, ComputerName, Description, IpAddress, LoggedInStatus, SessionId)
  VALUES (p_UserID, p_ComputerName, p_Description, p_IpAddress, p_LoggedInStatus, p_SessionId);
END $$

DELIMITER ;
