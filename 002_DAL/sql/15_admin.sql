-- Administration: countries, cities, designations; the user page's and the rights page's procedures;
-- the country, city, designation and user look-ups. Users, categories, modules and rights are in 10_users.sql.
-- Re-runnable: tables CREATE TABLE IF NOT EXISTS, procedures dropped and created again.

-- CountryId is supplied by the page (GetMaxId).
CREATE TABLE IF NOT EXISTS Country (
  CountryId INT NOT NULL PRIMARY KEY,
  CountryName VARCHAR(100) NOT NULL
);

-- CityId is supplied by the caller.
CREATE TABLE IF NOT EXISTS City (
  CityId INT NOT NULL PRIMARY KEY,
  CityName VARCHAR(100) NOT NULL,
  CountryId INT NULL,
  CONSTRAINT FK_City_Country FOREIGN KEY (CountryId) REFERENCES Country (CountryId)
);

-- DesignationID is supplied by the page (GetMaxId); the department is a user category;
-- TierID is one of the tiers the designation page lists.
CREATE TABLE IF NOT EXISTS M_Designations (
  DesignationID INT NOT NULL PRIMARY KEY,
  DesignationName VARCHAR(100) NOT NULL,
  DepartmentID INT NOT NULL,
  TierID INT NOT NULL,
  CONSTRAINT FK_M_Designations_Category FOREIGN KEY (DepartmentID) REFERENCES M_UserCategory (CategoryID)
);

DELIMITER $$

-- BllCommon.BindCountry: CountryName / CountryId.
DROP PROCEDURE IF EXISTS stp_Country $$
CREATE PROCEDURE stp_Country()
BEGIN
  SELECT CountryId, CountryName FROM Country ORDER BY CountryName;
END $$

-- BllCommon.BindCity: the cities of one country, CityName / CityId.
DROP PROCEDURE IF EXISTS stp_City $$
CREATE PROCEDURE stp_City(IN p_Country VARCHAR(50))
BEGIN
  SELECT CityId, CityName FROM City WHERE CountryId = p_Country ORDER BY CityName;
END $$

-- BllCommon.BindDesignation: the designations of one department (user category), Name / ID.
DROP PROCEDURE IF EXISTS stp_Designation $$
CREATE PROCEDURE stp_Designation(IN p_Department VARCHAR(50))
BEGIN
  SELECT DesignationID AS ID, DesignationName AS Name FROM M_Designations
  WHERE DepartmentID = p_Department ORDER BY DesignationName;
END $$

-- BllCommon.BindUser: the users, Name / ID.
DROP PROCEDURE IF EXISTS stp_LoadUser $$
CREATE PROCEDURE stp_LoadUser()
BEGIN
  SELECT UserID AS ID, Username AS Name FROM M_Users ORDER BY Username;
END $$

-- The user page. Save: a new user (the password comes hashed by the page). Update: the user named by
-- @Username, password kept. Delete: removes the user named by @Username, then lists the users.
-- Load: the categories (Code, Name), the users, the designations (Code, Name).
-- The users list has the columns the page reads by position: ID, user name, first and last name, email,
-- category name, mobile, country name, designation name.
DROP PROCEDURE IF EXISTS stp_AddUser $$
CREATE PROCEDURE stp_AddUser(IN p_UserID VARCHAR(50), IN p_Username VARCHAR(50), IN p_Password VARCHAR(40),
  IN p_Email VARCHAR(100), IN p_Mobile VARCHAR(50), IN p_FirstName VARCHAR(100), IN p_LastName VARCHAR(100),
  IN p_UserCategory INT, IN p_Designation INT, IN p_Country VARCHAR(50), IN p_Operation VARCHAR(30))
