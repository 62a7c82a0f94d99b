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
