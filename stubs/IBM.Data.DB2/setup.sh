#!/bin/bash
# Stand-in for a DB2 server: creates the PostgreSQL database justdb2 (Database=JUSTDB2 in a DB2 connection string),
# loads the DB2 catalog (every *.sql here) and the sample schema JUSTDB2 from tests/data/db2-sample.sql, and binds
# the CLI packages of db2cli.lst as a DB2 installation does when it creates a database. Safe to run again.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
DB=justdb2
psql -q -v ON_ERROR_STOP=1 -d postgres -v db="$DB" >/dev/null <<'SQL'
SELECT format('CREATE DATABASE %I', :'db') WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = :'db')
\gexec
SQL
for sql in "$HERE"/*.sql "$ROOT/tests/data/db2-sample.sql"; do
    psql -q -v ON_ERROR_STOP=1 -d "$DB" -c "SET client_min_messages = warning" -f "$sql" >/dev/null
done
# Each bind file of the list records its package NULLID.<file name>, as -bind records it.
psql -q -v ON_ERROR_STOP=1 -d "$DB" -v list="$(cat "$HERE/db2cli.lst")" >/dev/null <<'SQL'
INSERT INTO sysibm.syspackages (pkgschema, pkgname, bindfile)
SELECT 'NULLID', upper(regexp_replace(bnd, '\.[^.]*$', '')), bnd
FROM regexp_split_to_table(:'list', '[+\s]+') AS bnd WHERE bnd <> ''
ON CONFLICT DO NOTHING;
SQL
