#!/bin/sh
# STAND-IN for the update host updates.example: serves stubs/update_host over HTTPS on
# 127.0.0.1:443 with a self-signed certificate that this machine then trusts, and points the name
# at 127.0.0.1 in /etc/hosts. Runs in the foreground until stopped. Run as root:
# sh stubs/update_host_start.sh
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
SSL=/etc/ssl/updates_example

if [ ! -f $SSL/key.pem ]; then
    mkdir -p $SSL
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=updates.example \
        -addext subjectAltName=DNS:updates.example -keyout $SSL/key.pem -out $SSL/cert.pem 2>/dev/null
    cp $SSL/cert.pem /usr/local/share/ca-certificates/updates_example.crt
    update-ca-certificates >/dev/null
fi
grep -q " updates.example" /etc/hosts || echo "127.0.0.1 updates.example" >> /etc/hosts

cd "$HERE/update_host"
exec python3 -c "
import http.server, ssl
server = http.server.ThreadingHTTPServer(('127.0.0.1', 443), http.server.SimpleHTTPRequestHandler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain('$SSL/cert.pem', '$SSL/key.pem')
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()"
