#!/usr/bin/env bash
# Builds every project of Daltedor.sln and runs every test, installing what is missing first:
# Debian packages (Mono for the net48 parts, SoftHSM2/OpenSC for the card key, libgdiplus, chrony)
# and the local dotnet tools (pwsh). Usage: bash build.sh
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-complete libgdiplus softhsm2 opensc openssl chrony"
missing=""
for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
if [ -f .config/dotnet-tools.json ]; then dotnet tool restore; fi

export MONO_IOMAP=all
dotnet build Daltedor.sln -nologo -v q
bash stubs/make-certs.sh
# One TaxCore stand-in for every test project that needs it (they reuse a running one).
(cd stubs/TaxCoreServer && exec dotnet bin/Debug/net10.0/TaxCoreServer.dll) >/tmp/daltedor-taxcore-tests.log 2>&1 &
taxcore=$!
trap 'kill $taxcore 2>/dev/null || true' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/7443) 2>/dev/null; do
  kill -0 $taxcore 2>/dev/null || { cat /tmp/daltedor-taxcore-tests.log; exit 1; }
  sleep 0.5
done
dotnet test Daltedor.sln --no-build -nologo
