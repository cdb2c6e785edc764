-- EvneVan.Web database (SQLite). Run at start when the database file is missing; every statement may run again.
CREATE TABLE IF NOT EXISTS AspNetUsers (Id TEXT PRIMARY KEY, UserName TEXT, Email TEXT, EmailConfirmed INTEGER NOT NULL DEFAULT 0,
    PasswordHash TEXT, SecurityStamp TEXT, PhoneNumber TEXT, PhoneNumberConfirmed INTEGER NOT NULL DEFAULT 0,
    LockoutEnabled INTEGER NOT NULL DEFAULT 0, LockoutEndDateUtc DATETIME, AccessFailedCount INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS AspNetRoles (Id TEXT PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS AspNetUserRoles (Id TEXT PRIMARY KEY DEFAULT (lower(hex(randomblob(16)))), UserId TEXT NOT NULL, RoleId TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS AdminUsers (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, FirstName TEXT, MiddleName TEXT, LastName TEXT,
    PFNumber TEXT, DateCreated DATETIME, DateEdited DATETIME);
CREATE TABLE IF NOT EXISTS States (StateID INTEGER PRIMARY KEY, StateName TEXT);
CREATE TABLE IF NOT EXISTS LGAs (Id INTEGER PRIMARY KEY, LGAName TEXT, StateId INTEGER);
CREATE TABLE IF NOT EXISTS Companies (CompanyID INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, CompanyName TEXT, ContactPersonName TEXT,
    ContactPersonPhoneNumber TEXT, ContactPersonEmail TEXT, BusinessPhoneNumber TEXT, BusinessAddress TEXT, DateOfIncorporation DATETIME,
    Tin TEXT, StateID INTEGER, LGAID INTEGER, Status INTEGER, CACNumber TEXT, WareHouseAddress TEXT, BusinessAddressLocationCode TEXT,
    CertificateOfIncorporationId TEXT, DateCreated DATETIME, DateLastModified DATETIME);
CREATE TABLE IF NOT EXISTS CompanyTemps (CompanyID INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, CompanyName TEXT, ContactPersonName TEXT,
    ContactPersonPhoneNumber TEXT, ContactPersonEmail TEXT, BusinessPhoneNumber TEXT, BusinessAddress TEXT, DateOfIncorporation DATETIME,
    Tin TEXT, StateID INTEGER, LGAID INTEGER, Status INTEGER, CACNumber TEXT, WareHouseAddress TEXT, BusinessAddressLocationCode TEXT,
    CertificateOfIncorporationId TEXT);
CREATE TABLE IF NOT EXISTS ProductCategories (ProductCategoryID INTEGER PRIMARY KEY AUTOINCREMENT, SectorID INTEGER, Description TEXT NOT NULL,
    DateCreated DATETIME NOT NULL, CreatedBy TEXT, LastModifiedDate DATETIME, LastModifiedBy TEXT);
-- ExpectedRegistrationInterval is in months.
CREATE TABLE IF NOT EXISTS ProductTypes (ProductTypeID INTEGER PRIMARY KEY AUTOINCREMENT, ProductCategoryID INTEGER NOT NULL, ProductTypeCode TEXT,
    Description TEXT, ExpectedRegistrationInterval INTEGER, GraduatedRate INTEGER, GraduatedServiceCharge NUMERIC, ServiceCharge NUMERIC,
    ServiceChargeByAttribute NUMERIC, ServiceChargeByBrand NUMERIC, ServiceChargeByModel NUMERIC, ServiceChargeScaleDown NUMERIC,
    Status INTEGER NOT NULL DEFAULT 0, CreatedDate DATETIME, CreatedBy TEXT, ModifiedDate DATETIME, ModifiedBy TEXT);
CREATE TABLE IF NOT EXISTS CompanyProducts (CompanyProductID TEXT PRIMARY KEY, CompanyID INTEGER NOT NULL, ProductName TEXT,
    ProductCategoryID INTEGER NOT NULL, ProductTypeID INTEGER NOT NULL, Status INTEGER NOT NULL DEFAULT 0, IsDemandNoteGenerated INTEGER NOT NULL DEFAULT 0,
    Manufacturer TEXT, Country TEXT, Destination TEXT, CRInvoice TEXT, DateCreated DATETIME NOT NULL, CreatedBy TEXT,
    LastModifiedDate DATETIME, LastModifiedBy TEXT);
CREATE TABLE IF NOT EXISTS CompanyProductApprovalRequests (ApprovalRequestID TEXT PRIMARY KEY, CompanyProductID TEXT NOT NULL,
    ApprovalStatus INTEGER NOT NULL DEFAULT 0, ApprovalDate DATETIME, PaymentStatus INTEGER NOT NULL DEFAULT 0, PaymentDate DATETIME,
    ReferenceNumber TEXT, Remark TEXT, DateCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE IF NOT EXISTS CompanyProductEReceipts (EReceiptID TEXT PRIMARY KEY, CompanyProductApprovalRequestID TEXT, EReceiptUrl TEXT,
    DateCreated DATETIME NOT NULL);
CREATE TABLE IF NOT EXISTS CompanyProductInspections (InspectionID TEXT PRIMARY KEY, CompanyProductApprovalRequestID TEXT, InspectorID TEXT,
    DateOfInspection DATETIME, InspectionStatus INTEGER NOT NULL DEFAULT 0, CommentAndReview TEXT, DateCreated DATETIME NOT NULL);
CREATE TABLE IF NOT EXISTS CompanyProductBrands (CompanyProductBrandID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyProductID TEXT,
    CompanyProductBrandDocumentID TEXT, BrandName TEXT, BusinessType INTEGER NOT NULL DEFAULT 0, ProductTypeID INTEGER NOT NULL,
    ProductDescription TEXT, FactoryAddress TEXT, ManufacturingProcess TEXT, PackagingSpecifications TEXT, ProductComponent TEXT,
    Status INTEGER NOT NULL DEFAULT 0, DateCreated DATETIME NOT NULL, CreatedBy TEXT, LastModifiedDate DATETIME NOT NULL, LastModifiedBy TEXT);
CREATE TABLE IF NOT EXISTS Documents (DocumentID TEXT PRIMARY KEY, OwnerID TEXT, Name TEXT, Description TEXT, Type TEXT,
    EnumType INTEGER NOT NULL, DateCreated DATETIME NOT NULL);
CREATE TABLE IF NOT EXISTS EmailTemplates (EmailTemplateID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Subject TEXT, Body TEXT);
CREATE TABLE IF NOT EXISTS ManufacturerDetails (ManufacturerDetailID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyProductID TEXT);
CREATE TABLE IF NOT EXISTS CompanyProductItems (CompanyProductItemID INTEGER PRIMARY KEY AUTOINCREMENT, CompanyProductID TEXT);
CREATE TABLE IF NOT EXISTS CompanyProductStandardCheckModels (CompanyProductStandardCheckModelID INTEGER PRIMARY KEY AUTOINCREMENT,
    ApprovalRequestID TEXT);
CREATE TABLE IF NOT EXISTS AuditTables (AuditTableID INTEGER PRIMARY KEY AUTOINCREMENT, AuditActionTypeENUM INTEGER NOT NULL, DataModel TEXT,
    KeyFieldID TEXT, DateTimeStamp DATETIME NOT NULL, ValueBefore TEXT, ValueAfter TEXT, Changes TEXT);
CREATE TABLE IF NOT EXISTS AuditEvents (Id BLOB PRIMARY KEY, UserID TEXT, Action TEXT, Controler TEXT, DatePerformed DATETIME NOT NULL,
    PreviousRecord TEXT, NewRecord TEXT, EventChange TEXT);

CREATE VIEW IF NOT EXISTS CompanyViews AS
SELECT c.*, l.LGAName, s.StateName FROM Companies c LEFT JOIN LGAs l ON l.Id = c.LGAID LEFT JOIN States s ON s.StateID = c.StateID;

CREATE VIEW IF NOT EXISTS CompanyProductViews AS
SELECT p.CompanyProductID, p.ProductName, p.Status, p.IsDemandNoteGenerated, p.DateCreated, p.CreatedBy, p.LastModifiedDate, p.LastModifiedBy,
    p.ProductCategoryID, pc.Description AS ProductCategoryDescription, p.ProductTypeID, t.Description AS ProductTypeDescription, t.ServiceCharge,
    (SELECT r.ReferenceNumber FROM CompanyProductApprovalRequests r WHERE r.CompanyProductID = p.CompanyProductID ORDER BY r.DateCreated DESC LIMIT 1) AS ReferenceNumber,
    datetime(p.DateCreated, '+' || t.ExpectedRegistrationInterval || ' months') AS DateOfNextRenewal, t.ExpectedRegistrationInterval,
    c.CompanyID, c.CompanyName, c.ContactPersonName, c.UserId, c.ContactPersonPhoneNumber, c.ContactPersonEmail, c.BusinessPhoneNumber,
    c.BusinessAddress, c.DateOfIncorporation, c.Tin, c.CACNumber, c.WareHouseAddress, c.BusinessAddressLocationCode,
    c.CertificateOfIncorporationId, c.StateName, c.LGAName
FROM CompanyProducts p LEFT JOIN ProductCategories pc ON pc.ProductCategoryID = p.ProductCategoryID
    LEFT JOIN ProductTypes t ON t.ProductTypeID = p.ProductTypeID LEFT JOIN CompanyViews c ON c.CompanyID = p.CompanyID;

CREATE VIEW IF NOT EXISTS CompanyProductApprovalRequestViews AS
SELECT r.ApprovalRequestID, r.CompanyProductID, p.ProductName, p.CompanyID, c.CompanyName, r.ReferenceNumber, r.ApprovalStatus, r.ApprovalDate,
    r.PaymentStatus, r.PaymentDate, r.DateCreated
FROM CompanyProductApprovalRequests r JOIN CompanyProducts p ON p.CompanyProductID = r.CompanyProductID LEFT JOIN Companies c ON c.CompanyID = p.CompanyID;

CREATE VIEW IF NOT EXISTS CompanyProductInspectionViews AS
SELECT i.InspectionID, p.CompanyProductID, p.ProductName, r.ReferenceNumber, c.CompanyName, p.CompanyID, c.ContactPersonName, c.UserId,
    c.ContactPersonPhoneNumber, c.ContactPersonEmail, c.BusinessPhoneNumber, c.BusinessAddress, c.DateOfIncorporation, c.Tin, c.CACNumber,
    c.WareHouseAddress, c.BusinessAddressLocationCode, c.CertificateOfIncorporationId, i.CompanyProductApprovalRequestID, i.InspectorID,
    i.CommentAndReview, i.InspectionStatus, i.DateOfInspection, a.FirstName AS InspectorFirstName, a.LastName AS InspectorLastName,
    a.PFNumber AS InspectorPFNumber, i.DateCreated
FROM CompanyProductInspections i JOIN CompanyProductApprovalRequests r ON r.ApprovalRequestID = i.CompanyProductApprovalRequestID
    JOIN CompanyProducts p ON p.CompanyProductID = r.CompanyProductID LEFT JOIN Companies c ON c.CompanyID = p.CompanyID
    LEFT JOIN AdminUsers a ON a.UserId = i.InspectorID;

CREATE VIEW IF NOT EXISTS CompanyProductDemandNoteViews AS
SELECT r.ApprovalRequestID, r.ReferenceNumber, p.ProductName, c.CompanyName, r.DateCreated
FROM CompanyProductApprovalRequests r JOIN CompanyProducts p ON p.CompanyProductID = r.CompanyProductID LEFT JOIN Companies c ON c.CompanyID = p.CompanyID
WHERE p.IsDemandNoteGenerated <> 0;

CREATE VIEW IF NOT EXISTS CompanyProductEReceiptViews AS
SELECT e.EReceiptID, e.EReceiptUrl, r.ReferenceNumber, p.ProductName, c.CompanyName, e.DateCreated
FROM CompanyProductEReceipts e JOIN CompanyProductApprovalRequests r ON r.ApprovalRequestID = e.CompanyProductApprovalRequestID
    JOIN CompanyProducts p ON p.CompanyProductID = r.CompanyProductID LEFT JOIN Companies c ON c.CompanyID = p.CompanyID;

CREATE VIEW IF NOT EXISTS AdminUserViews AS
SELECT a.Id, a.UserId, a.FirstName || ' ' || a.LastName AS Name, a.FirstName, a.MiddleName, a.LastName, u.Email, a.PFNumber, u.PhoneNumber,
    ur.RoleId, ro.Name AS RoleName
FROM AdminUsers a LEFT JOIN AspNetUsers u ON u.Id = a.UserId
    LEFT JOIN AspNetUserRoles ur ON ur.rowid = (SELECT MIN(x.rowid) FROM AspNetUserRoles x WHERE x.UserId = a.UserId)
    LEFT JOIN AspNetRoles ro ON ro.Id = ur.RoleId;

INSERT OR IGNORE INTO AspNetRoles (Id, Name) VALUES ('1', 'Company User'), ('2', 'Super Administrator'), ('3', 'Can Audit Request'),
    ('4', 'Can Generate EDemand Note'), ('5', 'Inspection Officer'), ('6', 'Can Issue Waver'), ('7', 'Can Generate Report'), ('8', 'Test Role');
INSERT OR IGNORE INTO ProductCategories (ProductCategoryID, Description, DateCreated, CreatedBy) VALUES (1, 'General Products', CURRENT_TIMESTAMP, 'system');
INSERT OR IGNORE INTO EmailTemplates (EmailTemplateID, Name, Subject, Body) VALUES
    (1, 'AccountCreation', 'Activate your company account', '&lt;p&gt;Activate your company account: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (2, 'CreateAdminAccount', 'Activate your admin account', '&lt;p&gt;Activate your admin account: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (3, 'ForgottenPassword', 'Reset your password', '&lt;p&gt;Reset your password: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (4, 'ProductRegistration', 'Your product is registered', '&lt;p&gt;Your product is registered: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (5, 'ProductExpiration', 'Your product registration expires', '&lt;p&gt;Renew your product registration: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (6, 'ProductSuccess', 'Your product is approved', '&lt;p&gt;Your product is approved: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;'),
    (7, 'ProductFailure', 'Your product is not approved', '&lt;p&gt;Your product is not approved: &lt;a href="{{ActivationLink}}"&gt;{{ActivationLink}}&lt;/a&gt;&lt;/p&gt;');
