-- The schema of the store (UtilityStore): every table and column the module reads or writes.
-- Every table starts with the columns of each row: its key MyGuid, the row it hangs from
-- (ParentTable, ParentGuid), IsDeleted, Extension, Node (its label) and LogBook (its changes).
-- Whole numbers and flags are INTEGER, amounts DECIMAL, dates DATETIME ('yyyy-MM-dd HH:mm:ss',
-- '0001-01-01 00:00:00' for none).

CREATE TABLE IF NOT EXISTS UserProfile (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    CompanyNumber        TEXT     NULL,
    NameFirst            TEXT     NOT NULL DEFAULT '',
    NameMiddle           TEXT     NOT NULL DEFAULT '',
    NameLast             TEXT     NOT NULL DEFAULT '',
    OfficeName           TEXT     NOT NULL DEFAULT '',
    OfficeAddress        TEXT     NOT NULL DEFAULT '',
    OfficeAddress2       TEXT     NOT NULL DEFAULT '',
    OfficeCity           TEXT     NOT NULL DEFAULT '',
    OfficeStateCode      TEXT     NOT NULL DEFAULT '',
    OfficeCountry        TEXT     NOT NULL DEFAULT '',
    OfficeZip            TEXT     NOT NULL DEFAULT '',
    OfficePhone          TEXT     NOT NULL DEFAULT '',
    OfficeEMail          TEXT     NOT NULL DEFAULT '',
    LicenseNumber        TEXT     NOT NULL DEFAULT '',
    ProducerNumber       TEXT     NULL,
    CompanyList          TEXT     NULL,
    LicenseList          TEXT     NULL,
    CertifyList          TEXT     NULL,
    ServiceList          TEXT     NULL,
    OfficeStateName      TEXT     NOT NULL DEFAULT '',
    CompanyName          TEXT     NOT NULL DEFAULT '',
    CompanyAddress       TEXT     NOT NULL DEFAULT '',
    CompanyAddress2      TEXT     NOT NULL DEFAULT '',
    CompanyCity          TEXT     NOT NULL DEFAULT '',
    CompanyStateCode     TEXT     NOT NULL DEFAULT '',
    CompanyStateName     TEXT     NOT NULL DEFAULT '',
    CompanyCountry       TEXT     NOT NULL DEFAULT '',
    CompanyZip           TEXT     NOT NULL DEFAULT '',
    CompanyPhone         TEXT     NOT NULL DEFAULT '',
    CompanyEMail         TEXT     NOT NULL DEFAULT '',
    Stats                TEXT     NOT NULL DEFAULT '',
    Reseller             TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_UserProfile_Parent ON UserProfile (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Alias (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    NameFirst            TEXT     NOT NULL DEFAULT '',
    NameMiddle           TEXT     NOT NULL DEFAULT '',
    NameLast             TEXT     NOT NULL DEFAULT '',
    OfficePhone          TEXT     NOT NULL DEFAULT '',
    OfficeEMail          TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Alias_Parent ON Alias (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Provider (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    CompanyName          TEXT     NOT NULL DEFAULT '',
    CompanyAddress       TEXT     NOT NULL DEFAULT '',
    CompanyAddress2      TEXT     NOT NULL DEFAULT '',
    CompanyCity          TEXT     NOT NULL DEFAULT '',
    CompanyStateCode     TEXT     NOT NULL DEFAULT '',
    CompanyStateName     TEXT     NOT NULL DEFAULT '',
    CompanyCountry       TEXT     NOT NULL DEFAULT '',
    CompanyZip           TEXT     NOT NULL DEFAULT '',
    CompanyPhone         TEXT     NOT NULL DEFAULT '',
    CompanyEMail         TEXT     NOT NULL DEFAULT '',
    CompanyNumber        TEXT     NOT NULL DEFAULT '',
    NameFirst            TEXT     NOT NULL DEFAULT '',
    NameMiddle           TEXT     NOT NULL DEFAULT '',
    NameLast             TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Provider_Parent ON Provider (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Sponsor (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    SponsorNumber        TEXT     NOT NULL DEFAULT '',
    Phone                TEXT     NOT NULL DEFAULT '',
    EMail                TEXT     NOT NULL DEFAULT '',
    SponsorIdentity      INTEGER  NOT NULL DEFAULT 0,
    Address              TEXT     NOT NULL DEFAULT '',
    Address2             TEXT     NOT NULL DEFAULT '',
    City                 TEXT     NOT NULL DEFAULT '',
    StateCode            TEXT     NOT NULL DEFAULT '',
    StateName            TEXT     NOT NULL DEFAULT '',
    Country              TEXT     NOT NULL DEFAULT '',
    Zip                  TEXT     NOT NULL DEFAULT '',
    NameFirst            TEXT     NOT NULL DEFAULT '',
    NameMiddle           TEXT     NOT NULL DEFAULT '',
    NameLast             TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Sponsor_Parent ON Sponsor (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Household (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Family               TEXT     NOT NULL DEFAULT '',
    Stats                TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Household_Parent ON Household (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Person (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Relationship         INTEGER  NOT NULL DEFAULT 0,
    Age                  INTEGER  NOT NULL DEFAULT 0,
    Sex                  INTEGER  NOT NULL DEFAULT 0,
    NameLast             TEXT     NOT NULL DEFAULT '',
    NameFirst            TEXT     NOT NULL DEFAULT '',
    NameMiddle           TEXT     NOT NULL DEFAULT '',
    HasDOB               INTEGER  NOT NULL DEFAULT 0,
    DateBirth            DATETIME NULL,
    LifeExpAge           INTEGER  NOT NULL DEFAULT 0,
    Notes                TEXT     NOT NULL DEFAULT '',
    Photo                TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Person_Parent ON Person (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Address (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Type                 TEXT     NOT NULL DEFAULT '',
    Address              TEXT     NOT NULL DEFAULT '',
    IsPrimary            INTEGER  NOT NULL DEFAULT 0,  -- bool,
    Address2             TEXT     NOT NULL DEFAULT '',
    City                 TEXT     NOT NULL DEFAULT '',
    StateCode            TEXT     NOT NULL DEFAULT '',
    StateName            TEXT     NOT NULL DEFAULT '',
    Country              TEXT     NOT NULL DEFAULT '',
    Zip                  TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Address_Parent ON Address (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Phone (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Type                 TEXT     NOT NULL DEFAULT '',
    MyNumberNormal       TEXT     NOT NULL DEFAULT '',
    IsPrimary            INTEGER  NOT NULL DEFAULT 0,  -- bool,
    MyNumber             TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Phone_Parent ON Phone (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS EMail (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Address              TEXT     NOT NULL DEFAULT '',
    IsPrimary            INTEGER  NOT NULL DEFAULT 0  -- bool
);
CREATE INDEX IF NOT EXISTS ix_EMail_Parent ON EMail (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Identification (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Type                 TEXT     NOT NULL DEFAULT '',
    Number               TEXT     NOT NULL DEFAULT '',
    IsPrimary            INTEGER  NOT NULL DEFAULT 0  -- bool
);
CREATE INDEX IF NOT EXISTS ix_Identification_Parent ON Identification (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Illustration (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Comment              TEXT     NOT NULL DEFAULT '',
    DateActivity         DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    SourceFunds          TEXT     NOT NULL DEFAULT '',
    DataIn               TEXT     NOT NULL DEFAULT '',
    DataOut              TEXT     NOT NULL DEFAULT '',
    DataOptPrint         TEXT     NOT NULL DEFAULT '',
    TheCanvas            TEXT     NOT NULL DEFAULT '',
    TheGraphs            TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Illustration_Parent ON Illustration (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Application (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    FormData             TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Application_Parent ON Application (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Contract (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Type                 TEXT     NOT NULL DEFAULT '',
    Class                INTEGER  NOT NULL DEFAULT 0,
    CurrencyCode         TEXT     NOT NULL DEFAULT '',
    PolicyIdentity       INTEGER  NOT NULL DEFAULT 0,
    PolicyNumber         TEXT     NOT NULL DEFAULT '',
    DateOpened           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    OpenedBy             TEXT     NOT NULL DEFAULT '',
    PendingIssue         INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DatePendingIssue     DATETIME NULL,
    LogIssue             TEXT     NOT NULL DEFAULT '',
    IsIssued             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateIssued           DATETIME NULL,
    IssuedBy             TEXT     NOT NULL DEFAULT '',
    IsClosed             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateClosed           DATETIME NULL,
    ClosedBy             TEXT     NOT NULL DEFAULT '',
    ClosedReason         TEXT     NOT NULL DEFAULT '',
    ClosedCode           INTEGER  NOT NULL DEFAULT 0,
    PendingReinstate     INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DatePendingReinstate DATETIME NULL,
    LogReinstate         TEXT     NOT NULL DEFAULT '',
    IsSigned             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    CompanyIndex         TEXT     NOT NULL DEFAULT '',
    CompanyName          TEXT     NOT NULL DEFAULT '',
    ProductIndex         TEXT     NOT NULL DEFAULT '',
    ProductName          TEXT     NOT NULL DEFAULT '',
    BillDate             DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    BillMode             INTEGER  NOT NULL DEFAULT 0,
    BillAmount           DECIMAL  NOT NULL DEFAULT 0,
    NotifyLetter         INTEGER  NOT NULL DEFAULT 0,  -- bool,
    NotifyPhone          INTEGER  NOT NULL DEFAULT 0,  -- bool,
    NotifyEMail          INTEGER  NOT NULL DEFAULT 0,  -- bool,
    CommissionList       TEXT     NOT NULL DEFAULT '',
    DataPerson           TEXT     NOT NULL DEFAULT '',
    DataBeneficiary      TEXT     NOT NULL DEFAULT '',
    DataContract         TEXT     NOT NULL DEFAULT '',
    DateBillTo           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    DatePaidTo           DATETIME NULL,
    DateRebate           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    Total                DECIMAL  NOT NULL DEFAULT 0,
    TheCanvas            TEXT     NOT NULL DEFAULT '',
    Stats                TEXT     NOT NULL DEFAULT '',
    HasSponsor           INTEGER  NOT NULL DEFAULT 0  -- bool
);
CREATE INDEX IF NOT EXISTS ix_Contract_Parent ON Contract (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Account (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    Type                 INTEGER  NOT NULL DEFAULT 0,
    Name                 TEXT     NOT NULL DEFAULT '',
    DatePaidTo           DATETIME NULL,
    DueDate              DATETIME NULL,
    DueBalance           DECIMAL  NOT NULL DEFAULT 0,
    DuePayment           DECIMAL  NOT NULL DEFAULT 0,
    DataFixed            TEXT     NOT NULL DEFAULT '',
    LoanMode             INTEGER  NOT NULL DEFAULT 0,
    HasRate              INTEGER  NOT NULL DEFAULT 0,
    Class                INTEGER  NOT NULL DEFAULT 0,
    Total                DECIMAL  NOT NULL DEFAULT 0,
    Stats                TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Account_Parent ON Account (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS TransItem (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    TransIdentity        INTEGER  NOT NULL DEFAULT 0,
    TransNumber          TEXT     NOT NULL DEFAULT '',
    DateCreated          DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    CreatedBy            TEXT     NOT NULL DEFAULT '',
    IsAuto               INTEGER  NOT NULL DEFAULT 0,  -- bool,
    AutoAction           INTEGER  NOT NULL DEFAULT 0,
    IsPosted             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DatePosted           DATETIME NULL,
    PostedBy             TEXT     NOT NULL DEFAULT '',
    IsPaid               INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DatePaid             DATETIME NULL,
    LinkNumber           TEXT     NOT NULL DEFAULT '',
    Class                INTEGER  NOT NULL DEFAULT 0,
    PeriodDateFrom       DATETIME NULL,
    PeriodDateTo         DATETIME NULL,
    DebitList            TEXT     NULL,
    Method               INTEGER  NOT NULL DEFAULT 0,
    BankName             TEXT     NOT NULL DEFAULT '',
    BankRouting          TEXT     NOT NULL DEFAULT '',
    AccountNumber        TEXT     NOT NULL DEFAULT '',
    CheckNumber          TEXT     NOT NULL DEFAULT '',
    CardType             TEXT     NOT NULL DEFAULT '',
    CardNumber           TEXT     NOT NULL DEFAULT '',
    CardDateExpire       DATETIME NULL,
    CardName             TEXT     NOT NULL DEFAULT '',
    CardSecurity         TEXT     NOT NULL DEFAULT '',
    DataCardholder       TEXT     NOT NULL DEFAULT '',
    LotteryNumber        TEXT     NOT NULL DEFAULT '',
    DateReceived         DATETIME NULL,
    ReceivedAt           TEXT     NOT NULL DEFAULT '',
    CashierTable         TEXT     NOT NULL DEFAULT '',
    CashierGuid          TEXT     NOT NULL DEFAULT '',
    CashierName          TEXT     NOT NULL DEFAULT '',
    ClearedState         INTEGER  NOT NULL DEFAULT 0,
    DateCleared          DATETIME NULL,
    ClearedBy            TEXT     NOT NULL DEFAULT '',
    ClearedNumber        TEXT     NOT NULL DEFAULT '',
    ClearedReason        TEXT     NOT NULL DEFAULT '',
    ClearedCapture       TEXT     NOT NULL DEFAULT '',
    DataFixed            TEXT     NOT NULL DEFAULT '',
    Description          TEXT     NOT NULL DEFAULT '',
    FeeType              TEXT     NOT NULL DEFAULT '',
    FeeReference         TEXT     NOT NULL DEFAULT '',
    Ledger               TEXT     NOT NULL DEFAULT '',
    Amount               DECIMAL  NOT NULL DEFAULT 0,
    Net                  DECIMAL  NOT NULL DEFAULT 0,
    DataExchange         TEXT     NOT NULL DEFAULT '',
    Notification         TEXT     NOT NULL DEFAULT '',
    TheCanvas            TEXT     NOT NULL DEFAULT '',
    SponsorNumber        TEXT     NOT NULL DEFAULT '',
    DataStatement        TEXT     NOT NULL DEFAULT '',
    ResNumber            TEXT     NOT NULL DEFAULT '',
    StatementList        TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_TransItem_Parent ON TransItem (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Rebate (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    RebateIdentity       INTEGER  NOT NULL DEFAULT 0,
    RebateNumber         TEXT     NOT NULL DEFAULT '',
    IsAuto               INTEGER  NOT NULL DEFAULT 0,  -- bool,
    Type                 TEXT     NOT NULL DEFAULT '',
    Name                 TEXT     NOT NULL DEFAULT '',
    DateRebate           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    Ledger               TEXT     NOT NULL DEFAULT '',
    Amount               DECIMAL  NOT NULL DEFAULT 0,
    DateOpened           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    IsClosed             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateClosed           DATETIME NULL,
    Notification         TEXT     NOT NULL DEFAULT '',
    TheCanvas            TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Rebate_Parent ON Rebate (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS ServiceForm (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    DateCreated          DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    CreatedBy            TEXT     NOT NULL DEFAULT '',
    IsApproved           INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateApproved         DATETIME NULL,
    ApprovedBy           TEXT     NOT NULL DEFAULT '',
    DateTarget           DATETIME NULL,
    IsProcessed          INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateProcessed        DATETIME NULL,
    ProcessedBy          TEXT     NOT NULL DEFAULT '',
    FormName             TEXT     NOT NULL DEFAULT '',
    FormVersion          TEXT     NOT NULL DEFAULT '',
    FormTitle            TEXT     NOT NULL DEFAULT '',
    FormData             TEXT     NOT NULL DEFAULT '',
    FormState            INTEGER  NOT NULL DEFAULT 0  -- bool
);
CREATE INDEX IF NOT EXISTS ix_ServiceForm_Parent ON ServiceForm (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS RateEntry (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    TheDate              DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    TheRate              TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_RateEntry_Parent ON RateEntry (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Reservation (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    DateReserved         DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    ResIdentity          INTEGER  NOT NULL DEFAULT 0,
    ResNumber            TEXT     NOT NULL DEFAULT '',
    DataPerson           TEXT     NOT NULL DEFAULT '',
    DataProduct          TEXT     NOT NULL DEFAULT '',
    DataIn               TEXT     NOT NULL DEFAULT '',
    DataPayment          TEXT     NOT NULL DEFAULT '',
    DateClosed           DATETIME NULL,
    DataRefund           TEXT     NOT NULL DEFAULT '',
    PolicyNumber         TEXT     NOT NULL DEFAULT '',
    TransNumber          TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Reservation_Parent ON Reservation (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS GroupPayment (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    DateReceived         DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    MemberList           TEXT     NOT NULL DEFAULT '',
    Method               INTEGER  NOT NULL DEFAULT 0,
    CheckNumber          TEXT     NOT NULL DEFAULT '',
    CardType             TEXT     NOT NULL DEFAULT '',
    CardNumber           TEXT     NOT NULL DEFAULT '',
    Amount               DECIMAL  NOT NULL DEFAULT 0,
    CashierGuid          TEXT     NOT NULL DEFAULT '',
    CashierName          TEXT     NOT NULL DEFAULT '',
    CurrencyCode         TEXT     NOT NULL DEFAULT '',
    CashierTable         TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_GroupPayment_Parent ON GroupPayment (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS Claim (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    ClaimIdentity        INTEGER  NOT NULL DEFAULT 0,
    ClaimNumber          TEXT     NOT NULL DEFAULT '',
    DateOpened           DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    OpenedBy             TEXT     NOT NULL DEFAULT '',
    IsClosed             INTEGER  NOT NULL DEFAULT 0,  -- bool,
    DateClosed           DATETIME NULL,
    ClosedBy             TEXT     NOT NULL DEFAULT '',
    ClosedReason         TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_Claim_Parent ON Claim (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS CreditCard (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    CardType             TEXT     NOT NULL DEFAULT '',
    CardNumber           TEXT     NOT NULL DEFAULT '',
    CardDateExpire       DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    CardName             TEXT     NOT NULL DEFAULT '',
    CardSecurity         TEXT     NOT NULL DEFAULT '',
    DataCardholder       TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_CreditCard_Parent ON CreditCard (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS NotifyEvent (
    MyGuid       TEXT    NOT NULL PRIMARY KEY,
    ParentGuid   TEXT    NULL,
    ParentTable  TEXT    NULL,
    IsDeleted    INTEGER NOT NULL DEFAULT 0,
    Extension    TEXT    NOT NULL DEFAULT '',
    Node         TEXT    NOT NULL DEFAULT '',
    LogBook      TEXT    NOT NULL DEFAULT '',
    DateEvent            DATETIME NOT NULL DEFAULT '0001-01-01 00:00:00',
    Type                 TEXT     NOT NULL DEFAULT '',
    EventReason          TEXT     NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS ix_NotifyEvent_Parent ON NotifyEvent (ParentGuid, IsDeleted);

CREATE TABLE IF NOT EXISTS SysNotes (
    Name         TEXT    NOT NULL PRIMARY KEY,
    Notes        TEXT    NOT NULL DEFAULT ''
);
