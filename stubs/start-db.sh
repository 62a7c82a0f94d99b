#!/bin/bash
# Stand-in for the Oracle server: starts MariaDB (Debian's mariadb-server) in Oracle mode on
# 127.0.0.1, with its own data folder, then creates the database and its user and loads
# db/schema.sql and stubs/compat.sql into it. Running it again while the server runs is harmless;
# the schema is loaded only when the database is new (remove the data folder to start afresh).
set -e
export PATH="$PATH:/usr/sbin"
cd "$(dirname "$0")/.."
DATA=${GW_DB_DATA:-/tmp/backend-db}
PORT=${GW_DB_PORT:-3307}
SOCK=$DATA/mysqld.sock
SQL="mariadb --socket=$SOCK -uroot"
OPTS="--lower-case-table-names=1"
if ! mariadb-admin --socket=$SOCK -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$DATA/data/mysql" ]; then
        mkdir -p "$DATA"
        mariadb-install-db --user=root --datadir="$DATA/data" --auth-root-authentication-method=socket $OPTS >"$DATA/install.log" 2>&1
    fi
    setsid mariadbd --user=root --datadir="$DATA/data" --socket=$SOCK --port=$PORT --bind-address=127.0.0.1 \
        --pid-file="$DATA/mariadb.pid" --log-error="$DATA/error.log" $OPTS \
        --sql-mode=ORACLE,EMPTY_STRING_IS_NULL,STRICT_ALL_TABLES,ONLY_FULL_GROUP_BY \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_bin --skip-character-set-client-handshake \
        </dev/null >/dev/null 2>&1 &
    for i in $(seq 60); do
        mariadb-admin --socket=$SOCK -uroot ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
if [ -z "$($SQL -N -e "SHOW DATABASES LIKE 'gw'")" ]; then
    $SQL -e "CREATE DATABASE gw; CREATE USER IF NOT EXISTS 'gw'@'127.0.0.1' IDENTIFIED BY 'gw'; GRANT ALL ON gw.* TO 'gw'@'127.0.0.1';"
    $SQL gw < db/schema.sql
    $SQL gw < stubs/compat.sql
fi
