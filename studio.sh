#!/usr/bin/env bash
# The start: builds, runs the progressions server replacement on this machine and the Studio through it.
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/ChordProgressionStudio.slnx" -v quiet -nologo >&2
[ -f progressions.txt ] || cp "$root/stubs/ProgressionsServer/seed.txt" progressions.txt
port="${PROGRESSIONS_PORT:-8765}"
dotnet "$root/stubs/ProgressionsServer/bin/Debug/net10.0/ProgressionsServer.dll" progressions.txt "$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
http_proxy="http://127.0.0.1:$port" dotnet "$root/Studio/bin/Debug/net10.0/Studio.dll"
