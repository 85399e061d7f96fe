#!/usr/bin/env bash
# Builds, starts the stand-in server on loopback, runs the example client against it with the
# given arguments (user password sql), then stops the server.
set -e
cd "$(dirname "$0")/.."
dotnet build examples/KNmRagasClient -nologo -v q > /dev/null
dotnet build stubs/KNmRagasServer -nologo -v q > /dev/null
log=$(mktemp)
mono stubs/KNmRagasServer/bin/Debug/net48/KNmRagasServer.exe net.tcp://localhost:8523/KNmRagas > "$log" &
trap 'kill $!; rm -f "$log"' EXIT
until grep -q listening "$log"; do kill -0 $!; sleep 0.2; done
mono examples/KNmRagasClient/bin/Debug/net48/KNmRagasClient.exe localhost:8523 KNmRagas "$@"
