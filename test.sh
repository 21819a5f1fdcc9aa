#!/bin/bash
# Builds, starts the program (./start.sh), runs the xunit tests under Mono and prints "N passed, N failed".
# Usage: ./test.sh [NamePart]   (runs only the tests whose full name contains NamePart)
cd "$(dirname "$0")" || exit 1
export MONO_IOMAP=all
./build.sh || { echo "0 passed, 1 failed"; exit 1; }
if [ -x ./start.sh ]; then ./start.sh || { echo "0 passed, 1 failed"; exit 1; }; fi
packages=$(dotnet nuget locals global-packages -l | sed "s/^global-packages: //")
runner=${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
filter=()
[ -n "$1" ] && filter=(-method "*$1*")
out=$(mktemp)
mono "$runner" tests/bin/Debug/net48/BELLERIO.Tests.dll -noshadow -parallel none "${filter[@]}" 2>&1 | tee "$out"
summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary"); errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
rm -f "$out"
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
[ $((failed + errors)) -eq 0 ]
