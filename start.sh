#!/bin/bash
# Builds MS.Services into web/bin and serves web/ at http://127.0.0.1:${PORT:-8080}/
# through Mono's fastcgi-mono-server4 behind nginx. Pids, logs and data go under run/.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/run
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9081}
export MONO_IOMAP=all
# Mono's VBCodeProvider runs vbnc from PATH: stubs/VisualBasic/vbnc hands on to the SDK's vbc.
export PATH="$ROOT/stubs/VisualBasic:$PATH"
export MONO_MESSAGING_PROVIDER=Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ

DB_PORT=${DB_PORT:-3307}

dotnet build src/MS.Services.csproj -nologo -v q -clp:ErrorsOnly
dotnet build stubs/SignIn/SignIn.csproj -nologo -v q -clp:ErrorsOnly
dotnet build tests/Plugins/Plugins.csproj -nologo -v q -clp:ErrorsOnly
./stop.sh >/dev/null 2>&1 || true
mkdir -p "$RUN/nginx/tmp"

# MariaDB with the demo database (web/data/schema.sql), on 127.0.0.1:$DB_PORT.
if [ ! -d "$RUN/mariadb/data/mysql" ]; then
  mkdir -p "$RUN/mariadb"
  mariadb-install-db --user=root --datadir="$RUN/mariadb/data" --auth-root-authentication-method=normal \
      --skip-test-db > "$RUN/mariadb/install.log" 2>&1
fi
mariadbd --no-defaults --user=root --datadir="$RUN/mariadb/data" --bind-address=127.0.0.1 --port=$DB_PORT \
    --socket="$RUN/mariadb/mariadb.sock" --pid-file="$RUN/mariadb/mariadb.pid" > "$RUN/mariadb/server.log" 2>&1 &
echo $! > "$RUN/mariadb.pid"
for i in $(seq 1 60); do
  mariadb-admin --no-defaults --socket="$RUN/mariadb/mariadb.sock" -uroot ping >/dev/null 2>&1 && break
  sleep 1
done
mariadb --no-defaults --socket="$RUN/mariadb/mariadb.sock" -uroot < web/data/schema.sql

# RabbitMQ on 127.0.0.1:5672, under which Mono's System.Messaging keeps the MSMQ executor's queues.
mkdir -p "$RUN/rabbitmq"
echo '[].' > "$RUN/rabbitmq/enabled_plugins"
rabbit_env() {
  env HOME="$RUN/rabbitmq" RABBITMQ_NODENAME=rabbit@localhost RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 \
      ERL_EPMD_ADDRESS=127.0.0.1 RABBITMQ_MNESIA_BASE="$RUN/rabbitmq/mnesia" RABBITMQ_LOG_BASE="$RUN/rabbitmq/log" \
      RABBITMQ_ENABLED_PLUGINS_FILE="$RUN/rabbitmq/enabled_plugins" \
      RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS="-kernel inet_dist_use_interface {127,0,0,1}" "$@"
}
rabbit_env /usr/lib/rabbitmq/bin/rabbitmq-server > "$RUN/rabbitmq/server.log" 2>&1 &
echo $! > "$RUN/rabbitmq.pid"
for i in $(seq 1 60); do
  rabbit_env /usr/lib/rabbitmq/bin/rabbitmqctl -q status >/dev/null 2>&1 && break
  sleep 1
done

cat > "$RUN/nginx/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $RUN/nginx/access.log;
  client_body_temp_path $RUN/nginx/tmp/body;
  fastcgi_temp_path $RUN/nginx/tmp/fastcgi;
  proxy_temp_path $RUN/nginx/tmp/proxy;
  uwsgi_temp_path $RUN/nginx/tmp/uwsgi;
  scgi_temp_path $RUN/nginx/tmp/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/web;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

(cd web && exec fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:$FCGI_PORT \
    > "$RUN/fastcgi.log" 2>&1) &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx/nginx.conf" > "$RUN/nginx/stdout.log" 2>&1 &
echo $! > "$RUN/nginx.pid"

for i in $(seq 1 60); do
  code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/")
  if [ "$code" != 000 ] && [ "$code" != 502 ]; then break; fi
  sleep 1
done
echo "serving http://127.0.0.1:$PORT/ (stop with ./stop.sh)"
