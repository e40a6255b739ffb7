-- Stand-in for the DB2 catalog: syscat/sysibm views over PostgreSQL's own catalog, tables of recorded procedures and bound packages, and the schema routine.
-- Safe to run again: the catalog starts afresh, recorded procedures and bound packages included.
DROP SCHEMA IF EXISTS sysibm, syscat CASCADE;
CREATE SCHEMA sysibm;
CREATE SCHEMA syscat;

-- PostgreSQL keeps an ordinary identifier in lower case, DB2 in upper case; a delimited one stays as written.
CREATE FUNCTION sysibm.db2name(n name) RETURNS varchar(128) LANGUAGE sql IMMUTABLE
AS $$ SELECT CAST(CASE WHEN n::text = lower(n::text) THEN upper(n::text) ELSE n::text END AS varchar(128)) $$;

-- Procedures are recorded here by the provider (CREATE/DROP PROCEDURE), not run.
CREATE TABLE sysibm.sysroutines (
    routineschema varchar(128) NOT NULL,
    routinename   varchar(128) NOT NULL,
    text          text         NOT NULL,
    PRIMARY KEY (routineschema, routinename)
);

-- Packages bound to the database (-bind records a list's packages); the provider runs no statement before the CLI list's are here.
CREATE TABLE sysibm.syspackages (
    pkgschema  varchar(128) NOT NULL,
    pkgname    varchar(128) NOT NULL,
    bindfile   varchar(254) NOT NULL,
    PRIMARY KEY (pkgschema, pkgname)
);

CREATE FUNCTION sysibm.create_procedure(p_schema varchar, p_name varchar, p_text text) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM sysibm.sysroutines WHERE routineschema = p_schema AND routinename = p_name) THEN
        RAISE EXCEPTION USING ERRCODE = '42723', MESSAGE = format('procedure "%s.%s" already exists', p_schema, p_name);
    END IF;
    INSERT INTO sysibm.sysroutines (routineschema, routinename, text) VALUES (p_schema, p_name, p_text);
END $$;

CREATE FUNCTION sysibm.drop_procedure(p_schema varchar, p_name varchar) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM sysibm.sysroutines WHERE routineschema = p_schema AND routinename = p_name;
    IF NOT FOUND THEN
        RAISE EXCEPTION USING ERRCODE = '42704', MESSAGE = format('procedure "%s.%s" does not exist', p_schema, p_name);
    END IF;
END $$;

-- Tables and views; the catalog schemas of the stand-ins (this one's, and informix for the Informix one) are the system's (ownertype 'S').
CREATE VIEW syscat.tables AS
SELECT sysibm.db2name(n.nspname) AS tabschema,
       sysibm.db2name(c.relname) AS tabname,
       CAST(CASE WHEN n.nspname IN ('syscat', 'sysibm', 'informix') THEN 'S' ELSE 'U' END AS char(1)) AS ownertype,
       CAST(CASE WHEN c.relkind = 'v' THEN 'V' ELSE 'T' END AS char(1)) AS type,
       CAST(c.relnatts AS integer) AS colcount,
       CAST(obj_description(c.oid, 'pg_class') AS varchar(254)) AS remarks
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'v', 'p')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%'
ORDER BY 1, 2;

CREATE VIEW syscat.columns AS
SELECT sysibm.db2name(c.relname) AS tabname,
       sysibm.db2name(a.attname) AS colname,
       CAST(CASE t.typname WHEN 'int2' THEN 'SMALLINT' WHEN 'int4' THEN 'INTEGER' WHEN 'int8' THEN 'BIGINT'
            WHEN 'varchar' THEN 'VARCHAR' WHEN 'bpchar' THEN 'CHARACTER' WHEN 'text' THEN 'CLOB'
            WHEN 'numeric' THEN 'DECIMAL' WHEN 'float4' THEN 'REAL' WHEN 'float8' THEN 'DOUBLE'
            WHEN 'date' THEN 'DATE' WHEN 'time' THEN 'TIME' WHEN 'timestamp' THEN 'TIMESTAMP'
            WHEN 'bytea' THEN 'BLOB' WHEN 'bool' THEN 'BOOLEAN' ELSE upper(t.typname) END AS varchar(128)) AS typename,
       CAST(CASE WHEN t.typname IN ('varchar', 'bpchar') THEN CASE WHEN a.atttypmod > 0 THEN a.atttypmod - 4 ELSE 32672 END
            WHEN t.typname = 'numeric' THEN CASE WHEN a.atttypmod > 0 THEN (a.atttypmod - 4) >> 16 ELSE 31 END
            WHEN t.typname IN ('text', 'bytea') THEN 1048576
            WHEN t.typname = 'date' THEN 4 WHEN t.typname = 'time' THEN 3 WHEN t.typname = 'timestamp' THEN 10
            ELSE t.typlen END AS integer) AS length,
       CAST(CASE WHEN a.attnotnull THEN 'N' ELSE 'Y' END AS char(1)) AS nulls,
       CAST(CASE WHEN a.attidentity <> '' THEN 'Y' ELSE 'N' END AS char(1)) AS identity
FROM pg_attribute a
     JOIN pg_class c ON c.oid = a.attrelid
     JOIN pg_namespace n ON n.oid = c.relnamespace
     JOIN pg_type t ON t.oid = a.atttypid
WHERE a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'v', 'p')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%';

CREATE VIEW syscat.tabconst AS
SELECT sysibm.db2name(k.conname) AS constname,
       sysibm.db2name(c.relname) AS tabname,
       CAST(CASE k.contype WHEN 'p' THEN 'P' WHEN 'f' THEN 'F' WHEN 'u' THEN 'U' ELSE 'K' END AS char(1)) AS type
FROM pg_constraint k
     JOIN pg_class c ON c.oid = k.conrelid
     JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE k.contype IN ('p', 'f', 'u', 'c')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%';

CREATE VIEW syscat.keycoluse AS
SELECT sysibm.db2name(k.conname) AS constname,
       sysibm.db2name(c.relname) AS tabname,
       sysibm.db2name(a.attname) AS colname
FROM pg_constraint k
     JOIN pg_class c ON c.oid = k.conrelid
     JOIN pg_namespace n ON n.oid = c.relnamespace
     JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum = ANY (k.conkey)
WHERE k.contype IN ('p', 'f', 'u')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%';

-- SYSIBM.SYSTABLES as an older client or a host server reads it.
CREATE VIEW sysibm.systables AS
SELECT tabname AS name, tabschema AS creator, type, colcount, remarks
FROM syscat.tables;

-- Schema routine the provider's GetSchema(Tables) calls, answering in the columns of that collection.
CREATE FUNCTION sysibm.sqltables()
RETURNS TABLE ("TABLE_CATALOG" varchar(128), "TABLE_SCHEMA" varchar(128), "TABLE_NAME" varchar(128), "TABLE_TYPE" varchar(128), "REMARKS" varchar(254))
LANGUAGE sql STABLE AS $$
SELECT CAST(upper(current_database()) AS varchar(128)), tabschema, tabname,
       CAST(CASE WHEN ownertype = 'S' THEN 'SYSTEM TABLE' WHEN type = 'V' THEN 'VIEW' ELSE 'TABLE' END AS varchar(128)), remarks
FROM syscat.tables ORDER BY 2, 3 $$;
