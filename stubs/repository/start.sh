#!/usr/bin/env bash
# Starts a throwaway PostgreSQL on loopback with the repository tables (schema.sql) and the
# sample model (sample.sql), and prints the line that exports its ODBC connection string:
#   eval "$(bash stubs/repository/start.sh)"
# The server runs as the postgres user (never as root) from a new temporary folder; stop it with
# the pg_ctl command printed as a comment.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
port=${REPOSITORY_PORT:-54329}
while (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do port=$((port + 1)); done
data=$(mktemp -d /tmp/repository-db.XXXXXX)
as_server() {
  if [ "$(id -u)" = 0 ]; then chown postgres "$data"; runuser -u postgres -- "$@"; else "$@"; fi
}
as_server "$bin/initdb" -D "$data" -U postgres --auth=trust -E UTF8 >/dev/null
as_server "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
  -o "-p $port -k $data -c listen_addresses=localhost" start >/dev/null
psql() { "$bin/psql" -X -q -v ON_ERROR_STOP=1 -h localhost -p "$port" -U postgres "$@"; }
psql -d postgres -c "CREATE DATABASE repository" >/dev/null
psql -d repository -f "$here/schema.sql" -f "$here/sample.sql" >/dev/null
echo "export REPOSITORY_ODBC='Driver={PostgreSQL Unicode};Server=localhost;Port=$port;Database=repository;Uid=postgres;'"
echo "# stop: $bin/pg_ctl -D $data stop"
