#!/usr/bin/env bash
# Builds and starts the login-service stand-in in the background, and waits until it answers.
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=$(sed -n 's/^PORT=//p' "$here/settings.ini")
dotnet build -v q -nologo "$here/LoginService.csproj" -o "$here/bin/out" >/dev/null
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  nohup dotnet "$here/bin/out/LoginService.dll" >/tmp/login-service.log 2>&1 &
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
fi
