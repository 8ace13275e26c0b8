#!/usr/bin/env bash
# Builds the theme and its tests, serves the site with start.sh on loopback, runs the tests
# against it and stops the site again, whatever the tests end with.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
export PORT=${PORT:-8081}
export DAY_URL=http://127.0.0.1:$PORT/FENTARO/Default.aspx
dotnet build "$root/src/App_Theme_Day.csproj"
dotnet build "$root/tests/Day.Tests.csproj"
"$root/start.sh" &
site=$!
trap 'kill $site 2>/dev/null; wait $site || true' EXIT
for _ in $(seq 60); do
    curl -sf -o /dev/null "$DAY_URL" && break
    kill -0 $site || exit 1
    sleep 1
done
dotnet test "$root/tests/Day.Tests.csproj" --no-build
