#!/usr/bin/env bash
# Starts the game's server stand-in on this machine, then the player; the server stops when the player ends.
set -eu
cd "$(dirname "$0")"
dotnet build Game.slnx -v quiet -nologo > /dev/null
export GAME_SERVER_URL="${GAME_SERVER_URL:-http://127.0.0.1:8931/}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$GAME_SERVER_URL" > /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet player/bin/Debug/net10.0/Player.dll
