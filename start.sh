#!/usr/bin/env bash
# Starts the stand-ins, runs the example HIS host on the request files given, in order and in
# one process, and stops what it started. Example: ./start.sh examples/requests/SignIn.json
set -eu
files=()
for f in "$@"; do files+=("$(cd "$(dirname "$f")" && pwd)/$(basename "$f")"); done
. "$(dirname "$0")/scripts/stand-ins.sh"
dotnet build "$ROOT/examples/HisHost" -nologo -v q >/dev/null
build_card_readers "$ROOT/examples/HisHost/bin/Debug/net48"
start_stand_ins
mono "$ROOT/examples/HisHost/bin/Debug/net48/HisHost.exe" "${files[@]}"
