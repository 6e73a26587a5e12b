#!/usr/bin/env bash
# Builds Enterprise.sln and the tests, prepares what the tests need, runs xunit under Mono
# and prints the runner's totals as a last line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# ValraFen mails to the host named "smtp": on this machine that name is the test's own listener.
grep -qw smtp /etc/hosts || echo "127.0.0.1 smtp" >> /etc/hosts
# Firebird 3 server (Debian's firebird3.0-server) on 127.0.0.1 with the database made from db/TCS.sql.
# The program's connection (TCSAppBase's AppBaseSettings) is embedded-style: it ignores its data source and opens
# %PUBLIC%\Documents\TCS\TCS.FDB, so the PUBLIC folder setting carries the host ("127.0.0.1:/dir").
# SYSDBA gets the placeholder password that connection string holds: a test value, not a secret.
fbpw=YOUR_DB_PASSWORD
# TCS_DB_DIR: another folder for the database, so that two checkouts can test side by side.
fbdir="${TCS_DB_DIR:-/tmp/tcs-firebird}"
export public="127.0.0.1:$fbdir"
fbdb="${public}/Documents/TCS\\TCS.FDB"
if ! pgrep -x firebird >/dev/null; then
  mkdir -p /run/firebird3.0 && chown firebird:firebird /run/firebird3.0
  mkdir -p /tmp/firebird-server && chown firebird:firebird /tmp/firebird-server
  FIREBIRD_LOCK=/tmp/firebird-server start-stop-daemon --start --quiet --chuid firebird:firebird --exec /usr/sbin/fbguard -- -daemon -forever -pidfile /run/firebird3.0/firebird.pid
fi
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/3050) 2>/dev/null && break; sleep 0.2; done
rm -rf "$fbdir" && mkdir -p "$fbdir/Documents" && chown -R firebird:firebird "$fbdir"
if ! echo "create database '$fbdb' user 'SYSDBA' password '$fbpw' default character set UTF8;" | timeout 120 isql-fb -q 2>/dev/null; then
  . /etc/firebird/3.0/SYSDBA.password  # the password Debian's install gave SYSDBA
  echo "create database '$fbdb' user 'SYSDBA' password '$ISC_PASSWORD' default character set UTF8;
alter user SYSDBA password '$fbpw'; commit;" | timeout 120 isql-fb -q || exit 1
fi
timeout 300 isql-fb -q -b -user SYSDBA -password "$fbpw" -i db/TCS.sql "$fbdb" || exit 1
# A Firebird engine that a test loads in-process (a local database path) keeps its own lock folder, so it can't block the server.
export FIREBIRD_LOCK=/tmp/firebird-tests
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly || exit 1
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*' | head -1)
# One Xvfb for the run. The runner is watched: under Mono it can stall on its way out (the Firebird
# client's clean-up when the test domain unloads) or, seldom, between tests; a stall after the last test
# ends the runner and the per-test lines give the totals; a stall or an end before the last test runs the
# tests again (three tries at most).
# Xvfb picks a free display itself (-displayfd): two runs that picked the same one shared one Xvfb, and the
# first to end took the other's display away.
disp=$(mktemp)
Xvfb -displayfd 3 -nolisten tcp 3>"$disp" >/dev/null 2>&1 & xvfb=$!; disown
for i in $(seq 100); do [ -s "$disp" ] && break; sleep 0.1; done
export DISPLAY=":$(cat "$disp")"; rm -f "$disp"
log=$(mktemp)
for attempt in 1 2 3; do
  mono "$runner" tests/bin/Debug/net48/Enterprise.Tests.dll -noshadow -parallel none -verbose "$@" >"$log" 2>&1 & pid=$!; disown
  size=0; still=0
  while kill -0 "$pid" 2>/dev/null && [ "$still" -lt 180 ]; do
    grep -q 'Total: [0-9]' "$log" && break
    grep -q '^  Finished:' "$log" && [ "$still" -ge 20 ] && break
    sleep 1
    now=$(stat -c %s "$log"); if [ "$now" = "$size" ]; then still=$((still + 1)); else size=$now; still=0; fi
  done
  sleep 1; kill -9 "$pid" 2>/dev/null
  grep -q '^  Finished:' "$log" && break
  echo "The runner stalled or ended before the last test, after: $(grep -E '\[STARTING\]' "$log" | tail -1)"
done
kill -9 "$xvfb" 2>/dev/null
grep -vE '\[(STARTING|FINISHED)\]' "$log"
sum=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | sed -E 's/[^0-9]+/ /g')
if [ -z "$sum" ] && grep -q '^  Finished:' "$log"; then
  sum="$(grep -c '\[FINISHED\]' "$log") 0 $(grep -c '\[FAIL\]' "$log") $(grep -c '\[SKIP\]' "$log")"
fi
rm -f "$log"
if [ -z "$sum" ]; then echo "0 passed, 1 failed (the runner did not finish)"; exit 1; fi
read -r t e f s <<<"$sum"
echo "$((t - e - f - s)) passed, $((e + f)) failed, $s skipped"
[ $((e + f)) -eq 0 ]
