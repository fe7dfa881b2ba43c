#!/usr/bin/env bash
# Runs the weather sync (SyncWeatherJob) once, as its scheduler would, with its stand-ins: stubs/WeatherService on
# http://127.0.0.1:5088 (the WeatherServiceUrl of SyncWeatherJob.exe.config; one already running is used as it is,
# one started here stops with the job) and the farm of the example host (SP_FARM_FOLDER = the host's farm folder).
# The site of the options file needs the weather list (DALTEDOR.Typical.SharePointDataModel's module "WeatherModule") first.
#   SyncWeatherJob/start.sh [options.xml]     default: options.xml beside SyncWeatherJob.exe
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
cd "$root"
bin=SyncWeatherJob/bin/Debug/net48
options="$(realpath "${1:-$bin/options.xml}")"
for project in SyncWeatherJob/SyncWeatherJob.csproj stubs/SharePointHost/SharePointHost.csproj stubs/WeatherService/WeatherService.csproj; do
  out=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$out"; exit 1; }
done

if ! (exec 3<>/dev/tcp/127.0.0.1/5088) 2>/dev/null; then
  log="${TMPDIR:-/tmp}/weather-service.log"
  dotnet stubs/WeatherService/bin/Debug/net10.0/WeatherService.dll >"$log" 2>&1 &
  pid=$!
  trap 'kill $pid 2>/dev/null || true' EXIT
  until (exec 3<>/dev/tcp/127.0.0.1/5088) 2>/dev/null; do
    kill -0 $pid 2>/dev/null || { cat "$log"; exit 1; }
    sleep 0.5
  done
  echo "weather stand-in: http://127.0.0.1:5088 (log $log)"
fi

export SP_FARM_FOLDER="$root/stubs/SharePointHost/bin/Debug/net48/farm"
cd "$bin" && mono SyncWeatherJob.exe "$options"
