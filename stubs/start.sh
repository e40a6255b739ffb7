#!/bin/bash
# Starts what the stand-ins need on this machine: a PostgreSQL cluster under a temporary folder on
# 127.0.0.1:5433 (role justgen, password justgen), then every stubs/*/setup.sh, each of which loads
# its own catalog and starts its own listener. Safe to run again: a running cluster is kept.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
PGROOT=${PGROOT:-/tmp/justgenerate-pg}
PGPORT=${PGPORT:-5433}
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
RUNAS="su postgres -s /bin/bash -c"
[ "$(id -u)" = 0 ] || RUNAS="bash -c"
if [ ! -f "$PGROOT/data/PG_VERSION" ]; then
    mkdir -p "$PGROOT"
    [ "$(id -u)" = 0 ] && chown postgres "$PGROOT"
    echo justgen > "$PGROOT/pw"
    $RUNAS "$PGBIN/initdb -D $PGROOT/data -U justgen --pwfile=$PGROOT/pw --auth-local=trust --auth-host=scram-sha-256" >/dev/null
fi
if ! $RUNAS "$PGBIN/pg_ctl -D $PGROOT/data status" >/dev/null 2>&1; then
    $RUNAS "$PGBIN/pg_ctl -D $PGROOT/data -w -l $PGROOT/log -o '-c listen_addresses=127.0.0.1 -p $PGPORT -k $PGROOT' start" >/dev/null
fi
export PGHOST=127.0.0.1 PGPORT PGUSER=justgen PGPASSWORD=justgen
for setup in "$ROOT"/stubs/*/setup.sh; do
    [ -f "$setup" ] && bash "$setup"
done
echo "stand-ins ready (PostgreSQL on 127.0.0.1:$PGPORT)"
