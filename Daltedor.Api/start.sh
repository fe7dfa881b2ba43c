#!/usr/bin/env bash
# Starts the fiscal service (Daltedor.Api) on http://localhost:8888 with its stand-ins: the stand-in card (stubs/PCSC, found
# from the build folder), the card key in SoftHSM2, stubs/TaxCoreServer (https://localhost:7443, trusted through
# stubs/certs/ca.pem) and a local NTP server (chronyd serving its own clock on 127.0.0.1:123, the service's
# Daltedor:TimeServerUrl). Stand-ins already running are used as they are; those started here stop with the service.
# Data (LiteDB, config, licence file, logs/daltedor-yyyyMMdd.log) go to Daltedor:DataDirectory (appsettings.json).
# Arguments are passed to the service (e.g. --Daltedor:DataDirectory=/tmp/daltedor).
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
cd "$root"
bash stubs/make-certs.sh
pids=()
trap 'for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done' EXIT

# Local NTP: Debian's chrony.conf only asks the internet pool and serves nobody, so chronyd gets a config of its own.
if ! ss -Hlun 'sport = :123' | grep -q .; then
  conf="${TMPDIR:-/tmp}/daltedor-chrony"
  mkdir -p "$conf"
  printf '%s\n' 'allow 127.0.0.1' 'local stratum 10' 'bindaddress 127.0.0.1' 'cmdport 0' \
    "pidfile $conf/chronyd.pid" "driftfile $conf/drift" >"$conf/chrony.conf"
  chronyd -x -f "$conf/chrony.conf"   # -x: serve the clock, never set it
  for _ in $(seq 50); do [ -s "$conf/chronyd.pid" ] && break; sleep 0.1; done
  pids+=("$(cat "$conf/chronyd.pid")")
  echo "NTP: chronyd on 127.0.0.1:123"
fi

if ! (exec 3<>/dev/tcp/127.0.0.1/7443) 2>/dev/null; then
  log="${TMPDIR:-/tmp}/daltedor-taxcore.log"
  out=$(dotnet build stubs/TaxCoreServer/TaxCoreServer.csproj -nologo -v q 2>&1) || { echo "$out"; exit 1; }
  (cd stubs/TaxCoreServer && exec dotnet bin/Debug/net10.0/TaxCoreServer.dll) >"$log" 2>&1 &
  pids+=($!)
  until (exec 3<>/dev/tcp/127.0.0.1/7443) 2>/dev/null; do
    kill -0 "${pids[-1]}" 2>/dev/null || { cat "$log"; exit 1; }
    sleep 0.5
  done
  echo "TaxCore stand-in: https://localhost:7443 (log $log)"
fi

export SOFTHSM2_CONF="$root/stubs/certs/softhsm2.conf"
export Daltedor__Pkcs11ModulePath=/usr/lib/softhsm/libsofthsm2.so
export Daltedor__TrustMode=CustomCa
export Daltedor__TrustedCaCertificatePath="$root/stubs/certs/ca.pem"
cd Daltedor.Api
dotnet run --no-launch-profile -- "$@"
