#!/usr/bin/env bash
# The start: runs the stand-in PBX server (stubs/PbxServer) in the background on 127.0.0.1, writes a Settings.xml
# that points at it unless one exists, and plays Outlook 2007 with the add-in loaded (example/OutlookHost) under Xvfb.
# Typed lines go to Outlook; lines that begin with "pbx " go to the server's console (the phone side).
# Usage: example/start.sh [STOREFILE]     (PBX_PORT sets the server's port, 47110 by default)
set -u
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
port=${PBX_PORT:-47110}
work=$(mktemp -d)
for project in "$here/OutlookHost/OutlookHost.csproj" "$top/stubs/PbxServer/PbxServer.csproj"; do
  dotnet build "$project" --nologo -v q > "$work/build.log" 2>&1 || { cat "$work/build.log" >&2; exit 1; }
done

settings="${XDG_CONFIG_HOME:-$HOME/.config}/Lorvolin/OutlookIntegration/Settings.xml"
if [ ! -f "$settings" ]; then
  mkdir -p "$(dirname "$settings")"
  cat > "$settings" <<XML
<Settings><ServerAddress>127.0.0.1</ServerAddress><ServerPort>$port</ServerPort><Extension>201</Extension><Password>pw201</Password></Settings>
XML
fi

mkfifo "$work/pbx" "$work/host"
mono "$top/stubs/PbxServer/bin/Debug/net48/PbxServer.exe" "$port" 201:Alice:pw201 202:Bob:pw202 203:Carol:pw203 \
  < "$work/pbx" 2>&1 | sed -u 's/^/pbx: /' &
exec 3> "$work/pbx"
sleep 1
xvfb-run -a mono "$here/OutlookHost/bin/Debug/net48/OutlookHost.exe" "$@" < "$work/host" &
host=$!
exec 4> "$work/host"
trap 'exec 3>&- 4>&-; pkill -f "PbxServer.exe $port" ; rm -rf "$work"' EXIT
while kill -0 "$host" 2>/dev/null && IFS= read -r line; do
  case "$line" in
    "pbx "*) printf '%s\n' "${line#pbx }" >&3 ;;
    *) printf '%s\n' "$line" >&4 ;;
  esac
done
exec 4>&-
wait "$host"
