#!/bin/sh
# STAND-IN for the team server ("Tt services"): starts a local MariaDB on 127.0.0.1:3306 without
# systemd, loads stubs/tt_server.sql and creates the database user of the TeamTelemetry.ini
# defaults (database teamtelemetry, user tt_user, password tt_local), with TLS on a self-signed
# certificate, since the program signs in with SslMode=Required. Safe to run twice.
# Run as root: sh stubs/tt_server_start.sh
set -e
HERE=$(cd "$(dirname "$0")" && pwd)

if ! command -v mysqld_safe >/dev/null 2>&1; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin --protocol=tcp -h 127.0.0.1 -P 3306 ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    if [ ! -d /var/lib/mysql/mysql ]; then
        mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
    fi
    SSL=/etc/mysql/tt_ssl
    if [ ! -f $SSL/key.pem ]; then
        mkdir -p $SSL
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=127.0.0.1 \
            -keyout $SSL/key.pem -out $SSL/cert.pem 2>/dev/null
        chown -R mysql:mysql $SSL
    fi
    nohup mysqld_safe --user=mysql --bind-address=127.0.0.1 --port=3306 \
        --ssl-cert=$SSL/cert.pem --ssl-key=$SSL/key.pem >/dev/null 2>&1 &
    i=0
    until mariadb-admin --protocol=tcp -h 127.0.0.1 -P 3306 ping >/dev/null 2>&1; do
        i=$((i + 1))
        if [ $i -gt 60 ]; then echo "MariaDB did not start" >&2; exit 1; fi
        sleep 1
    done
fi

# root signs in through the local socket (unix_socket authentication)
mariadb -u root < "$HERE/tt_server.sql"
mariadb -u root <<'SQL'
CREATE USER IF NOT EXISTS 'tt_user'@'localhost' IDENTIFIED BY 'tt_local';
CREATE USER IF NOT EXISTS 'tt_user'@'127.0.0.1' IDENTIFIED BY 'tt_local';
ALTER USER 'tt_user'@'localhost' IDENTIFIED BY 'tt_local';
ALTER USER 'tt_user'@'127.0.0.1' IDENTIFIED BY 'tt_local';
GRANT SELECT, INSERT, UPDATE, DELETE, CREATE ON teamtelemetry.* TO 'tt_user'@'localhost';
GRANT SELECT, INSERT, UPDATE, DELETE, CREATE ON teamtelemetry.* TO 'tt_user'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
echo "Team server stand-in ready: 127.0.0.1:3306, database teamtelemetry, user tt_user"
