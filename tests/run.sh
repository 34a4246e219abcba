#!/usr/bin/env bash
# Builds the program, then runs the real .exe under mono with answers piped to it, each run in a
# fresh working folder with MONO_REGISTRY_PATH pointing at a temporary registry.
set -u
cd "$(dirname "$0")/.."
dotnet build -nologo -v q Keyboard_change.csproj || exit 1
exe=$PWD/bin/Debug/net48/Keyboard_change.exe
passed=0 failed=0
root=$(mktemp -d) && trap 'rm -rf "$root"' EXIT
check() { if [ "$2" = 0 ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }

# Fresh working folder and registry holding the key folder; the program's exit code is not
# asserted, as the run ends at Process.Start under Mono.
fresh() {
    work=$(mktemp -d "$root/run.XXXX")
    key="$work/reg/LocalMachine/system/currentcontrolset/control/keyboard layout"
    mkdir -p "$key"
}
run() { (cd "$work" && MONO_REGISTRY_PATH="$work/reg" mono "$exe" 2>/dev/null); }

# New map: caps becomes lctrl, rwin is disabled, prtsc becomes esc after a mistyped name is asked again.
fresh
printf '3\ncaps\nlctrl\nrwin\ndisable\nprtscc\nesc\nprtsc\n\n' | run >/dev/null
reg=$(tr -d '\r' <"$work/C:\\Keyboard Change\\Change\\ScancodeChange.reg")
grep -qxF 'Windows Registry Editor Version 5.00' <<<"$reg" &&
grep -qxF '[HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Keyboard Layout]' <<<"$reg" &&
grep -qxF '"Scancode Map"=hex:00,00,00,00,00,00,00,00,04,00,00,00,1D,00,3A,00,00,00,5C,E0,01,00,37,E0,00,00,00,00' <<<"$reg"
check "new map writes the .reg file" $?

# Undo: an empty answer keeps an existing map, y deletes it.
fresh
printf '<values><value name="Scancode Map" type="bytearray">AAAAAAAAAAACAAAAAAAAAA==</value></values>' > "$key/values.xml"
printf '\n0\n\n' | run >/dev/null
grep -q 'Scancode Map' "$key/values.xml"
check "empty answer keeps the map" $?
rm -rf "$work"/C:*
out=$(printf 'y\n\n0\n\n' | run)
grep -qF 'Close this program and restart for changes to take affect.' <<<"$out" && ! grep -q 'Scancode Map' "$key/values.xml"
check "y deletes the map" $?

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
