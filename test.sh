#!/usr/bin/env bash
# Builds everything and runs the tests: starts the SQL Server stand-in on a new old database,
# creates a new DBISAM stand-in database from its schema, runs the tests under Xvfb and stops
# the stand-in again.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
port=14331
out=tests/LorvoNia.Tests/bin/Debug/net48
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
# PatchDataBase's test rewrites the test configuration, so the build copies it afresh
rm -f "$out"/LorvoNia.Tests.dll.config
dotnet build tests/LorvoNia.Tests/LorvoNia.Tests.csproj -nologo -v q
rm -f "$out"/olddb.sqlite* "$out"/newdb.sqlite
sqlite3 "$out/newdb.sqlite" < stubs/DBISAM/schema.sql
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll $port "$out/olddb.sqlite" stubs/SqlServer/schema.sql &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
xvfb-run -a dotnet test tests/LorvoNia.Tests/LorvoNia.Tests.csproj --no-build "$@"
