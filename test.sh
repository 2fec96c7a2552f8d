#!/usr/bin/env bash
# Builds everything and runs all tests under Mono (Xvfb gives the tests that show windows a display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TypeMock.Productivity.sln -nologo -v q
export MONO_IOMAP=all MONO_REGISTRY_PATH="$(mktemp -d)"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" tests/TypeMock.Productivity.Tests/bin/Debug/TypeMock.Productivity.Tests.dll -noshadow | tee /tmp/xunit.$$.log
status=${PIPESTATUS[0]}
set -e
# The plain closing line: "N passed, N failed".
awk '/Total: /{gsub(",", ""); for (i = 1; i < NF; i++) { if ($i == "Total:") t += $(i+1); if ($i == "Failed:") f += $(i+1); if ($i == "Errors:") e += $(i+1) } }
     END { printf "%d passed, %d failed\n", t - f - e, f + e }' /tmp/xunit.$$.log
rm -f /tmp/xunit.$$.log
exit $status
