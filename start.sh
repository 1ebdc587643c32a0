#!/usr/bin/env bash
# Starts the transfer tool with its stand-ins: the SQL Server stand-in for the old database
# (data/olddb.sqlite) and the SQLite file that stands in for the new DBISAM database (created
# from stubs/DBISAM/schema.sql where it is missing). Without a display it runs under Xvfb.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
port=14330
app=src/bin/Debug/net48
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
dotnet build src/LorvoNia.csproj -nologo -v q
mkdir -p data
[ -f "$app/newdb.sqlite" ] || sqlite3 "$app/newdb.sqlite" < stubs/DBISAM/schema.sql
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll $port data/olddb.sqlite stubs/SqlServer/schema.sql &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
if [ -n "${DISPLAY:-}" ]; then mono "$app/LorvoNia.exe"; else xvfb-run -a -s "-screen 0 1280x800x24" mono "$app/LorvoNia.exe"; fi
