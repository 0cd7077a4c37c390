#!/bin/bash
# Builds every part into bin/ and runs all tests under Mono.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build AccessControl.slnx -nologo -v q
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/Tests.dll
