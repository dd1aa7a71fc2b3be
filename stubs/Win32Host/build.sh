#!/usr/bin/env bash
# Builds the native host stand-ins into the given output folder: libwin32host.so (kernel32, user32 and, as
# Plugins/ProcessPlugin.dll, the process plug-in) and libMobile.so (the "Mobile" SDK).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:?output folder}"
mkdir -p "$out/Plugins"
gcc -shared -fPIC -O2 -o "$out/libwin32host.so" "$here/win32host.c" -ldl
gcc -shared -fPIC -O2 -o "$out/libMobile.so" "$here/../Mobile/Mobile.c"
ln -sf ../libwin32host.so "$out/Plugins/ProcessPlugin.dll"
