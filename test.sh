#!/bin/bash
# Installs what is missing, builds the web project and runs the tests (with the server and its stand-ins running).
set -e
cd "$(dirname "$0")"
# the tests call the started server and its e-demand and SMTP stand-ins: unless start.sh runs them, start.sh installs,
# builds and starts them, and stop.sh stops them again
if [ -f run/fcgi.pid ] && kill -0 "$(cat run/fcgi.pid)" 2>/dev/null; then
  bash install.sh
  dotnet build src/EvneVan.Web.csproj
else
  trap 'bash stop.sh' EXIT
  bash start.sh
fi
dotnet test tests/EvneVan.Web.Tests
