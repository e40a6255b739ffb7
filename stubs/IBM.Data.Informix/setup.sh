#!/bin/bash
# Stand-in for the catalog parts the TestConn programs need: loads testconn-catalog.sql into the DB2 stand-in's
# database justdb2 (created by ../IBM.Data.DB2/setup.sh, which runs first). Safe to run again.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
psql -q -v ON_ERROR_STOP=1 -d justdb2 -c "SET client_min_messages = warning" -f "$HERE/testconn-catalog.sql" >/dev/null
