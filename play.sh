#!/usr/bin/env bash
# Starts the game's server stand-in on this machine, then the player; the server stops when the player ends.
set -eu
cd "$(dirname "$0")"
log=$(mktemp)
for project in player/Player.csproj stubs/GameServer/GameServer.csproj; do
    dotnet build "$project" -v quiet -nologo > "$log" || { cat "$log" >&2; exit 1; }
done
export GAME_SERVER_URL="${GAME_SERVER_URL:-http://127.0.0.1:8931/}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$GAME_SERVER_URL" > "$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q "game server on" "$log"; do
    kill -0 $server 2>/dev/null || { echo "the game server did not start" >&2; exit 1; }
    sleep 0.1
done
dotnet player/bin/Debug/net10.0/Player.dll
