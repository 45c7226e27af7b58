#!/usr/bin/env bash
# Builds everything and runs all tests under Mono and Xvfb (README: what the machine needs).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.slnx
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noappdomain "$@"
