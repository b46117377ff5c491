-- Setup for the SQL Server stand-in (stubs/SqlServer), run as MariaDB's root: mariadb < stubs/SqlServer/setup.sql
-- (it may run again). It makes the login for tries (sqlbuddy / sqlbuddy), the databases master and tempdb, and in master
-- SQL Server's documented catalog procedures that the program and the SQLDMO stand-in call, with SQL Server's parameter
-- names (without '@': MariaDB parameters have none; the stand-in matches '@name' to 'name') and result columns.
-- Parameters the caller leaves out arrive as NULL, which means the documented default. Each procedure answers for the
-- caller's current database, which the stand-in puts in @caller_db before the CALL (a routine runs in its own database).
-- Owners: MariaDB has none, so objects are 'dbo', master's sp_/xp_ procedures 'sys' (listed in every database, as SQL
-- Server lists its system procedures), information_schema's views 'INFORMATION_SCHEMA' (TABLE_TYPE 'SYSTEM TABLE').
-- Result columns get SQL Server's types (smallint, int, tinyint) through a typed temporary table.

CREATE USER IF NOT EXISTS 'sqlbuddy'@'127.0.0.1' IDENTIFIED BY 'sqlbuddy';
CREATE USER IF NOT EXISTS 'sqlbuddy'@'localhost' IDENTIFIED BY 'sqlbuddy';
ALTER USER 'sqlbuddy'@'127.0.0.1' IDENTIFIED BY 'sqlbuddy';
ALTER USER 'sqlbuddy'@'localhost' IDENTIFIED BY 'sqlbuddy';
GRANT ALL PRIVILEGES ON *.* TO 'sqlbuddy'@'127.0.0.1';
GRANT ALL PRIVILEGES ON *.* TO 'sqlbuddy'@'localhost';
CREATE DATABASE IF NOT EXISTS master;
CREATE DATABASE IF NOT EXISTS tempdb;
USE master;
SET SESSION sql_mode = '';

-- MariaDB's type names (information_schema DATA_TYPE) mapped to SQL Server's: name, ODBC type (ODBC 2), SS_DATA_TYPE
-- (not null / nullable), and PRECISION, LENGTH, SCALE, RADIX where they do not come from the column itself.
CREATE OR REPLACE TABLE spt_datatype_info (mdb_type VARCHAR(32) PRIMARY KEY, type_name VARCHAR(32), data_type SMALLINT,
	ss_type TINYINT UNSIGNED, ss_type_null TINYINT UNSIGNED, prec INT, len INT, scale SMALLINT, radix SMALLINT);
INSERT INTO spt_datatype_info VALUES
	('tinyint', 'tinyint', -6, 48, 38, 3, 1, 0, 10), ('smallint', 'smallint', 5, 52, 38, 5, 2, 0, 10),
	('year', 'smallint', 5, 52, 38, 5, 2, 0, 10), ('mediumint', 'int', 4, 56, 38, 10, 4, 0, 10),
	('int', 'int', 4, 56, 38, 10, 4, 0, 10), ('bigint', 'bigint', -5, 127, 38, 19, 8, 0, 10),
	('decimal', 'decimal', 3, 106, 106, NULL, NULL, NULL, 10), ('float', 'real', 7, 59, 109, 7, 4, NULL, 10),
	('double', 'float', 6, 62, 109, 15, 8, NULL, 10), ('bit', 'bit', -7, 50, 104, 1, 1, 0, NULL),
	('char', 'char', 1, 47, 39, NULL, NULL, NULL, NULL), ('varchar', 'varchar', 12, 39, 39, NULL, NULL, NULL, NULL),
	('enum', 'varchar', 12, 39, 39, NULL, NULL, NULL, NULL), ('set', 'varchar', 12, 39, 39, NULL, NULL, NULL, NULL),
	('tinytext', 'text', -1, 35, 35, 2147483647, 2147483647, NULL, NULL), ('text', 'text', -1, 35, 35, 2147483647, 2147483647, NULL, NULL),
	('mediumtext', 'text', -1, 35, 35, 2147483647, 2147483647, NULL, NULL), ('longtext', 'text', -1, 35, 35, 2147483647, 2147483647, NULL, NULL),
	('binary', 'binary', -2, 45, 37, NULL, NULL, NULL, NULL), ('varbinary', 'varbinary', -3, 37, 37, NULL, NULL, NULL, NULL),
	('tinyblob', 'image', -4, 34, 34, 2147483647, 2147483647, NULL, NULL), ('blob', 'image', -4, 34, 34, 2147483647, 2147483647, NULL, NULL),
	('mediumblob', 'image', -4, 34, 34, 2147483647, 2147483647, NULL, NULL), ('longblob', 'image', -4, 34, 34, 2147483647, 2147483647, NULL, NULL),
	('datetime', 'datetime', 11, 61, 111, 23, 16, 3, NULL), ('timestamp', 'datetime', 11, 61, 111, 23, 16, 3, NULL),
	('date', 'date', 9, 0, 0, 10, 6, NULL, NULL), ('time', 'time', 10, 0, 0, 16, 10, 7, NULL),
	('uuid', 'uniqueidentifier', -11, 0, 0, 36, 16, NULL, NULL);

