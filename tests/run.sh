#!/usr/bin/env bash
# Builds Enterprise.sln and the tests, prepares what the tests need, runs xunit under Mono
# and prints the runner's totals as a last line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# ValraFen mails to the host named "smtp": on this machine that name is the test's own listener.
grep -qw smtp /etc/hosts || echo "127.0.0.1 smtp" >> /etc/hosts
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly || exit 1
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*' | head -1)
log=$(mktemp)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Enterprise.Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
total=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | tail -1)
read -r t e f s < <(echo "$total" | grep -oE '[0-9]+' | tr '\n' ' ')
rm -f "$log"
if [ -z "${t:-}" ]; then echo "0 passed, 1 failed"; exit 1; fi
echo "$((t - e - f - s)) passed, $((e + f)) failed, $s skipped"
[ "$rc" -eq 0 ] && [ $((e + f)) -eq 0 ]
