#!/usr/bin/env bash
# The README's commands: `./build.sh test` installs the stand-ins' npm packages, builds everything and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
case "${1:-test}" in
  test)
    for d in stubs/*/; do
      if [ -f "$d/package-lock.json" ]; then (cd "$d" && npm ci --no-audit --no-fund --silent); fi
    done
    dotnet test CyroRex.sln
    ;;
  *) echo "usage: $0 test" >&2; exit 2 ;;
esac
