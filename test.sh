#!/bin/bash
# Installs what is missing, builds the web project and runs the tests (with the stand-ins of stubs/ running).
set -e
cd "$(dirname "$0")"
bash install.sh
dotnet build src/EvneVan.Web.csproj
# the tests call the e-demand and SMTP stand-ins: start them unless start.sh runs them, and then stop them again
running() { [ -f "run/$1.pid" ] && kill -0 "$(cat "run/$1.pid")" 2>/dev/null; }
running edemand && running smtp || trap 'kill $(cat run/edemand.pid run/smtp.pid 2>/dev/null) 2>/dev/null; rm -f run/edemand.pid run/smtp.pid' EXIT
bash stubs/start.sh
dotnet test tests/EvneVan.Web.Tests
