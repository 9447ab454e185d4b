#!/bin/sh
# Bulk User Delete on Linux: "test" installs what is missing, starts the stand-in Unity Connection
# server (PostgreSQL, with its sample data) and a display (Xvfb + openbox), builds, and runs the tests;
# "start" does the same setup, then starts the program on $DISPLAY (or on a fresh Xvfb with openbox).
# Run as root: it installs Debian packages and (re)loads the stand-in server's databases.
set -e
cd "$(dirname "$0")/.."
packages="mono-complete xvfb openbox x11-utils postgresql odbc-postgresql unixodbc libsqliteodbc"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi
sh stubs/unity-connection/setup.sh

# a display with a window manager: without one Mono never raises Form.Activated
if [ "$1" = "test" ] || [ -z "$DISPLAY" ]; then
    export DISPLAY=:97
    if ! pgrep -f "Xvfb :97" >/dev/null; then
        rm -f /tmp/.X97-lock /tmp/.X11-unix/X97
        Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
        sleep 2
        openbox >/dev/null 2>&1 &
        sleep 1
    fi
fi
export MONO_IOMAP=all

case "$1" in
    test)
        dotnet test tests/BulkUserDelete.Tests
        ;;
    start)
        dotnet build src/BulkUserDelete.csproj
        export PATH="$PWD/stubs:$PATH"    # notepad.exe, the log viewer
        echo "Log in with server localhost, alias cucadmin, password cucadmin1 (display $DISPLAY)"
        mono src/bin/Debug/net48/BulkUserDelete.exe
        ;;
    *)
        echo "usage: sudo sh tools/run.sh test|start" >&2
        exit 2
        ;;
esac
