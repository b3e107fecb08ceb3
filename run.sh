#!/usr/bin/env bash
# Builds everything, starts the game-server stand-in on a free local port and runs the game (the Player)
# against it; the arguments go to the Player (e.g. ./run.sh --until Menu, or --script FILE; see README);
# '--then' starts the game again after the Player before it has ended.
# Game data (PlayerPrefs, cache) lives in $UNITY_DATA_PATH (default ~/.local/share/DalreZo); delete it to
# start as a new player.
set -euo pipefail
cd "$(dirname "$0")"
art=${ARTIFACTS:-artifacts}
dotnet build Game.sln -c Release -nologo -clp:ErrorsOnly --artifacts-path "$art" >&2
port=
for p in $(shuf -i 20000-32000 -n 50); do
  if ! (exec 3<>/dev/tcp/127.0.0.1/$p) 2>/dev/null; then port=$p; break; fi
done
[ -n "$port" ] || { echo "no free port" >&2; exit 1; }
log=${SERVER_LOG:-/tmp/game-server-$port.log}
mono "$art/bin/Server/release/Server.exe" "$port" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for i in $(seq 100); do
  (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
  kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.1
done
echo "[run.sh] server on port $port, log $log" >&2
# "--then" between two sets of arguments closes the game and starts it again (same server, same data).
args=()
run() { GAME_SERVER_URL="http://127.0.0.1:$port/" mono --debug "$art/bin/Player/release/Player.exe" "${args[@]+"${args[@]}"}"; }
for a in "$@"; do
  if [ "$a" = --then ]; then run; args=(); else args+=("$a"); fi
done
run
