CREATE TABLE AppLog (Id INT IDENTITY(1,1) PRIMARY KEY, LogDate DATETIME2 NOT NULL, LogLevel NVARCHAR(10) NOT NULL, UserName NVARCHAR(256), Message NVARCHAR(MAX));
GO
CREATE PROCEDURE spinsert_AppLog @LogDate DATETIME2, @LogLevel NVARCHAR(10), @UserName NVARCHAR(256), @Message NVARCHAR(MAX)
AS INSERT INTO AppLog (LogDate, LogLevel, UserName, Message) VALUES (@LogDate, @LogLevel, @UserName, @Message);
GO
