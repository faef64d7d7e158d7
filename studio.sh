#!/usr/bin/env bash
# The start: builds, runs the progressions server replacement on this machine and the Studio through it.
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/ChordProgressionStudio.slnx" -v quiet -nologo >&2
[ -f progressions.txt ] || cp "$root/stubs/ProgressionsServer/seed.txt" progressions.txt
port="${PROGRESSIONS_PORT:-8765}"
log="$(mktemp)"
dotnet "$root/stubs/ProgressionsServer/bin/Debug/net10.0/ProgressionsServer.dll" progressions.txt "$port" >"$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
for i in $(seq 50); do grep -q listening "$log" && break; sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet "$root/Studio/bin/Debug/net10.0/Studio.dll"
