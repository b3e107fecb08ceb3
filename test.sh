#!/usr/bin/env bash
# Builds everything and runs the NUnit tests under mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -c Release -nologo -clp:ErrorsOnly --artifacts-path artifacts
runner=$(ls ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)
mono "$runner" artifacts/bin/Game.Tests/release/Game.Tests.dll --noresult --labels=Off --inprocess "$@"
