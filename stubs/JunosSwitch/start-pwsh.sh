#!/usr/bin/env bash
# Builds the Juniper cmdlets (Juniper) and this stand-in switch, starts the stand-in on 127.0.0.1 (port from
# switch.json, 3221, or $JUNOS_PORT) and opens pwsh with the Juniper module imported; the stand-in stops with pwsh.
# Arguments, if any, are run as a pwsh command instead of an interactive shell. pwsh runs in
# stubs/JunosSwitch/bin; the stand-in logs to switch.log there.
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
cd "$root"
for p in stubs/JunosSwitch/JunosSwitch.csproj Juniper/Juniper.csproj; do
  out=$(dotnet build "$p" -nologo -v q 2>&1) || { echo "$out"; exit 1; }
done
bin=stubs/JunosSwitch/bin
dotnet $bin/Debug/net10.0/JunosSwitch.dll ${JUNOS_PORT:+--port $JUNOS_PORT} >$bin/switch.log 2>&1 &
pid=$!
trap 'kill $pid 2>/dev/null' EXIT
until grep -q listening $bin/switch.log; do kill -0 $pid 2>/dev/null || { cat $bin/switch.log; exit 1; }; sleep 0.2; done
head -1 $bin/switch.log
cd $bin
module="Import-Module '$root/Juniper/bin/Debug/netstandard2.0/Juniper.dll'"
if [ $# -eq 0 ]; then
  dotnet tool run pwsh -NoLogo -NoExit -Command "$module"
else
  dotnet tool run pwsh -NoLogo -Command "$module; $*"
fi
