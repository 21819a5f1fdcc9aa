#!/bin/bash
# Starts the program on 127.0.0.1: the project's MariaDB instance (data under .run/mariadb), the SQL Server
# stand-in (stubs/SqlServer), fastcgi-mono-server4 with the site 004_BELLERIO/src, and nginx in front of it;
# returns once http://127.0.0.1:$WEB_PORT/Login.aspx answers 200. What already runs and answers is left alone.
#   ./start.sh              start (idempotent)
#   ./start.sh stop         stop what this script started (pids under .run)
#   ./start.sh restart      stop, then start (e.g. after a change to the stand-in, which is rebuilt when newer)
#   ./start.sh reload-sql   load every 002_DAL/sql/*.sql again into the running database
# Settings (environment): WEB_PORT (8080), FASTCGI_PORT (9000), TDS_PORT (1433), MYSQL_PORT (3306).
# Logs: .run/*.log
cd "$(dirname "$0")" || exit 1
ROOT=$(pwd)
RUN=$ROOT/.run
SITE=$ROOT/004_BELLERIO/src
WEB_PORT=${WEB_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
TDS_PORT=${TDS_PORT:-1433}
MYSQL_PORT=${MYSQL_PORT:-3306}
SOCK=$RUN/mariadb.sock
STANDIN=$ROOT/stubs/SqlServer
STANDIN_DLL=$STANDIN/bin/Release/net10.0/SqlServerStandIn.dll
export MONO_IOMAP=all

log() { echo "start.sh: $*"; }
answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_port() { # port seconds
  local i
  for ((i = 0; i < $2 * 2; i++)); do answers "$1" && return 0; sleep 0.5; done
  return 1
}
root_sql() { mysql --no-defaults --socket="$SOCK" -uroot "$@"; }
app_sql() { mysql --no-defaults -h127.0.0.1 -P"$MYSQL_PORT" -ubellerio -pbellerio bellerio "$@"; }

load_sql() {
  local f ok=0
  for f in "$ROOT"/002_DAL/sql/*.sql; do
    [ -e "$f" ] || continue
    if ! app_sql --force < "$f" >> "$RUN/sql.log" 2> "$RUN/sql-last.err"; then ok=1; fi
    if [ -s "$RUN/sql-last.err" ]; then
      log "errors loading ${f#$ROOT/}:"; sed 's/^/  /' "$RUN/sql-last.err"; cat "$RUN/sql-last.err" >> "$RUN/sql.log"
    fi
  done
  rm -f "$RUN/sql-last.err"
  return $ok
}

stop_pid() { # name
  local f=$RUN/$1.pid pid i
  [ -f "$f" ] || return 0
  pid=$(cat "$f")
  if [ -n "$pid" ] && kill -0 "$pid" 2>/dev/null; then
    kill "$pid"
    for ((i = 0; i < 60; i++)); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
    kill -0 "$pid" 2>/dev/null && kill -9 "$pid"
    log "stopped $1 ($pid)"
  fi
  rm -f "$f"
}

start_mariadb() {
  if answers "$MYSQL_PORT"; then return 0; fi
  mkdir -p "$RUN/mariadb" "$RUN/tmp"
  if [ ! -d "$RUN/mariadb/mysql" ]; then
    log "creating the MariaDB data directory"
    mariadb-install-db --no-defaults --datadir="$RUN/mariadb" --user=root --lower-case-table-names=1 \
      --auth-root-authentication-method=socket --skip-test-db > "$RUN/mariadb-install.log" 2>&1 \
      || { log "mariadb-install-db failed, see .run/mariadb-install.log"; return 1; }
  fi
  setsid mariadbd --no-defaults --datadir="$RUN/mariadb" --user=root --bind-address=127.0.0.1 --port="$MYSQL_PORT" \
    --socket="$SOCK" --pid-file="$RUN/mariadb.pid" --lower-case-table-names=1 --tmpdir="$RUN/tmp" \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --skip-log-bin \
    --log-error="$RUN/mariadb.log" < /dev/null > /dev/null 2>&1 &
  wait_port "$MYSQL_PORT" 60 || { log "MariaDB did not start, see .run/mariadb.log"; return 1; }
  log "MariaDB on 127.0.0.1:$MYSQL_PORT"
}

create_database() {
  local i
  for ((i = 0; i < 60; i++)); do root_sql -e "SELECT 1" > /dev/null 2>&1 && break; sleep 0.5; done
  if [ -z "$(root_sql -N -e "SHOW DATABASES LIKE 'bellerio'" 2>/dev/null)" ]; then
    if ! root_sql -e "SELECT 1" > /dev/null 2>&1; then
      # Not ours (no socket access): the database must already be there.
      app_sql -e "SELECT 1" > /dev/null 2>&1 && return 0
      log "cannot reach MariaDB as root on $SOCK nor as bellerio"; return 1
    fi
    log "creating database bellerio and loading 002_DAL/sql"
    root_sql -e "CREATE DATABASE bellerio CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
      CREATE USER IF NOT EXISTS 'bellerio'@'127.0.0.1' IDENTIFIED BY 'bellerio';
      CREATE USER IF NOT EXISTS 'bellerio'@'localhost' IDENTIFIED BY 'bellerio';
      GRANT ALL PRIVILEGES ON bellerio.* TO 'bellerio'@'127.0.0.1';
      GRANT ALL PRIVILEGES ON bellerio.* TO 'bellerio'@'localhost';
      FLUSH PRIVILEGES;" || return 1
    load_sql
  fi
  return 0
}

start_standin() {
  if answers "$TDS_PORT"; then return 0; fi
  if [ ! -f "$STANDIN_DLL" ] || [ -n "$(find "$STANDIN" -maxdepth 1 \( -name '*.cs' -o -name '*.csproj' \) -newer "$STANDIN_DLL")" ]; then
    log "building the SQL Server stand-in"
    dotnet build "$STANDIN/SqlServerStandIn.csproj" -c Release -nologo -v q > "$RUN/standin-build.log" 2>&1 \
      || { log "stand-in build failed, see .run/standin-build.log"; return 1; }
  fi
  setsid dotnet "$STANDIN_DLL" --port "$TDS_PORT" --mysql-host 127.0.0.1 --mysql-port "$MYSQL_PORT" \
    < /dev/null >> "$RUN/standin.log" 2>&1 &
  echo $! > "$RUN/standin.pid"
  wait_port "$TDS_PORT" 60 || { log "stand-in did not start, see .run/standin.log"; return 1; }
  log "SQL Server stand-in on 127.0.0.1:$TDS_PORT"
}

start_fastcgi() {
  if answers "$FASTCGI_PORT"; then return 0; fi
  if [ ! -f "$SITE/bin/BELLERIO.dll" ]; then
    log "building the solution"; ./build.sh > "$RUN/build.log" 2>&1 || { log "build failed, see .run/build.log"; return 1; }
  fi
  setsid fastcgi-mono-server4 "/applications=/:$SITE" "/socket=tcp:127.0.0.1:$FASTCGI_PORT" \
    < /dev/null >> "$RUN/fastcgi.log" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
  wait_port "$FASTCGI_PORT" 60 || { log "fastcgi-mono-server4 did not start, see .run/fastcgi.log"; return 1; }
  log "fastcgi-mono-server4 on 127.0.0.1:$FASTCGI_PORT"
}

start_nginx() {
  if answers "$WEB_PORT"; then return 0; fi
  mkdir -p "$RUN/nginx"
  cat > "$RUN/nginx.conf" <<EOF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  client_max_body_size 50m;
  fastcgi_read_timeout 600s;
  server {
    listen 127.0.0.1:$WEB_PORT;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
EOF
  nginx -c "$RUN/nginx.conf" -p "$RUN/nginx" -g "daemon on;" > "$RUN/nginx.log" 2>&1 \
    || { log "nginx did not start, see .run/nginx.log"; return 1; }
  wait_port "$WEB_PORT" 20 || { log "nginx did not start, see .run/nginx-error.log"; return 1; }
  log "nginx on http://127.0.0.1:$WEB_PORT/"
}

wait_login() { # the first request compiles the site: allow about 3 minutes
  local code end=$((SECONDS + 180))
  while ((SECONDS < end)); do
    code=$(curl -s -o /dev/null -m 120 -w '%{http_code}' "http://127.0.0.1:$WEB_PORT/Login.aspx")
    [ "$code" = 200 ] && { log "http://127.0.0.1:$WEB_PORT/Login.aspx answers"; return 0; }
    sleep 2
  done
  log "http://127.0.0.1:$WEB_PORT/Login.aspx does not answer 200 (last: $code), see .run/fastcgi.log"
  return 1
}

stop_all() {
  stop_pid nginx
  stop_pid fastcgi
  stop_pid standin
  stop_pid mariadb
}

install_packages() { # the Debian packages the program runs on, when one is missing
  { command -v mono && command -v fastcgi-mono-server4 && command -v nginx && command -v mariadbd; } > /dev/null && return 0
  log "installing mono-complete mono-fastcgi-server4 nginx-light mariadb-server"
  { apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 \
      nginx-light mariadb-server; } > "$RUN/apt.log" 2>&1 || { log "install failed, see .run/apt.log"; return 1; }
}

start_all() {
  mkdir -p "$RUN"
  install_packages && start_mariadb && create_database && start_standin && start_fastcgi && start_nginx && wait_login
}

case "$1" in
  stop)
    stop_all
    ;;
  restart)
    stop_all
    start_all
    ;;
  reload-sql)
    mkdir -p "$RUN"
    load_sql && log "002_DAL/sql loaded"
    ;;
  "" | start)
    start_all
    ;;
  *)
    echo "usage: $0 [stop|restart|reload-sql]"; exit 2
    ;;
esac
