#!/usr/bin/env bash
# Starts the SQL Server stand-in (see Session.cs) on the port of settings.ini: PostgreSQL with the
# stand-in's role, database and schema, then the stand-in in the background. Also starts MariaDB
# with a user for DBOperation's MySQL branch. Run as root; running it again leaves running
# servers as they are.
set -e
here=$(cd "$(dirname "$0")" && pwd)
export DEBIAN_FRONTEND=noninteractive
need=""
for p in postgresql mariadb-server; do dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then apt-get update -qq && apt-get install -y -qq $need >/dev/null; fi

# PostgreSQL, and the role and database of settings.ini's POSTGRES
pg_lsclusters -h | while read -r ver name _; do
  pg_ctlcluster "$ver" "$name" status >/dev/null 2>&1 || pg_ctlcluster "$ver" "$name" start
done
as_postgres() { (cd / && runuser -u postgres -- "$@"); }
[ "$(as_postgres psql -qtAc "select 1 from pg_roles where rolname = 'sqlserver_standin'")" = 1 ] ||
  as_postgres psql -qc "create role sqlserver_standin login password 'sqlserver_standin'"
[ "$(as_postgres psql -qtAc "select 1 from pg_database where datname = 'sqlserver_standin'")" = 1 ] ||
  as_postgres createdb -O sqlserver_standin -E UTF8 --locale=C.UTF-8 -T template0 sqlserver_standin
PGPASSWORD=sqlserver_standin psql -h 127.0.0.1 -U sqlserver_standin -d sqlserver_standin -q \
  -v ON_ERROR_STOP=1 -c 'set client_min_messages = warning' -f "$here/schema.sql"

# MariaDB on 127.0.0.1:3306 with user uploadiv (password uploadiv), as the tests use it
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mysql -e "create user if not exists 'uploadiv'@'127.0.0.1' identified by 'uploadiv'"

# The stand-in
port=$(sed -n 's/^PORT=//p' "$here/settings.ini")
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }
if ! listening; then
  dotnet build "$here/SqlServerStandIn.csproj" -c Release -nologo -v q >/tmp/sqlserver-standin-build.log 2>&1 ||
    { cat /tmp/sqlserver-standin-build.log >&2; exit 1; }
  setsid nohup dotnet "$here/bin/Release/net10.0/SqlServerStandIn.dll" "$here/settings.ini" \
    >/tmp/sqlserver-standin.log 2>&1 </dev/null &
  for _ in $(seq 60); do listening && break; sleep 1; done
  listening || { echo "SQL Server stand-in did not start, see /tmp/sqlserver-standin.log" >&2; exit 1; }
fi
echo "SQL Server stand-in listening on 127.0.0.1:$port"
