#!/bin/bash
# Stops the servers that start.sh started, by the pids it wrote under run/, and waits for them to end.
cd "$(dirname "$0")"
RUN=$PWD/run
if [ -f run/rabbitmq.pid ]; then
  env HOME="$RUN/rabbitmq" RABBITMQ_NODENAME=rabbit@localhost ERL_EPMD_ADDRESS=127.0.0.1 \
      /usr/lib/rabbitmq/bin/rabbitmqctl -q stop >/dev/null 2>&1
fi
for f in run/nginx.pid run/fastcgi.pid run/mariadb.pid run/rabbitmq.pid; do
  if [ -f "$f" ]; then
    pid=$(cat "$f")
    kill "$pid" 2>/dev/null
    for i in $(seq 1 30); do kill -0 "$pid" 2>/dev/null || break; sleep 1; done
    rm -f "$f"
  fi
done
# The Erlang port mapper that RabbitMQ started, once no node is left.
pgrep -x epmd >/dev/null && ERL_EPMD_ADDRESS=127.0.0.1 epmd -kill >/dev/null 2>&1
exit 0
