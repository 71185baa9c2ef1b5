#!/usr/bin/env bash
# Stand-in for starting the game with the mod installed. It builds the program and the stand-ins,
# lays out a game folder (run/, or $GAME_DIR) with scripts/ holding the program's DLLs and
# libkernel32.so, starts the stats-server stand-in (unless --no-stats) and points the program's
# StatService setting at it, then runs the host there, reading host commands from standard input.
# Usage: bash stubs/start.sh [--no-stats]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
game=${GAME_DIR:-$root/run}
port=${ZM_STATS_PORT:-8443}
stats=1
[ "${1:-}" = "--no-stats" ] && stats=0

dotnet build "$root/GTAV_Zombie.slnx" --nologo -v q > "$root/run-build.log" 2>&1 || { cat "$root/run-build.log" >&2; exit 1; }
rm -f "$root/run-build.log"
mkdir -p "$game/scripts"
cp "$root"/src/bin/Debug/net48/{GTAV_Zombie,NativeUI,ScriptHookVDotNet}.dll "$game/scripts/"
gcc -shared -fPIC -O2 -o "$game/scripts/libkernel32.so" "$root/stubs/kernel32/kernel32.c"

if [ "$stats" = 1 ]; then
    bash "$root/stubs/ZMStatService/setup-cert.sh" "$port"
    # Under Mono the program's ini is the file named "scripts\GTAV_Zombie.ini" in the game folder;
    # the default one is laid first when missing, then StatService is set in [Network].
    ini="$game/scripts\\GTAV_Zombie.ini"
    [ -f "$ini" ] || cp "$root/src/GTAV_Zombie.ini" "$ini"
    grep -v -e '^\[Network\]' -e '^StatService=' "$ini" > "$ini.tmp" || true
    printf '[Network]\nStatService=https://localhost:%s/zmstatsvc/zmstatservice.svc\n' "$port" >> "$ini.tmp"
    mv "$ini.tmp" "$ini"
    fifo=$(mktemp -u)
    mkfifo "$fifo"
    mono "$root/stubs/ZMStatService/bin/Debug/net48/ZMStatService.exe" "$port" "$game/zmstats.dat" < "$fifo" > "$game/zmstats.log" 2>&1 &
    server=$!
    exec 3> "$fifo"
    rm -f "$fifo"
    trap 'exec 3>&-; kill $server 2>/dev/null || true' EXIT
    for _ in $(seq 100); do grep -q listening "$game/zmstats.log" && break; sleep 0.1; done
fi

cd "$game"
mono "$root/stubs/ScriptHost/bin/Debug/net48/ScriptHost.exe" "$game"
