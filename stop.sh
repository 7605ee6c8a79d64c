#!/bin/bash
# Stops the servers that start.sh started, by the pids it wrote under run/.
cd "$(dirname "$0")"
for f in run/nginx.pid run/fastcgi.pid; do
  [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
  rm -f "$f"
done
exit 0
