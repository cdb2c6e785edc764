#!/bin/bash
# Builds and serves EvneVan.Web on http://127.0.0.1:8080: fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx.
set -e
cd "$(dirname "$0")"
HERE=$(pwd)
bash install.sh
dotnet build src/EvneVan.Web.csproj
mkdir -p run/tmp
TMPDIR="$HERE/run/tmp" nohup fastcgi-mono-server4 /applications=/:"$HERE/src/" /socket=tcp:127.0.0.1:9000 > run/fcgi.log 2>&1 &
echo $! > run/fcgi.pid
nohup nginx -p "$HERE/run" -c ../nginx/nginx.conf > run/nginx.log 2>&1 &
echo $! > run/nginx.pid
for i in $(seq 1 300); do
  if curl -sf -o /dev/null http://127.0.0.1:8080/home/index; then
    echo "EvneVan.Web: http://127.0.0.1:8080/ (fastcgi-mono-server4 pid $(cat run/fcgi.pid), nginx pid $(cat run/nginx.pid))"
    exit 0
  fi
  sleep 0.5
done
echo "the server did not come up"; cat run/fcgi.log run/nginx-error.log 2>/dev/null; exit 1
