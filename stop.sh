#!/bin/bash
# Stops the servers that start.sh started, by the pids it wrote under run/, and waits for them to end.
cd "$(dirname "$0")"
for f in run/nginx.pid run/fastcgi.pid run/mariadb.pid; do
  if [ -f "$f" ]; then
    pid=$(cat "$f")
    kill "$pid" 2>/dev/null
    for i in $(seq 1 30); do kill -0 "$pid" 2>/dev/null || break; sleep 1; done
    rm -f "$f"
  fi
done
exit 0
