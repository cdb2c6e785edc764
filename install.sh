#!/bin/bash
# Installs what EvneVan.Web needs on Debian 12 (Mono, its FastCGI host, nginx, curl) and restores NuGet packages.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v curl >/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y mono-complete mono-fastcgi-server4 nginx curl
fi
dotnet restore tests/EvneVan.Web.Tests
