#!/bin/sh
# STAND-IN Unity Connection server: starts the local PostgreSQL server if it is down and (re)creates
# the directory database (unitydirdb) and the mailbox store (unitymbxdb1), with the login role and
# the sample data. Run as root. The program then logs in with server localhost, alias cucadmin,
# password cucadmin1.
set -e
here=$(cd "$(dirname "$0")" && pwd)
cluster=$(pg_lsclusters -h | awk 'NR == 1 { print $1 " " $2 }')
if [ -z "$cluster" ]; then
    pg_createcluster 15 main
    cluster="15 main"
fi
if ! pg_lsclusters -h | awk 'NR == 1 { exit $4 == "online" ? 0 : 1 }'; then
    # a socket lock left by a server that was not shut down (a machine restored from disk) names a pid
    # that another process may now hold, and the server then refuses to start
    rm -f /var/run/postgresql/.s.PGSQL.$(pg_lsclusters -h | awk 'NR == 1 { print $3 }').lock
    pg_ctlcluster $cluster start
fi

sql() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
sql -d postgres <<SQL
SET client_min_messages = warning;
DROP DATABASE IF EXISTS unitydirdb WITH (FORCE);
DROP DATABASE IF EXISTS unitymbxdb1 WITH (FORCE);
DROP ROLE IF EXISTS cucadmin;
CREATE ROLE cucadmin LOGIN PASSWORD 'cucadmin1';
CREATE DATABASE unitydirdb OWNER cucadmin;
CREATE DATABASE unitymbxdb1 OWNER cucadmin;
SQL
export PGOPTIONS="-c role=cucadmin -c client_min_messages=warning"
sql -d unitydirdb -f "$here/directory.sql"
sql -d unitymbxdb1 -f "$here/mailstore.sql"
sql -d unitydirdb -f "$here/sample-directory.sql"
sql -d unitymbxdb1 -f "$here/sample-mailstore.sql"
echo "Stand-in Unity Connection server ready: server localhost, alias cucadmin, password cucadmin1"
