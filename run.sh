#!/usr/bin/env bash
# 后台管理 API：构建、启动（MariaDB + fastcgi-mono-server4 + nginx，均只绑定 127.0.0.1）与测试。
#   bash run.sh deps    安装所需的 Debian 软件包
#   bash run.sh start   构建并启动，Ctrl+C 停止
#   bash run.sh test    构建，用全新的数据库启动，运行测试，再停止
# 端口：HTTP_PORT（默认 8080）、FCGI_PORT（默认 9001）；数据库端口与库名取自站点 Web.config。
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
SITE=$ROOT/src/GALRALIX.Velvatro.Manage.Api
RUN=$ROOT/.run
HTTP_PORT=${HTTP_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
DB_PORT=$(grep -o 'Port=[0-9]*' "$SITE/Web.config" | cut -d= -f2)
DB_NAME=$(grep -o 'Database=[^;]*' "$SITE/Web.config" | cut -d= -f2)
PIDS=()

deps() {
  local packages="mono-devel libmono-microsoft-web-infrastructure1.0-cil mono-fastcgi-server4 nginx-light mariadb-server curl"
  if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
  fi
}

build() {
  dotnet build "$ROOT/GALRALIX.Velvatro.slnx" -nologo -v q
}

stop() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
  wait 2>/dev/null || true
}

wait_for() { # 命令 描述
  for _ in $(seq 120); do
    if eval "$1" >/dev/null 2>&1; then return 0; fi
    sleep 0.5
  done
  echo "$2 did not start; see $RUN" >&2
  return 1
}

start_db() { # 数据目录
  local data=$1
  if [ ! -d "$data/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$data" --user=root --auth-root-authentication-method=normal >"$RUN/mariadb-install.log" 2>&1
    local new=1
  fi
  mariadbd --no-defaults --datadir="$data" --user=root --socket="$RUN/mariadb.sock" --port="$DB_PORT" \
    --bind-address=127.0.0.1 --lower-case-table-names=1 --pid-file="$RUN/mariadb.pid" >"$RUN/mariadb.log" 2>&1 &
  PIDS+=($!)
  wait_for "mariadb-admin --socket='$RUN/mariadb.sock' ping" MariaDB
  if [ -n "${new:-}" ]; then
    mariadb --socket="$RUN/mariadb.sock" -e "create database $DB_NAME default character set utf8mb4"
    mariadb --socket="$RUN/mariadb.sock" "$DB_NAME" <"$SITE/App_Data/schema.sql"
  fi
}

start_site() {
  fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
  PIDS+=($!)
  mkdir -p "$RUN/nginx"
  cat >"$RUN/nginx.conf" <<CONF
daemon off;
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $SITE;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  nginx -c "$RUN/nginx.conf" -p "$RUN" &
  PIDS+=($!)
  wait_for "curl -sf http://127.0.0.1:$HTTP_PORT/" "The site"
}

mkdir -p "$RUN"
case "${1:-}" in
  deps) deps ;;
  start)
    trap stop EXIT
    build
    start_db "$RUN/db"
    start_site
    echo "Serving http://127.0.0.1:$HTTP_PORT/ (Ctrl+C stops)"
    wait
    ;;
  test)
    trap stop EXIT
    build
    rm -rf "$RUN/testdb" "$SITE/App_Data/logs"
    start_db "$RUN/testdb"
    start_site
    VELVATRO_URL=http://127.0.0.1:$HTTP_PORT mono "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
      "$ROOT/tests/GALRALIX.Velvatro.Tests/bin/Debug/net48/GALRALIX.Velvatro.Tests.dll"
    ;;
  *) echo "usage: bash run.sh deps|start|test" >&2; exit 2 ;;
esac
