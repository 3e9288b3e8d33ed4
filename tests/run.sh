#!/usr/bin/env bash
# Restores, builds and runs every test; ends with one line "N passed, N failed" over all test
# assemblies, and exits non-zero on a failure or when no test ran.
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build ZALRARIO.sln -nologo -v q || exit 1
log=$(mktemp)
xvfb-run -a dotnet test ZALRARIO.sln --no-build -nologo 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\), Skipped: *\([0-9]*\).*/\1 \2 \3/p' "$log" |
  awk '{f+=$1; p+=$2; s+=$3} END {printf "%d passed, %d failed\n", p, f; exit (p + f == 0)}' || status=1
exit $status
