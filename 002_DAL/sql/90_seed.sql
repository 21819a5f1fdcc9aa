-- First-run data: the Administrator category, the administrator (admin / admin123, hashed as
-- Common.Encrypt does), every form name the pages check, the administrator's rights
-- on all of them, and the menu. Re-runnable: existing rows are kept (rights, users), the menu is rewritten.

INSERT IGNORE INTO M_UserCategory (CategoryID, Category) VALUES (1, 'Administrator');

INSERT IGNORE INTO M_Users (Username, Password, FirstName, LastName, UserCategory, AddUser)
VALUES ('admin', UPPER(SHA1('admin123')), 'System', 'Administrator', 1, 'admin');

INSERT INTO M_Modules (ModuleID, Name) VALUES
  (1, 'Accounts Ledger'),
  (2, 'AddCountry'),
  (3, 'AddUser'),
  (4, 'Brands'),
  (5, 'COA'),
  (6, 'DeliveryChallan'),
  (7, 'ExternalTransfer'),
  (8, 'FirstLevelCOA'),
  (9, 'FourthLevelCOA'),
  (10, 'GRN'),
  (11, 'Inventory Movement'),
  (12, 'JournalVoucher'),
  (13, 'Pending GRN'),
  (14, 'Pos'),
  (15, 'Product Stock Ledger'),
  (16, 'Products'),
  (17, 'Purchase Analysis'),
  (18, 'Purchase Request Analysis'),
  (19, 'PurchaseOrder'),
  (20, 'PurchaseRequest'),
  (21, 'PurchaseReturn'),
  (22, 'Saleman'),
  (23, 'Sales Analysis'),
  (24, 'SalesInvoice'),
  (25, 'SalesQuotation'),
  (26, 'SalesReturn'),
  (27, 'SecondLevelCOA'),
  (28, 'Stock Position'),
  (29, 'ThirdLevelCOA'),
  (30, 'Trial Balance'),
  (31, 'UserCategory'),
  (32, 'UserDesignation'),
  (33, 'UserSecurity')
ON DUPLICATE KEY UPDATE Name = VALUES(Name);

INSERT IGNORE INTO D_UserSecurity (UserID, ModuleID, CanView, CanAdd, CanEdit, CanDelete, CanPost, AddUser)
SELECT u.UserID, m.ModuleID, 1, 1, 1, 1, 1, 'admin' FROM M_Users u CROSS JOIN M_Modules m WHERE u.Username = 'admin';

DELETE FROM M_Menu;
INSERT INTO M_Menu (ID, ParentId, Name, Url, MenuOrder, ModuleID) VALUES
  (1, 0, 'Administration', NULL, 1, NULL),
  (101, 1, 'Users', '~/Administration/AddUser.aspx', 1, 3),
  (102, 1, 'User Categories', '~/Administration/UserCategory.aspx', 2, 31),
  (103, 1, 'Designations', '~/Administration/UserDesignation.aspx', 3, 32),
  (104, 1, 'User Rights', '~/Administration/UserSecurity.aspx', 4, 33),
  (105, 1, 'Countries', '~/Administration/AddCountry.aspx', 5, 2),
  (106, 1, 'Modules', '~/Administration/ModulesList.aspx', 6, NULL),
  (107, 1, 'Exception Log', '~/Administration/Dalreza.aspx', 7, NULL),
  (2, 0, 'Definitions', NULL, 2, NULL),
  (201, 2, 'Brands', '~/Definitions/Brands.aspx', 1, 4),
  (202, 2, 'Products', '~/Definitions/Products.aspx', 2, 16),
  (203, 2, 'Points of Sale', '~/Definitions/Pos.aspx', 3, 14),
  (204, 2, 'Salesmen', '~/Definitions/Saleman.aspx', 4, 22),
  (3, 0, 'Accounts', NULL, 3, NULL),
  (301, 3, 'First Level COA', '~/Accounts/FirstLevelCOA.aspx', 1, 8),
  (302, 3, 'Second Level COA', '~/Accounts/SecondLevelCOA.aspx', 2, 27),
  (303, 3, 'Third Level COA', '~/Accounts/ThirdLevelCOA.aspx', 3, 29),
  (304, 3, 'Fourth Level COA', '~/Accounts/FourthLevelCOA.aspx', 4, 9),
  (305, 3, 'Chart of Accounts', '~/Accounts/COA.aspx', 5, 5),
  (306, 3, 'Journal Voucher', '~/Accounts/JournalVoucher.aspx', 6, 12),
  (307, 3, 'Cash Collection', '~/Accounts/CashCollection.aspx', 7, NULL),
  (308, 3, 'Cash Summary', '~/Accounts/CashSummary.aspx', 8, NULL),
  (4, 0, 'Purchase', NULL, 4, NULL),
  (401, 4, 'Purchase Request', '~/Purchase/PurchaseRequest.aspx', 1, 20),
  (402, 4, 'Purchase Order', '~/Purchase/PurchaseOrder.aspx', 2, 19),
  (403, 4, 'Goods Receipt Note', '~/Purchase/GRN.aspx', 3, 10),
  (404, 4, 'Purchase Return', '~/Purchase/PurchaseReturn.aspx', 4, 21),
  (5, 0, 'Sales', NULL, 5, NULL),
  (501, 5, 'Sales Quotation', '~/Sales/SalesQuotation.aspx', 1, 25),
  (502, 5, 'Delivery Challan', '~/Sales/DeliveryChallan.aspx', 2, 6),
  (503, 5, 'Sales Invoice', '~/Sales/SalesInvoice.aspx', 3, 24),
  (504, 5, 'Sales Return', '~/Sales/SalesReturn.aspx', 4, 26),
  (6, 0, 'Inventory', NULL, 6, NULL),
  (601, 6, 'External Transfer', '~/Inventory/ExternalTransfer.aspx', 1, 7),
  (602, 6, 'Internal Transfer', '~/Inventory/InternalTransfer.aspx', 2, NULL),
  (7, 0, 'Reports', NULL, 7, NULL),
  (701, 7, 'Trial Balance', '~/Reports/Accounts/TrialBalance.aspx', 1, 30),
  (702, 7, 'Accounts Ledger', '~/Reports/Accounts/AccountsLedger.aspx', 2, 1),
  (703, 7, 'Purchase Request Analysis', '~/Reports/Purchase/PurchaeRequestAnalysis.aspx', 3, 18),
  (704, 7, 'Purchase Analysis', '~/Reports/Purchase/PurchaseAnalysis.aspx', 4, 17),
  (705, 7, 'Pending GRN', '~/Reports/Purchase/PendingGRN.aspx', 5, 13),
  (706, 7, 'Sales Analysis', '~/Reports/Sales/SalesAnalysis.aspx', 6, 23),
  (707, 7, 'Stock Position', '~/Reports/Inventory/StockPosition.aspx', 7, 28),
  (708, 7, 'Product Stock Ledger', '~/Reports/Inventory/ProductStockLedger.aspx', 8, 15),
  (709, 7, 'Inventory Movement', '~/Reports/Inventory/InventoryinWH.aspx', 9, 11),
  (710, 7, 'Stock Aging', '~/Reports/Inventory/StockAging.aspx', 10, NULL);
