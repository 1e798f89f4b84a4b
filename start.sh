#!/usr/bin/env bash
# Starts the program: the CB server stand-in (stubs/CBServer) with its data file, then the Word stand-in
# (stubs/WordHost) with the add-in loaded; the add-in's CBWordAddIn.dll.config points it at that server.
# Arguments are passed to the Word stand-in (a .docx to open). Without a display, run it under xvfb-run -a.
set -e
cd "$(dirname "$0")"
dotnet build CBWordAddIn.sln -v quiet -nologo
mono stubs/CBServer/bin/Debug/net48/CBServer.exe 8731 stubs/CBServer/bin/Debug/net48/data.json < /dev/null &
server=$!
trap 'kill $server' EXIT
mono stubs/WordHost/bin/Debug/net48/WordHost.exe 004_CBWordAddIn/bin/Debug/net48/CBWordAddIn.dll "$@"
