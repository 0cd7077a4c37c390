#!/bin/bash
# Creates (or recreates, empty) the main database data.gdb and photos.gdb on the local Firebird 3
# server and writes PelmenoCSv2.ini into the program folder.
# Usage (as root): db/create.sh [program folder relative to the repo, default bin]
# DB_DIR: folder of the databases, writable by the firebird user (default /var/lib/firebird/3.0/data).
set -euo pipefail
repo=$(cd "$(dirname "$0")/.." && pwd)
target="$repo/${1:-bin}"
dir=${DB_DIR:-/var/lib/firebird/3.0/data}

# Start the server unless it is listening already.
if ! ss -ltn | grep -q ':3050 '; then
  mkdir -p /run/firebird3.0 && chown firebird:firebird /run/firebird3.0
  su -s /bin/sh firebird -c "/usr/sbin/fbguard -daemon -forever"
  for _ in $(seq 50); do ss -ltn | grep -q ':3050 ' && break; sleep 0.2; done
fi

# SYSDBA password of this install (ISC_USER / ISC_PASSWORD), also read by isql-fb.
. /etc/firebird/3.0/SYSDBA.password
export ISC_USER=SYSDBA ISC_PASSWORD
mkdir -p "$dir" && chown firebird:firebird "$dir"

create() { # $1 database file, $2 schema script
  if [ -e "$1" ]; then
    echo 'DROP DATABASE;' | isql-fb -q "localhost:$1" >/dev/null 2>&1 || rm -f "$1"
  fi
  { echo "CREATE DATABASE 'localhost:$1' USER 'SYSDBA' PASSWORD '$ISC_PASSWORD' DEFAULT CHARACTER SET UTF8;"
    cat "$2"; } | isql-fb -q -bail
}
create "$dir/data.gdb" "$repo/db/schema.sql"
create "$dir/photos.gdb" "$repo/db/photos.sql"

mkdir -p "$target"
printf '[General]\nDBConnect=localhost:%s\nUser_name=SYSDBA\nPassword=%s\n' \
  "$dir/data.gdb" "$ISC_PASSWORD" > "$target/PelmenoCSv2.ini"
echo "created $dir/data.gdb, $dir/photos.gdb; wrote $target/PelmenoCSv2.ini"
