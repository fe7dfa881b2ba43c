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

# jQuery 1.9.1, which the TIFF viewer's and the department tree's own markup call, from its npm package (not in git)
jq075=DALTEDOR.TiffViewer/TEMPLATE/LAYOUTS/jQuery/jquery-1.9.1.min.js
jq056=DALTEDOR.Phones/TEMPLATE/LAYOUTS/jquery-1.9.1.js
if [ ! -f $jq075 ] || [ ! -f $jq056 ]; then
  jq=$(mktemp -d)
  npm pack -s jquery@1.9.1 --pack-destination "$jq" >/dev/null
  tar xzf "$jq"/jquery-1.9.1.tgz -C "$jq" package/jquery.min.js package/jquery.js
  mkdir -p "$(dirname $jq075)"
  cp "$jq"/package/jquery.min.js $jq075
  cp "$jq"/package/jquery.js $jq056
  rm -rf "$jq"
fi

export MONO_IOMAP=all
dotnet build Daltedor.sln -nologo -v q
# the syntax of the solution's own client scripts
find */TEMPLATE -name '*.js' ! -name 'jquery-*' -print0 | xargs -0 -n1 node --check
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
