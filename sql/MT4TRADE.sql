CREATE DATABASE MT4TRADE
GO
USE MT4TRADE
GO
CREATE TABLE MT4TICK (Symbol varchar(12), DateTime bigint, Ask float, Bid float)
GO
CREATE PROCEDURE YZ_MT4_TICK @RetCode int OUTPUT, @psSymbol varchar(12), @piDateTime bigint, @pdAsk float, @pdBid float
AS
INSERT INTO MT4TICK VALUES (@psSymbol, @piDateTime, @pdAsk, @pdBid)
SET @RetCode = @@ERROR
GO
