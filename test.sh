#!/bin/bash
# Installs what is missing, builds the web project and runs the tests.
set -e
cd "$(dirname "$0")"
bash install.sh
dotnet build src/EvneVan.Web.csproj
dotnet test tests/EvneVan.Web.Tests
