#!/bin/sh
# Builds every native stand-in in stubs/ into stubs/lib/lib<name>.so; the build copies them beside
# each program and test.
set -e
cd "$(dirname "$0")"
mkdir -p lib
for dir in */; do
    name=${dir%/}
    [ -n "$(ls "$name"/*.c 2>/dev/null)" ] || continue
    gcc -shared -fPIC -O2 -Wall -o "lib/lib$name.so" "$name"/*.c $(cat "$name/libs" 2>/dev/null)
done
