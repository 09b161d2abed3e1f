#!/usr/bin/env bash
# Starts the monitor with the stand-in for its EKG device (not the real device): builds the
# modem-line shim when it is missing, starts ekg_device.py in the program's output folder, runs
# the program there with the shim preloaded, and stops the device when the program exits.
# Usage: stubs/ekg-device/start.sh [BEATS_PER_MINUTE]   (after the build; 72 when not given)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
output="$here/../../src/bin/Debug/net48"

[ -f "$here/modem_lines.so" ] || gcc -shared -fPIC -o "$here/modem_lines.so" "$here/modem_lines.c" -ldl

cd "$output"
python3 "$here/ekg_device.py" . "${1:-72}" &
device=$!
trap 'kill $device 2>/dev/null; wait $device 2>/dev/null || true' EXIT
LD_PRELOAD="$here/modem_lines.so" mono PatientMonitor.exe
