#!/bin/bash
# Builds and serves EvneVan.Web on http://127.0.0.1:8080: fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx,
# with the e-demand and SMTP stand-ins (stubs/start.sh) on the addresses Web.config gives them.
set -e
cd "$(dirname "$0")"
HERE=$(pwd)
PORT=${PORT:-8080} FCGI_PORT=${FCGI_PORT:-9000}
bash install.sh
dotnet build src/EvneVan.Web.csproj
mkdir -p run/tmp
bash stubs/start.sh
sed "s/127.0.0.1:8080/127.0.0.1:$PORT/; s/127.0.0.1:9000/127.0.0.1:$FCGI_PORT/" nginx/nginx.conf > run/nginx.conf
TMPDIR="$HERE/run/tmp" nohup fastcgi-mono-server4 /applications=/:"$HERE/src/" /socket=tcp:127.0.0.1:$FCGI_PORT > run/fcgi.log 2>&1 &
echo $! > run/fcgi.pid
nohup nginx -p "$HERE/run" -c nginx.conf > run/nginx.log 2>&1 &
echo $! > run/nginx.pid
for i in $(seq 1 300); do
  if curl -sf -o /dev/null http://127.0.0.1:$PORT/home/index; then
    echo "EvneVan.Web: http://127.0.0.1:$PORT/ (fastcgi-mono-server4 pid $(cat run/fcgi.pid), nginx pid $(cat run/nginx.pid)," \
         "e-demand pid $(cat run/edemand.pid 2>/dev/null), smtp pid $(cat run/smtp.pid 2>/dev/null))"
    exit 0
  fi
  sleep 0.5
done
echo "the server did not come up"; cat run/fcgi.log run/nginx-error.log 2>/dev/null; exit 1
