#!/bin/bash
# Builds the solution (under a lock, so that concurrent builds of one work tree wait for each other).
cd "$(dirname "$0")" && exec flock /tmp/bellerio-build.lock dotnet build BELLERIO.sln -nologo -v q "$@"
