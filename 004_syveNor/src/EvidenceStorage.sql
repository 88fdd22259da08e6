CREATE TABLE IF NOT EXISTS EvidenceStorage (
    UserId TEXT,
    FilePathName TEXT
);

CREATE TABLE IF NOT EXISTS EvidenceStorage_SyncingStatus (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ZIPFileName TEXT,
    LastSyncedDateTime TEXT,
    RetryCount INTEGER,
    LastRetryDateTime TEXT,
    Status INTEGER,
    UserId TEXT
);
