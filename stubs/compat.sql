-- Part of the Oracle stand-in: the Oracle built-ins and dictionary views that the DAOs use and
-- MariaDB lacks, written in MariaDB's own syntax. Loaded by stubs/start-db.sh after the schema.
SET sql_mode = '';
DELIMITER //
-- regexp_like(s, p): whether s matches p, case-sensitive as in Oracle.
CREATE FUNCTION regexp_like(s TEXT CHARACTER SET utf8mb4, p TEXT CHARACTER SET utf8mb4) RETURNS INT DETERMINISTIC
    RETURN (s COLLATE utf8mb4_bin) REGEXP p //
CREATE FUNCTION to_number(x DOUBLE) RETURNS DOUBLE DETERMINISTIC
    RETURN x //
DELIMITER ;
-- Oracle's tablespace dictionary views, as plain tables.
CREATE TABLE dba_data_files (tablespace_name VARCHAR(30), bytes DECIMAL(20));
CREATE TABLE dba_free_space (tablespace_name VARCHAR(30), bytes DECIMAL(20));
-- Stands in for the gateway, which is not part of this project: it makes the per-day tables
-- LG_SM_yyyyMMdd (messages sent) and LG_RM_yyyyMMdd (their status reports) each day. A caller
-- makes a day's pair with CALL gw_day_tables('20261213'). Created in Oracle mode, for Oracle's types.
SET sql_mode = 'ORACLE';
DELIMITER //
CREATE PROCEDURE gw_day_tables(d VARCHAR2) AS
BEGIN
    EXECUTE IMMEDIATE 'CREATE TABLE LG_SM_' || d || ' (AP_MID VARCHAR2(64), OP_MID VARCHAR2(64), AP_ID NUMBER(10), OP_ID NUMBER(10), ' ||
        'SP_ID VARCHAR2(64), CLIENT_ID VARCHAR2(64), EXT_NO VARCHAR2(64), ACCESS_CODE VARCHAR2(64), MOBILE VARCHAR2(64), ' ||
        'PK_TOTAL NUMBER(10), PK_NUMBER NUMBER(10), TPPID NUMBER(10), TPUDHI NUMBER(10), PRIORITY NUMBER(10), RD_FLAG NUMBER(10), ' ||
        'MSG_FORMAT NUMBER(10), MSG_LENGTH NUMBER(10), MSG_CONTENT VARCHAR2(4000), AP_RESULT NUMBER(10), AP_SUBMIT_TIME DATE, ' ||
        'OP_RESULT NUMBER(10), OP_SUBMIT_TIME DATE, OP_DELIVER_TIME DATE, STAT VARCHAR2(32), AP_FEE_COUNT NUMBER(10), ' ||
        'OP_FEE_COUNT NUMBER(10), STATUS NUMBER(10), RESENDSTATUS NUMBER(10), RESENDFLAG NUMBER(10))';
    EXECUTE IMMEDIATE 'CREATE TABLE LG_RM_' || d || ' (AP_MID VARCHAR2(64), OP_MID VARCHAR2(64), AP_ID NUMBER(10), OP_ID NUMBER(10), ' ||
        'SP_ID VARCHAR2(64), CLIENT_ID VARCHAR2(64), ACCESS_CODE VARCHAR2(64), MOBILE VARCHAR2(64), STAT VARCHAR2(32), ' ||
        'SUBMIT_TIME VARCHAR2(32), DONE_TIME VARCHAR2(32), REPORT_TIME DATE, EXT_MSG VARCHAR2(1000))';
END;
//
DELIMITER ;
