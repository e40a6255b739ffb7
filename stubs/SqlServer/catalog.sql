-- Stand-in for a SQL Server catalog: INFORMATION_SCHEMA views, SYSOBJECTS, OBJECT_ID and COLUMNPROPERTY over PostgreSQL's own catalog.
-- The listener points INFORMATION_SCHEMA.x at sqlserver.x and puts sqlserver on the search path. Safe to run again: the
-- catalog starts afresh, recorded procedures included.
DROP SCHEMA IF EXISTS sqlserver CASCADE;
CREATE SCHEMA sqlserver;
CREATE SCHEMA IF NOT EXISTS dbo;

-- Procedures are not run, only recorded: CREATE PROCEDURE adds a row, DROP PROCEDURE removes it.
CREATE TABLE sqlserver.procedures (
    schema_name varchar NOT NULL,
    name varchar NOT NULL,
    definition varchar NOT NULL,
    PRIMARY KEY (schema_name, name)
);

CREATE FUNCTION sqlserver.type_name(typ oid) RETURNS varchar LANGUAGE sql STABLE AS $$
    SELECT (CASE t.typname
        WHEN 'int4' THEN 'int' WHEN 'int8' THEN 'bigint' WHEN 'int2' THEN 'smallint' WHEN 'bool' THEN 'bit'
        WHEN 'varchar' THEN 'varchar' WHEN 'bpchar' THEN 'char' WHEN 'text' THEN 'nvarchar'
        WHEN 'numeric' THEN 'decimal' WHEN 'timestamp' THEN 'datetime' WHEN 'timestamptz' THEN 'datetimeoffset'
        WHEN 'float8' THEN 'float' WHEN 'float4' THEN 'real' WHEN 'bytea' THEN 'varbinary'
        WHEN 'uuid' THEN 'uniqueidentifier' ELSE t.typname END)::varchar
    FROM pg_type t WHERE t.oid = typ
$$;

-- User relations: everything outside PostgreSQL's own schemas and this catalog.
CREATE VIEW sqlserver.user_relations AS
    SELECT c.oid, n.nspname, c.relname, c.relkind
    FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE c.relkind IN ('r', 'p', 'v') AND n.nspname NOT IN ('information_schema', 'sqlserver') AND n.nspname !~ '^pg_';

CREATE VIEW sqlserver.tables AS
    SELECT current_database()::varchar AS table_catalog, nspname::varchar AS table_schema, relname::varchar AS table_name,
        (CASE relkind WHEN 'v' THEN 'VIEW' ELSE 'BASE TABLE' END)::varchar AS table_type
    FROM sqlserver.user_relations;

-- Lengths in characters; -1 for the unbounded types, as SQL Server reports for (MAX).
CREATE VIEW sqlserver.columns AS
    SELECT current_database()::varchar AS table_catalog, r.nspname::varchar AS table_schema, r.relname::varchar AS table_name,
        a.attname::varchar AS column_name,
        (CASE WHEN a.attnotnull THEN 'NO' ELSE 'YES' END)::varchar AS is_nullable,
        sqlserver.type_name(a.atttypid) AS data_type,
        (CASE WHEN a.atttypid IN ('varchar'::regtype, 'bpchar'::regtype) THEN coalesce(nullif(a.atttypmod, -1) - 4, -1)
              WHEN a.atttypid IN ('text'::regtype, 'bytea'::regtype) THEN -1 END)::int AS character_maximum_length
    FROM sqlserver.user_relations r JOIN pg_attribute a ON a.attrelid = r.oid
    WHERE a.attnum > 0 AND NOT a.attisdropped;

CREATE VIEW sqlserver.table_constraints AS
    SELECT k.conname::varchar AS constraint_name, current_database()::varchar AS table_catalog, r.relname::varchar AS table_name,
        (CASE k.contype WHEN 'p' THEN 'PRIMARY KEY' WHEN 'f' THEN 'FOREIGN KEY' WHEN 'u' THEN 'UNIQUE' ELSE 'CHECK' END)::varchar AS constraint_type
    FROM pg_constraint k JOIN sqlserver.user_relations r ON r.oid = k.conrelid
    WHERE k.contype IN ('p', 'f', 'u', 'c');

-- As in SQL Server, a foreign key lists the columns of its own table, not the ones it references.
CREATE VIEW sqlserver.constraint_column_usage AS
    SELECT current_database()::varchar AS table_catalog, r.relname::varchar AS table_name, a.attname::varchar AS column_name,
        k.conname::varchar AS constraint_name
    FROM pg_constraint k JOIN sqlserver.user_relations r ON r.oid = k.conrelid
        JOIN pg_attribute a ON a.attrelid = k.conrelid AND a.attnum = ANY (k.conkey)
    WHERE k.contype IN ('p', 'f', 'u', 'c');

CREATE VIEW sqlserver.sysobjects AS
    SELECT relname::varchar AS name, (CASE relkind WHEN 'v' THEN 'V' ELSE 'U' END)::varchar AS xtype
    FROM sqlserver.user_relations
    UNION ALL
    SELECT name, 'P' FROM sqlserver.procedures;

-- A name as QUOTENAME writes it, [schema].[name], or a bare name on the search path.
CREATE FUNCTION sqlserver.object_id(object_name varchar) RETURNS int LANGUAGE sql STABLE AS $$
    SELECT (CASE WHEN part IS NOT NULL
        THEN to_regclass(format('%I.%I', replace(part[1], ']]', ']'), replace(part[2], ']]', ']')))
        ELSE coalesce(to_regclass(quote_ident(object_name)), to_regclass(object_name)) END)::oid::int
    FROM regexp_match(object_name, '^\[(.*?)\]\.\[(.*)\]$') part
$$;

CREATE FUNCTION sqlserver.quotename(name varchar) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
    SELECT ('[' || replace(name, ']', ']]') || ']')::varchar
$$;

-- T-SQL joins strings with +.
CREATE FUNCTION sqlserver.concat_strings(a varchar, b varchar) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
    SELECT (a || b)::varchar
$$;
CREATE OPERATOR sqlserver.+ (LEFTARG = varchar, RIGHTARG = varchar, FUNCTION = sqlserver.concat_strings);

-- GetSchema("Columns"): SqlClient sends EXEC sys.sp_columns_managed @Catalog, @Owner, @Table, @Column, 0, and the
-- listener selects from this function; a null restriction matches every row.
CREATE FUNCTION sqlserver.sp_columns_managed(varchar, varchar, varchar, varchar, int)
    RETURNS TABLE ("TABLE_CATALOG" varchar, "TABLE_SCHEMA" varchar, "TABLE_NAME" varchar, "COLUMN_NAME" varchar)
    LANGUAGE sql STABLE AS $$
    SELECT c.table_catalog, c.table_schema, c.table_name, c.column_name FROM sqlserver.columns c
    WHERE ($1 IS NULL OR c.table_catalog = $1) AND ($2 IS NULL OR c.table_schema = $2)
        AND ($3 IS NULL OR c.table_name = $3) AND ($4 IS NULL OR c.column_name = $4)
$$;

-- Only the IsIdentity property: 1 for identity and serial columns, else 0; NULL for an unknown column.
CREATE FUNCTION sqlserver.columnproperty(object_id int, column_name varchar, property varchar) RETURNS int LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN lower($3) = 'isidentity'
        THEN (a.attidentity <> '' OR coalesce(pg_get_expr(d.adbin, d.adrelid) LIKE 'nextval(%', false))::int END
    FROM pg_attribute a LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
    WHERE a.attrelid = $1::oid AND a.attname = $2 AND NOT a.attisdropped
$$;
