#!/bin/bash
# Installs what is missing, builds the web project and runs the tests (with the server and its stand-ins running).
set -e
cd "$(dirname "$0")"
bash install.sh
dotnet build src/EvneVan.Web.csproj
# the tests call the started server and its e-demand and SMTP stand-ins: start them unless start.sh runs them, and
# then stop them again
[ -f run/fcgi.pid ] && kill -0 "$(cat run/fcgi.pid)" 2>/dev/null || { trap 'bash stop.sh' EXIT; bash start.sh; }
dotnet test tests/EvneVan.Web.Tests
