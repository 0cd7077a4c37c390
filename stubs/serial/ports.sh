#!/bin/bash
# Stand-in for serial devices: for each number n, a pty pair where the program opens COMn (Mono
# opens a port name as a file in the current folder) and the device is played on DEVn.
# Builds libptyioctl.so beside this script (needed by Mono's open: start the program with
# LD_PRELOAD=<this folder>/libptyioctl.so). Usage: ports.sh n [n ...]   (in the program's folder);
# pkill -f "$PWD/COMn" ends a pair.
set -e
here=$(cd "$(dirname "$0")" && pwd)
[ "$here/libptyioctl.so" -nt "$here/ptyioctl.c" ] || gcc -shared -fPIC -o "$here/libptyioctl.so" "$here/ptyioctl.c" -ldl
for n in "$@"; do
  rm -f "COM$n" "DEV$n"
  socat "PTY,link=$PWD/COM$n,raw,echo=0" "PTY,link=$PWD/DEV$n,raw,echo=0" >/dev/null 2>&1 &
done
for n in "$@"; do
  for _ in $(seq 50); do [ -e "COM$n" ] && [ -e "DEV$n" ] && break; sleep 0.1; done
done
