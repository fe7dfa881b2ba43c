#!/usr/bin/env bash
# Builds the SmarterMail cmdlets (SmarterMail.Command) and this stand-in mail server, starts the stand-in on 127.0.0.1:9998
# (settings in appsettings.json; log in stubs/SmarterMailServer/bin/server.log) and opens pwsh with the module
# imported; the stand-in stops with pwsh. Arguments, if any, are run as a pwsh command instead of a shell.
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
cd "$root"
for p in stubs/SmarterMailServer/SmarterMailServer.csproj SmarterMail.Command/SmarterMail.Command.csproj; do
  out=$(dotnet build "$p" -nologo -v q 2>&1) || { echo "$out"; exit 1; }
done
bin=stubs/SmarterMailServer/bin
(cd stubs/SmarterMailServer && exec dotnet bin/Debug/net10.0/SmarterMailServer.dll) >$bin/server.log 2>&1 &
pid=$!
trap 'kill $pid 2>/dev/null' EXIT
until grep -q 'listening' $bin/server.log; do kill -0 $pid 2>/dev/null || { cat $bin/server.log; exit 1; }; sleep 0.2; done
module="Import-Module '$root/SmarterMail.Command/bin/Debug/netstandard2.0/SmarterMail.Command.dll'"
if [ $# -eq 0 ]; then
  dotnet tool run pwsh -NoLogo -NoExit -Command "$module"
else
  dotnet tool run pwsh -NoLogo -Command "$module; $*"
fi
