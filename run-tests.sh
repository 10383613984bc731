#!/usr/bin/env bash
# Builds everything and runs the tests under Mono.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet test tests/DordaVik.Tests 2>&1
