#!/bin/bash
# Stand-in for a SQL Server: builds the TDS listener, puts the SQL Server catalog (catalog.sql) into the
# PostgreSQL database JustDemo (Initial Catalog=JustDemo), loads tests/data/sqlserver-sample.sql there and starts
# the listener on 127.0.0.1:${SQLSERVER_PORT:-1433} (log: /tmp/sqlserver-standin.log). Safe to run again.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
PORT=${SQLSERVER_PORT:-1433}
DB=JustDemo
dotnet build "$HERE/SqlServerStandIn.csproj" -v q -nologo >/tmp/sqlserver-standin-build.log 2>&1 \
    || { cat /tmp/sqlserver-standin-build.log >&2; exit 1; }
psql -q -v ON_ERROR_STOP=1 -d postgres -v db="$DB" >/dev/null <<'SQL'
SELECT format('CREATE DATABASE %I', :'db') WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = :'db')
\gexec
SQL
for sql in "$HERE/catalog.sql" "$ROOT/tests/data/sqlserver-sample.sql"; do
    psql -q -v ON_ERROR_STOP=1 -d "$DB" -c "SET client_min_messages = warning" -f "$sql" >/dev/null
done
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if ! listening; then
    nohup dotnet "$HERE/bin/Debug/net10.0/SqlServerStandIn.dll" "$PORT" >/tmp/sqlserver-standin.log 2>&1 &
    for _ in $(seq 50); do listening && break; sleep 0.2; done
    listening || { echo "SQL Server stand-in did not start, see /tmp/sqlserver-standin.log" >&2; exit 1; }
fi
