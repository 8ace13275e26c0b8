#!/usr/bin/env bash
# Builds the Day theme if needed and serves site/ at http://127.0.0.1:${PORT:-8080}/FENTARO/
# with fastcgi-mono-server4 behind nginx, until Ctrl-C; then stops both.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
dll=$root/site/bin/App_Theme_Day.dll
if [ ! "$dll" -nt "$root/src/Day.generated.cs" ] || [ ! "$dll" -nt "$root/src/App_Theme_Day.csproj" ]; then
    dotnet build "$root/src/App_Theme_Day.csproj"
fi
run=$(mktemp -d)
sed -e "s|@PORT@|$port|g" -e "s|@SITE@|$root/site|g" -e "s|@RUN@|$run|g" "$root/nginx.conf" > "$run/nginx.conf"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 130' INT TERM
fastcgi-mono-server4 /applications=/FENTARO:"$root/site" /socket=unix:"$run/fastcgi.sock" &
pids+=($!)
nginx -p "$run" -e stderr -c "$run/nginx.conf" -g "daemon off; user $(id -un);" &
pids+=($!)
echo "Serving http://127.0.0.1:$port/FENTARO/Default.aspx (Ctrl-C stops)"
wait -n
