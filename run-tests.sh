#!/usr/bin/env bash
# Builds everything, starts the stand-ins and runs the tests under Mono.
set -eu
. "$(dirname "$0")/scripts/stand-ins.sh"
dotnet build "$ROOT/tests/DordaVik.Tests" -nologo -v q
build_card_readers "$ROOT/tests/DordaVik.Tests/bin/Debug/net48"
start_stand_ins
dotnet test "$ROOT/tests/DordaVik.Tests" --no-build "$@" 2>&1
