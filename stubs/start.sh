#!/usr/bin/env bash
# Starts every stand-in under stubs/ (each folder's start.sh) in the background; see README.
set -e
here=$(cd "$(dirname "$0")" && pwd)
for s in "$here"/*/start.sh; do
  [ -f "$s" ] || continue
  bash "$s"
done