DELIMITER //

-- sp_databases: DATABASE_NAME, DATABASE_SIZE (KB), REMARKS; MariaDB's own schemas are left out.
CREATE OR REPLACE PROCEDURE sp_databases() SQL SECURITY INVOKER
BEGIN
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (DATABASE_NAME VARCHAR(128), DATABASE_SIZE INT, REMARKS VARCHAR(254))
		SELECT s.SCHEMA_NAME AS DATABASE_NAME, COALESCE(SUM(t.DATA_LENGTH + t.INDEX_LENGTH), 0) DIV 1024 AS DATABASE_SIZE, NULL AS REMARKS
		FROM information_schema.SCHEMATA s LEFT JOIN information_schema.TABLES t ON t.TABLE_SCHEMA = s.SCHEMA_NAME
		WHERE s.SCHEMA_NAME NOT IN ('information_schema', 'performance_schema', 'mysql', 'sys')
		GROUP BY s.SCHEMA_NAME;
	SELECT * FROM sb_result r ORDER BY r.DATABASE_NAME;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_tables @table_name, @table_owner, @table_qualifier, @table_type ("'TABLE','VIEW','SYSTEM TABLE'"), @fUsePattern:
-- TABLE_QUALIFIER, TABLE_OWNER, TABLE_NAME, TABLE_TYPE, REMARKS.
CREATE OR REPLACE PROCEDURE sp_tables(IN table_name VARCHAR(384), IN table_owner VARCHAR(384), IN table_qualifier VARCHAR(384),
	IN table_type VARCHAR(100), IN fUsePattern TINYINT) SQL SECURITY INVOKER
