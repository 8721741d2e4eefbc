#!/usr/bin/env bash
# Liest den Stand-in-Zaehler (stubs/DeviceStandIn/samples/readout.txt) ueber ein socat-Pty-Paar aus.
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
work="$(mktemp -d)"
trap 'kill $(jobs -p) 2>/dev/null || true; rm -rf "$work"' EXIT

gcc -shared -fPIC -o "$work/pty_shim.so" "$root/stubs/SerialAdapter/pty_shim.c" -ldl
socat pty,raw,echo=0,link="$work/A" pty,raw,echo=0,link="$work/B" &
while [ ! -e "$work/A" ] || [ ! -e "$work/B" ]; do sleep 0.1; done

dotnet build -v q "$root/stubs/DeviceStandIn" >/dev/null
dotnet build -v q "$root/examples/ReadMeter" >/dev/null
dotnet run --no-build --project "$root/stubs/DeviceStandIn" -- "$work/B" "$root/stubs/DeviceStandIn/samples/readout.txt" &
sleep 1
LD_PRELOAD="$work/pty_shim.so" dotnet run --no-build --project "$root/examples/ReadMeter" -- "$work/A" 1
