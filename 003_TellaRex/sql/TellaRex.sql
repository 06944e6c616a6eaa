-- Tables of TellaRex (Storage/MainStorageSql.cs), for the SQLite publisher database that stands in
-- for the central server. GUIDs are 16-byte blobs in the byte order of Guid.ToByteArray(), dates
-- are ISO text, as Mono.Data.Sqlite binds them. NAME and FIRSTNAME compare without case.

create table TELROMEX_USER (
	USERID uniqueidentifier not null primary key,
	NAME nvarchar(100) collate nocase not null,
	FIRSTNAME nvarchar(100) collate nocase not null,
	PASSWORD nvarchar(100) not null,
	INDATE datetime null,
	OUTDATE datetime null);

create table TELROMEX_APPOINTMENT (
	APPOINTMENTID uniqueidentifier not null primary key,
	SUBJECT nvarchar(255) not null,
	DATETIME datetime not null,
	DURATION int not null,
	CATEGORY nvarchar(100) not null,
	PLACE nvarchar(255) not null);

create table TELROMEX_APPOINTMENT_USER (
	APPOINTMENTID uniqueidentifier not null,
	USERID uniqueidentifier not null,
	LEAD nchar(1) not null,
	STATUS int not null,
	primary key (APPOINTMENTID, USERID));