BEGIN
  IF p_Operation = 'Save' THEN
    INSERT INTO M_Users (Username, Password, Email, Mobile, FirstName, LastName, UserCategory, Designation, Country)
    VALUES (p_Username, p_Password, p_Email, p_Mobile, p_FirstName, p_LastName, p_UserCategory, p_Designation, p_Country);
  ELSEIF p_Operation = 'Update' THEN
    UPDATE M_Users SET Email = p_Email, Mobile = p_Mobile, FirstName = p_FirstName, LastName = p_LastName,
      UserCategory = p_UserCategory, Designation = p_Designation, Country = p_Country, UpdateDate = NOW()
    WHERE Username = p_Username;
  ELSEIF p_Operation = 'Delete' THEN
    DELETE FROM M_Users WHERE Username = p_Username;
    SELECT u.UserID AS `User ID`, u.Username AS `User Name`, u.FirstName AS `First Name`, u.LastName AS `Last Name`,
      u.Email, c.Category AS `User Category`, u.Mobile, k.CountryName AS `Country`, d.DesignationName AS `Designation`
    FROM M_Users u LEFT JOIN M_UserCategory c ON c.CategoryID = u.UserCategory
      LEFT JOIN Country k ON k.CountryId = u.Country LEFT JOIN M_Designations d ON d.DesignationID = u.Designation
    ORDER BY u.Username;
  ELSEIF p_Operation = 'Load' THEN
    SELECT CategoryID AS Code, Category AS Name FROM M_UserCategory ORDER BY CategoryID;
    SELECT u.UserID AS `User ID`, u.Username AS `User Name`, u.FirstName AS `First Name`, u.LastName AS `Last Name`,
      u.Email, c.Category AS `User Category`, u.Mobile, k.CountryName AS `Country`, d.DesignationName AS `Designation`
    FROM M_Users u LEFT JOIN M_UserCategory c ON c.CategoryID = u.UserCategory
      LEFT JOIN Country k ON k.CountryId = u.Country LEFT JOIN M_Designations d ON d.DesignationID = u.Designation
    ORDER BY u.Username;
    SELECT DesignationID AS Code, DesignationName AS Name FROM M_Designations ORDER BY DesignationName;
  END IF;
END $$

-- The rights page: the users (Code = UserID, Name), then every form with the user's rights
-- (ModuleID, Name, CanView, CanAdd, CanEdit, CanDelete, CanPost; false where the user has no row).
DROP PROCEDURE IF EXISTS stp_LoadUserRightsData $$
CREATE PROCEDURE stp_LoadUserRightsData(IN p_UserID VARCHAR(50))
BEGIN
  SELECT UserID AS Code, Username AS Name FROM M_Users ORDER BY Username;
  -- Through a table of BOOLEAN columns, so that the flags go back as booleans (IFNULL would make them integers).
  DROP TEMPORARY TABLE IF EXISTS tmp_UserRights;
  CREATE TEMPORARY TABLE tmp_UserRights (ModuleID INT NOT NULL, Name VARCHAR(100) NOT NULL, CanView BOOLEAN NOT NULL,
    CanAdd BOOLEAN NOT NULL, CanEdit BOOLEAN NOT NULL, CanDelete BOOLEAN NOT NULL, CanPost BOOLEAN NOT NULL);
  INSERT INTO tmp_UserRights
  SELECT m.ModuleID, m.Name, IFNULL(s.CanView, FALSE), IFNULL(s.CanAdd, FALSE), IFNULL(s.CanEdit, FALSE),
    IFNULL(s.CanDelete, FALSE), IFNULL(s.CanPost, FALSE)
  FROM M_Modules m LEFT JOIN D_UserSecurity s ON s.ModuleID = m.ModuleID AND s.UserID = p_UserID;
  SELECT ModuleID, Name, CanView, CanAdd, CanEdit, CanDelete, CanPost FROM tmp_UserRights ORDER BY ModuleID;
  DROP TEMPORARY TABLE tmp_UserRights;
END $$

-- One rights row; the flags arrive as the text True / False.
DROP PROCEDURE IF EXISTS stp_SaveUserRights $$
CREATE PROCEDURE stp_SaveUserRights(IN p_UserID VARCHAR(50), IN p_ModuleID VARCHAR(50), IN p_CanView VARCHAR(10),
  IN p_CanAdd VARCHAR(10), IN p_CanEdit VARCHAR(10), IN p_CanDelete VARCHAR(10), IN p_CanPost VARCHAR(10),
  IN p_AddUser VARCHAR(50))
BEGIN
  INSERT INTO D_UserSecurity (UserID, ModuleID, CanView, CanAdd, CanEdit, CanDelete, CanPost, AddUser)
  VALUES (p_UserID, p_ModuleID, p_CanView = 'True', p_CanAdd = 'True', p_CanEdit = 'True',
    p_CanDelete = 'True', p_CanPost = 'True', p_AddUser);
END $$

DELIMITER ;
