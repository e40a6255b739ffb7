-- Catalog table an Informix (IDS) client of the TestConn programs reads: informix.systables. Safe to run again.
CREATE SCHEMA IF NOT EXISTS informix;

-- Informix keeps names in lower case, as PostgreSQL does; the owner of a table is its schema here.
CREATE OR REPLACE VIEW informix.systables AS
SELECT CAST(c.relname AS varchar(128)) AS tabname,
       CAST(n.nspname AS varchar(32)) AS owner,
       CAST(CASE WHEN c.relkind = 'v' THEN 'V' ELSE 'T' END AS char(1)) AS tabtype,
       CAST(c.relnatts AS smallint) AS ncols
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'v', 'p')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema') AND n.nspname NOT LIKE 'pg\_%';