BEGIN
	DECLARE db VARCHAR(128) DEFAULT COALESCE(table_qualifier, @caller_db, 'master');
	DECLARE types VARCHAR(100) DEFAULT REPLACE(REPLACE(REPLACE(table_type, '''', ''), '"', ''), ', ', ',');
	DECLARE pat TINYINT DEFAULT COALESCE(fUsePattern, 1);
	SELECT * FROM (SELECT db AS TABLE_QUALIFIER, IF(t.TABLE_SCHEMA = 'information_schema', 'INFORMATION_SCHEMA', 'dbo') AS TABLE_OWNER,
			t.TABLE_NAME AS TABLE_NAME, CASE t.TABLE_TYPE WHEN 'VIEW' THEN 'VIEW' WHEN 'SYSTEM VIEW' THEN 'SYSTEM TABLE' ELSE 'TABLE' END AS TABLE_TYPE,
			CAST(NULL AS CHAR(254)) AS REMARKS
		FROM information_schema.TABLES t WHERE t.TABLE_SCHEMA IN (db, 'information_schema')) r
	WHERE (table_name IS NULL OR IF(pat, r.TABLE_NAME LIKE table_name, r.TABLE_NAME = table_name))
		AND (table_owner IS NULL OR IF(pat, r.TABLE_OWNER LIKE table_owner, r.TABLE_OWNER = table_owner))
		AND (types IS NULL OR FIND_IN_SET(r.TABLE_TYPE, types) > 0)
	ORDER BY r.TABLE_TYPE, r.TABLE_QUALIFIER, r.TABLE_OWNER, r.TABLE_NAME;
END//

-- sp_columns @table_name, @table_owner, @table_qualifier, @column_name, @ODBCVer: TABLE_QUALIFIER, TABLE_OWNER, TABLE_NAME,
-- COLUMN_NAME, DATA_TYPE, TYPE_NAME ('int identity' for an auto-increment column), PRECISION, LENGTH, SCALE, RADIX,
-- NULLABLE, REMARKS, COLUMN_DEF, SQL_DATA_TYPE, SQL_DATETIME_SUB, CHAR_OCTET_LENGTH, ORDINAL_POSITION, IS_NULLABLE, SS_DATA_TYPE.
CREATE OR REPLACE PROCEDURE sp_columns(IN table_name VARCHAR(384), IN table_owner VARCHAR(384), IN table_qualifier VARCHAR(384),
	IN column_name VARCHAR(384), IN ODBCVer INT) SQL SECURITY INVOKER
BEGIN
	DECLARE db VARCHAR(128) DEFAULT COALESCE(table_qualifier, @caller_db, 'master');
	DECLARE sch VARCHAR(128) DEFAULT IF(table_owner = 'INFORMATION_SCHEMA', 'information_schema', db);
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (TABLE_QUALIFIER VARCHAR(128), TABLE_OWNER VARCHAR(128), TABLE_NAME VARCHAR(128),
		COLUMN_NAME VARCHAR(128), DATA_TYPE SMALLINT, TYPE_NAME VARCHAR(128), `PRECISION` INT, LENGTH INT, SCALE SMALLINT,
		RADIX SMALLINT, NULLABLE SMALLINT, REMARKS VARCHAR(254), COLUMN_DEF VARCHAR(4000), SQL_DATA_TYPE SMALLINT,
		SQL_DATETIME_SUB SMALLINT, CHAR_OCTET_LENGTH INT, ORDINAL_POSITION INT, IS_NULLABLE VARCHAR(254), SS_DATA_TYPE TINYINT UNSIGNED)
		SELECT db AS TABLE_QUALIFIER, IF(sch = 'information_schema', 'INFORMATION_SCHEMA', 'dbo') AS TABLE_OWNER, c.TABLE_NAME AS TABLE_NAME,
			c.COLUMN_NAME AS COLUMN_NAME, COALESCE(m.data_type, 12) AS DATA_TYPE,
			CONCAT(COALESCE(m.type_name, c.DATA_TYPE), IF(c.EXTRA LIKE '%auto_increment%', ' identity', '')) AS TYPE_NAME,
			LEAST(COALESCE(m.prec, c.NUMERIC_PRECISION, c.CHARACTER_MAXIMUM_LENGTH), 2147483647) AS `PRECISION`,
			LEAST(COALESCE(m.len, c.NUMERIC_PRECISION + 2, c.CHARACTER_MAXIMUM_LENGTH), 2147483647) AS LENGTH,
			COALESCE(m.scale, c.NUMERIC_SCALE) AS SCALE, m.radix AS RADIX, c.IS_NULLABLE = 'YES' AS NULLABLE, NULL AS REMARKS,
			IF(c.COLUMN_DEFAULT IS NULL OR c.COLUMN_DEFAULT = 'NULL', NULL, CONCAT('(', c.COLUMN_DEFAULT, ')')) AS COLUMN_DEF,
			IF(m.data_type = 11, 9, COALESCE(m.data_type, 12)) AS SQL_DATA_TYPE, IF(m.data_type = 11, 3, NULL) AS SQL_DATETIME_SUB,
			IF(c.CHARACTER_MAXIMUM_LENGTH IS NULL, NULL, LEAST(COALESCE(m.len, c.CHARACTER_MAXIMUM_LENGTH), 2147483647)) AS CHAR_OCTET_LENGTH,
			c.ORDINAL_POSITION AS ORDINAL_POSITION, c.IS_NULLABLE AS IS_NULLABLE,
			IF(c.IS_NULLABLE = 'YES', m.ss_type_null, m.ss_type) AS SS_DATA_TYPE
		FROM information_schema.COLUMNS c LEFT JOIN spt_datatype_info m ON m.mdb_type = c.DATA_TYPE
		WHERE c.TABLE_SCHEMA = sch AND c.TABLE_NAME LIKE table_name AND (column_name IS NULL OR c.COLUMN_NAME LIKE column_name)
			AND (table_owner IS NULL OR IF(sch = 'information_schema', 'INFORMATION_SCHEMA', 'dbo') LIKE table_owner);
	SELECT * FROM sb_result r ORDER BY r.TABLE_QUALIFIER, r.TABLE_OWNER, r.TABLE_NAME, r.ORDINAL_POSITION;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_pkeys @table_name, @table_owner, @table_qualifier: TABLE_QUALIFIER, TABLE_OWNER, TABLE_NAME, COLUMN_NAME, KEY_SEQ,
-- PK_NAME (MariaDB names every primary key PRIMARY).
CREATE OR REPLACE PROCEDURE sp_pkeys(IN table_name VARCHAR(384), IN table_owner VARCHAR(384), IN table_qualifier VARCHAR(384)) SQL SECURITY INVOKER
BEGIN
	DECLARE db VARCHAR(128) DEFAULT COALESCE(table_qualifier, @caller_db, 'master');
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (TABLE_QUALIFIER VARCHAR(128), TABLE_OWNER VARCHAR(128), TABLE_NAME VARCHAR(128),
		COLUMN_NAME VARCHAR(128), KEY_SEQ SMALLINT, PK_NAME VARCHAR(128))
		SELECT db AS TABLE_QUALIFIER, 'dbo' AS TABLE_OWNER, k.TABLE_NAME AS TABLE_NAME, k.COLUMN_NAME AS COLUMN_NAME,
			k.ORDINAL_POSITION AS KEY_SEQ, k.CONSTRAINT_NAME AS PK_NAME
		FROM information_schema.KEY_COLUMN_USAGE k
		WHERE k.TABLE_SCHEMA = db AND k.TABLE_NAME = table_name AND k.CONSTRAINT_NAME = 'PRIMARY' AND COALESCE(table_owner, 'dbo') = 'dbo';
	SELECT * FROM sb_result r ORDER BY r.TABLE_QUALIFIER, r.TABLE_OWNER, r.TABLE_NAME, r.KEY_SEQ;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_fkeys @pktable_name, @pktable_owner, @pktable_qualifier, @fktable_name, @fktable_owner, @fktable_qualifier:
-- PKTABLE_QUALIFIER, PKTABLE_OWNER, PKTABLE_NAME, PKCOLUMN_NAME, FKTABLE_QUALIFIER, FKTABLE_OWNER, FKTABLE_NAME,
-- FKCOLUMN_NAME, KEY_SEQ, UPDATE_RULE, DELETE_RULE (0 CASCADE, 1 NO ACTION, 2 SET NULL, 3 SET DEFAULT), FK_NAME, PK_NAME.
CREATE OR REPLACE PROCEDURE sp_fkeys(IN pktable_name VARCHAR(384), IN pktable_owner VARCHAR(384), IN pktable_qualifier VARCHAR(384),
	IN fktable_name VARCHAR(384), IN fktable_owner VARCHAR(384), IN fktable_qualifier VARCHAR(384)) SQL SECURITY INVOKER
BEGIN
	DECLARE pkdb VARCHAR(128) DEFAULT COALESCE(pktable_qualifier, @caller_db, 'master');
	DECLARE fkdb VARCHAR(128) DEFAULT COALESCE(fktable_qualifier, @caller_db, 'master');
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (PKTABLE_QUALIFIER VARCHAR(128), PKTABLE_OWNER VARCHAR(128), PKTABLE_NAME VARCHAR(128),
		PKCOLUMN_NAME VARCHAR(128), FKTABLE_QUALIFIER VARCHAR(128), FKTABLE_OWNER VARCHAR(128), FKTABLE_NAME VARCHAR(128),
		FKCOLUMN_NAME VARCHAR(128), KEY_SEQ SMALLINT, UPDATE_RULE SMALLINT, DELETE_RULE SMALLINT, FK_NAME VARCHAR(128), PK_NAME VARCHAR(128))
		SELECT k.REFERENCED_TABLE_SCHEMA AS PKTABLE_QUALIFIER, 'dbo' AS PKTABLE_OWNER, k.REFERENCED_TABLE_NAME AS PKTABLE_NAME,
			k.REFERENCED_COLUMN_NAME AS PKCOLUMN_NAME, k.TABLE_SCHEMA AS FKTABLE_QUALIFIER, 'dbo' AS FKTABLE_OWNER,
			k.TABLE_NAME AS FKTABLE_NAME, k.COLUMN_NAME AS FKCOLUMN_NAME, k.ORDINAL_POSITION AS KEY_SEQ,
			CASE rc.UPDATE_RULE WHEN 'CASCADE' THEN 0 WHEN 'SET NULL' THEN 2 WHEN 'SET DEFAULT' THEN 3 ELSE 1 END AS UPDATE_RULE,
			CASE rc.DELETE_RULE WHEN 'CASCADE' THEN 0 WHEN 'SET NULL' THEN 2 WHEN 'SET DEFAULT' THEN 3 ELSE 1 END AS DELETE_RULE,
			k.CONSTRAINT_NAME AS FK_NAME, rc.UNIQUE_CONSTRAINT_NAME AS PK_NAME
		FROM information_schema.KEY_COLUMN_USAGE k JOIN information_schema.REFERENTIAL_CONSTRAINTS rc
			ON rc.CONSTRAINT_SCHEMA = k.CONSTRAINT_SCHEMA AND rc.CONSTRAINT_NAME = k.CONSTRAINT_NAME AND rc.TABLE_NAME = k.TABLE_NAME
		WHERE k.TABLE_SCHEMA = fkdb AND k.REFERENCED_TABLE_NAME IS NOT NULL AND (pktable_name IS NOT NULL OR fktable_name IS NOT NULL)
			AND (pktable_name IS NULL OR (k.REFERENCED_TABLE_SCHEMA = pkdb AND k.REFERENCED_TABLE_NAME = pktable_name))
			AND (fktable_name IS NULL OR k.TABLE_NAME = fktable_name)
			AND COALESCE(pktable_owner, 'dbo') = 'dbo' AND COALESCE(fktable_owner, 'dbo') = 'dbo';
	SELECT * FROM sb_result r ORDER BY r.FKTABLE_QUALIFIER, r.FKTABLE_OWNER, r.FKTABLE_NAME, r.FK_NAME, r.KEY_SEQ;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_stored_procedures @sp_name, @sp_owner, @sp_qualifier, @fUsePattern: PROCEDURE_QUALIFIER, PROCEDURE_OWNER,
-- PROCEDURE_NAME, NUM_INPUT_PARAMS, NUM_OUTPUT_PARAMS, NUM_RESULT_SETS, REMARKS, PROCEDURE_TYPE.
-- As SQL Server documents and does: a procedure's name carries its number ';1', a function's ';0'; NUM_* are
-- "reserved for future use" (-1); PROCEDURE_TYPE "always returns 2" (SQL_PT_FUNCTION), for procedures and functions alike.
CREATE OR REPLACE PROCEDURE sp_stored_procedures(IN sp_name VARCHAR(390), IN sp_owner VARCHAR(384), IN sp_qualifier VARCHAR(384),
	IN fUsePattern TINYINT) SQL SECURITY INVOKER
BEGIN
	DECLARE db VARCHAR(128) DEFAULT COALESCE(sp_qualifier, @caller_db, 'master');
	DECLARE nm VARCHAR(390) DEFAULT SUBSTRING_INDEX(sp_name, ';', 1);
	DECLARE pat TINYINT DEFAULT COALESCE(fUsePattern, 1);
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (PROCEDURE_QUALIFIER VARCHAR(128), PROCEDURE_OWNER VARCHAR(128), PROCEDURE_NAME VARCHAR(134),
		NUM_INPUT_PARAMS INT, NUM_OUTPUT_PARAMS INT, NUM_RESULT_SETS INT, REMARKS VARCHAR(254), PROCEDURE_TYPE SMALLINT)
		SELECT db AS PROCEDURE_QUALIFIER,
			IF(r.ROUTINE_SCHEMA = 'master' AND (r.ROUTINE_NAME LIKE 'sp\_%' OR r.ROUTINE_NAME LIKE 'xp\_%'), 'sys', 'dbo') AS PROCEDURE_OWNER,
			CONCAT(r.ROUTINE_NAME, IF(r.ROUTINE_TYPE = 'PROCEDURE', ';1', ';0')) AS PROCEDURE_NAME,
			-1 AS NUM_INPUT_PARAMS, -1 AS NUM_OUTPUT_PARAMS, -1 AS NUM_RESULT_SETS, NULL AS REMARKS, 2 AS PROCEDURE_TYPE
		FROM information_schema.ROUTINES r
		WHERE (r.ROUTINE_SCHEMA = db OR (r.ROUTINE_SCHEMA = 'master' AND (r.ROUTINE_NAME LIKE 'sp\_%' OR r.ROUTINE_NAME LIKE 'xp\_%')))
			AND (nm IS NULL OR IF(pat, r.ROUTINE_NAME LIKE nm, r.ROUTINE_NAME = nm));
	SELECT * FROM sb_result r WHERE sp_owner IS NULL OR IF(pat, r.PROCEDURE_OWNER LIKE sp_owner, r.PROCEDURE_OWNER = sp_owner)
		ORDER BY r.PROCEDURE_QUALIFIER, r.PROCEDURE_OWNER, r.PROCEDURE_NAME;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_sproc_columns @procedure_name, @procedure_owner, @procedure_qualifier, @column_name, @ODBCVer, @fUsePattern:
-- PROCEDURE_QUALIFIER, PROCEDURE_OWNER, PROCEDURE_NAME (';1' / ';0' as above), COLUMN_NAME ('@name'; '@RETURN_VALUE'),
-- COLUMN_TYPE (1 in, 2 in/out, 4 out, 5 return value), DATA_TYPE, TYPE_NAME, PRECISION, LENGTH, SCALE, RADIX, NULLABLE,
-- REMARKS, COLUMN_DEF, SQL_DATA_TYPE, SQL_DATETIME_SUB, CHAR_OCTET_LENGTH, ORDINAL_POSITION, IS_NULLABLE, SS_DATA_TYPE.
CREATE OR REPLACE PROCEDURE sp_sproc_columns(IN procedure_name VARCHAR(390), IN procedure_owner VARCHAR(384),
	IN procedure_qualifier VARCHAR(384), IN column_name VARCHAR(384), IN ODBCVer INT, IN fUsePattern TINYINT) SQL SECURITY INVOKER
BEGIN
	DECLARE db VARCHAR(128) DEFAULT COALESCE(procedure_qualifier, @caller_db, 'master');
	DECLARE nm VARCHAR(390) DEFAULT SUBSTRING_INDEX(procedure_name, ';', 1);
	DECLARE pat TINYINT DEFAULT COALESCE(fUsePattern, 1);
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (PROCEDURE_QUALIFIER VARCHAR(128), PROCEDURE_OWNER VARCHAR(128), PROCEDURE_NAME VARCHAR(134),
		COLUMN_NAME VARCHAR(128), COLUMN_TYPE SMALLINT, DATA_TYPE SMALLINT, TYPE_NAME VARCHAR(128), `PRECISION` INT, LENGTH INT,
		SCALE SMALLINT, RADIX SMALLINT, NULLABLE SMALLINT, REMARKS VARCHAR(254), COLUMN_DEF VARCHAR(4000), SQL_DATA_TYPE SMALLINT,
		SQL_DATETIME_SUB SMALLINT, CHAR_OCTET_LENGTH INT, ORDINAL_POSITION INT, IS_NULLABLE VARCHAR(254), SS_DATA_TYPE TINYINT UNSIGNED)
		SELECT db AS PROCEDURE_QUALIFIER,
			IF(p.sch = 'master' AND (p.nm LIKE 'sp\_%' OR p.nm LIKE 'xp\_%'), 'sys', 'dbo') AS PROCEDURE_OWNER,
			CONCAT(p.nm, IF(p.rt = 'PROCEDURE', ';1', ';0')) AS PROCEDURE_NAME,
			IF(p.pos = 0, '@RETURN_VALUE', CONCAT('@', p.pn)) AS COLUMN_NAME,
			CASE WHEN p.pos = 0 THEN 5 WHEN p.md = 'OUT' THEN 4 WHEN p.md = 'INOUT' THEN 2 ELSE 1 END AS COLUMN_TYPE,
			COALESCE(m.data_type, 12) AS DATA_TYPE, COALESCE(m.type_name, p.dt) AS TYPE_NAME,
			LEAST(COALESCE(m.prec, p.np, p.cl), 2147483647) AS `PRECISION`, LEAST(COALESCE(m.len, p.np + 2, p.cl), 2147483647) AS LENGTH,
			COALESCE(m.scale, p.ns) AS SCALE, m.radix AS RADIX, 1 AS NULLABLE, NULL AS REMARKS, NULL AS COLUMN_DEF,
			IF(m.data_type = 11, 9, COALESCE(m.data_type, 12)) AS SQL_DATA_TYPE, IF(m.data_type = 11, 3, NULL) AS SQL_DATETIME_SUB,
			IF(p.cl IS NULL, NULL, LEAST(COALESCE(m.len, p.cl), 2147483647)) AS CHAR_OCTET_LENGTH,
			p.pos AS ORDINAL_POSITION, 'YES' AS IS_NULLABLE, m.ss_type_null AS SS_DATA_TYPE
		FROM (SELECT a.SPECIFIC_SCHEMA sch, a.SPECIFIC_NAME nm, a.ROUTINE_TYPE rt, a.ORDINAL_POSITION pos, a.PARAMETER_MODE md,
				a.PARAMETER_NAME pn, a.DATA_TYPE dt, a.CHARACTER_MAXIMUM_LENGTH cl, a.NUMERIC_PRECISION np, a.NUMERIC_SCALE ns
				FROM information_schema.PARAMETERS a
			UNION ALL SELECT b.ROUTINE_SCHEMA, b.ROUTINE_NAME, 'PROCEDURE', 0, NULL, NULL, 'int', NULL, 10, 0
				FROM information_schema.ROUTINES b WHERE b.ROUTINE_TYPE = 'PROCEDURE') p
			LEFT JOIN spt_datatype_info m ON m.mdb_type = p.dt
		WHERE (p.sch = db OR (p.sch = 'master' AND (p.nm LIKE 'sp\_%' OR p.nm LIKE 'xp\_%')))
			AND (nm IS NULL OR IF(pat, p.nm LIKE nm, p.nm = nm))
			AND (column_name IS NULL OR IF(pat, IF(p.pos = 0, '@RETURN_VALUE', CONCAT('@', p.pn)) LIKE column_name,
				IF(p.pos = 0, '@RETURN_VALUE', CONCAT('@', p.pn)) = column_name));
	SELECT * FROM sb_result r WHERE procedure_owner IS NULL OR IF(pat, r.PROCEDURE_OWNER LIKE procedure_owner, r.PROCEDURE_OWNER = procedure_owner)
		ORDER BY r.PROCEDURE_QUALIFIER, r.PROCEDURE_OWNER, r.PROCEDURE_NAME, r.ORDINAL_POSITION;
	DROP TEMPORARY TABLE sb_result;
END//

-- sp_helptext @objname ('name', 'owner.name' or 'db.owner.name'), @columnname: Text, the definition of a procedure,
-- function or view (or of the table's computed column @columnname) one line a row, each with its line end.
-- MariaDB keeps a routine's body only: its CREATE line is rebuilt.
CREATE OR REPLACE PROCEDURE sp_helptext(IN objname VARCHAR(776), IN columnname VARCHAR(128)) SQL SECURITY INVOKER
BEGIN
	DECLARE plain VARCHAR(776) DEFAULT REPLACE(REPLACE(objname, '[', ''), ']', '');
	DECLARE nm VARCHAR(128) DEFAULT SUBSTRING_INDEX(plain, '.', -1);
	DECLARE db VARCHAR(128) DEFAULT IF(plain LIKE '%.%.%', SUBSTRING_INDEX(plain, '.', 1), COALESCE(@caller_db, 'master'));
	DECLARE txt LONGTEXT;
	DECLARE i INT;
	DECLARE msg VARCHAR(1000);
	IF columnname IS NOT NULL THEN
		SET txt = (SELECT CONCAT('(', c.GENERATION_EXPRESSION, ')') FROM information_schema.COLUMNS c
			WHERE c.TABLE_SCHEMA = db AND c.TABLE_NAME = nm AND c.COLUMN_NAME = columnname AND c.IS_GENERATED = 'ALWAYS');
	ELSE
		SET txt = (SELECT CONCAT('CREATE ', r.ROUTINE_TYPE, ' ', r.ROUTINE_NAME, '(',
				COALESCE((SELECT GROUP_CONCAT(CONCAT_WS(' ', p.PARAMETER_MODE, p.PARAMETER_NAME, p.DTD_IDENTIFIER) ORDER BY p.ORDINAL_POSITION SEPARATOR ', ')
					FROM information_schema.PARAMETERS p WHERE p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME
					AND p.ROUTINE_TYPE = r.ROUTINE_TYPE AND p.ORDINAL_POSITION > 0), ''),
				')', IF(r.ROUTINE_TYPE = 'FUNCTION', CONCAT(' RETURNS ', r.DTD_IDENTIFIER), ''), '\n', r.ROUTINE_DEFINITION)
			FROM information_schema.ROUTINES r WHERE r.ROUTINE_SCHEMA = db AND r.ROUTINE_NAME = nm LIMIT 1);
		IF txt IS NULL THEN
			SET txt = (SELECT CONCAT('CREATE VIEW ', v.TABLE_NAME, ' AS\n', v.VIEW_DEFINITION)
				FROM information_schema.VIEWS v WHERE v.TABLE_SCHEMA = db AND v.TABLE_NAME = nm);
		END IF;
	END IF;
	IF txt IS NULL THEN
		SET msg = CONCAT('The object ''', objname, ''' does not exist in database ''', db, ''' or is invalid for this operation.');
		SIGNAL SQLSTATE '42000' SET MYSQL_ERRNO = 15009, MESSAGE_TEXT = msg;
	END IF;
	DROP TEMPORARY TABLE IF EXISTS sb_result;
	CREATE TEMPORARY TABLE sb_result (n INT AUTO_INCREMENT PRIMARY KEY, Text LONGTEXT);
	WHILE CHAR_LENGTH(txt) > 0 DO
		SET i = LOCATE('\n', txt);
		IF i = 0 THEN SET i = CHAR_LENGTH(txt); END IF;
		INSERT INTO sb_result (Text) VALUES (LEFT(txt, i));
		SET txt = SUBSTRING(txt, i + 1);
	END WHILE;
	SELECT r.Text FROM sb_result r ORDER BY r.n;
	DROP TEMPORARY TABLE sb_result;
END//

-- xp_instance_regread @rootkey, @key, @value_name, @value OUTPUT: Value, Data. Knows SQL Server's data root,
-- HKEY_LOCAL_MACHINE 'SOFTWARE\Microsoft\MSSQLServer\Setup' 'SQLDataRoot': MariaDB's data directory; no row for another.
CREATE OR REPLACE PROCEDURE xp_instance_regread(IN rootkey VARCHAR(128), IN `key` VARCHAR(512), IN value_name VARCHAR(256),
	OUT `value` VARCHAR(4000)) SQL SECURITY INVOKER
BEGIN
	SET `value` = IF(rootkey = 'HKEY_LOCAL_MACHINE' AND `key` = 'SOFTWARE\\Microsoft\\MSSQLServer\\Setup' AND value_name = 'SQLDataRoot',
		TRIM(TRAILING '/' FROM @@datadir), NULL);
	SELECT value_name AS Value, `value` AS Data FROM DUAL WHERE `value` IS NOT NULL;
END//

DELIMITER ;
