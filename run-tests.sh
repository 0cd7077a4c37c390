#!/bin/bash
# Builds every part into bin/, creates the test databases (db/create.sh: root, Firebird 3) and
# runs all tests under Mono.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build AccessControl.slnx -nologo -v q
bash db/create.sh
bash stubs/serial/ports.sh
# The window tests need an X display; the stand-in hand readers take hands from RECOGSYS_INPUT.
export RECOGSYS_INPUT=$(mktemp)
[ -n "$DISPLAY" ] || run="xvfb-run -a"
LD_PRELOAD=$PWD/stubs/serial/libptyioctl.so $run mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/Tests.dll
