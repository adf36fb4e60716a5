#!/bin/sh
# Starts the cells database on localhost:5432, installing PostgreSQL from Debian's packages
# where it is missing: a server run as the postgres user with its data in db/data, the
# database sovereign, and the schema of db/cells.sql.
set -e
cd "$(dirname "$0")"
if ! ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1; then
    apt-get update && apt-get install -y postgresql
fi
BIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/initdb | tail -1)")
DATA=$PWD/data
mkdir -p "$DATA"
chown postgres "$DATA"
chmod 700 "$DATA"
[ -f "$DATA/PG_VERSION" ] || su postgres -c "$BIN/initdb -A trust -U postgres -D '$DATA'" >/dev/null
su postgres -c "$BIN/pg_ctl status -D '$DATA'" >/dev/null ||
    su postgres -c "$BIN/pg_ctl start -w -D '$DATA' -l '$DATA/log' -o '-c listen_addresses=localhost -k /tmp'"
psql -h localhost -U postgres -tc "SELECT 1 FROM pg_database WHERE datname = 'sovereign'" | grep -q 1 ||
    psql -h localhost -U postgres -c "CREATE DATABASE sovereign"
psql -h localhost -U postgres -d sovereign -q -f cells.sql
