#!/usr/bin/env bash
# One command for the whole back end:
#   ./run.sh start   install what is missing, build, start PostgreSQL, the stand-ins and the site
#   ./run.sh stop    stop what start started
#   ./run.sh test    start, run the tests against http://127.0.0.1:8080, stop
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/.run
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light libgdiplus fonts-farsiweb postgresql python3"

install() {
    local missing=""
    for p in $PACKAGES; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
    if [ -n "$missing" ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
    fi
}

start_db() {
    local version
    version=$(ls /usr/lib/postgresql | sort -n | tail -1)
    pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main >/dev/null
    pg_ctlcluster "$version" main start 2>/dev/null || true
    until su postgres -c "psql -qtAc 'SELECT 1'" >/dev/null 2>&1; do sleep 1; done
    su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname = 'tallarel'\"" | grep -q 1 ||
        su postgres -c "psql -qc \"CREATE ROLE tallarel LOGIN PASSWORD 'tallarel'\""
    su postgres -c "psql -qtAc \"SELECT 1 FROM pg_database WHERE datname = 'tallarel'\"" | grep -q 1 ||
        su postgres -c "psql -qc 'CREATE DATABASE tallarel OWNER tallarel'"
    PGPASSWORD=tallarel PGOPTIONS="-c client_min_messages=warning" psql -q -h 127.0.0.1 -U tallarel -d tallarel -v ON_ERROR_STOP=1 -f "$ROOT/db/schema.sql" >/dev/null
}

wait_for() {
    for _ in $(seq 1 120); do curl -sf -o /dev/null "$1" && return 0; sleep 1; done
    echo "no answer from $1" >&2; return 1
}

start() {
    install
    dotnet build "$ROOT/src/Tallarel.Api.csproj" -nologo -v q
    mkdir -p "$RUN"
    start_db
    nohup python3 "$ROOT/stubs/telegram_api.py" 8081 >"$RUN/telegram.log" 2>&1 & echo $! >"$RUN/telegram.pid"
    nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$RUN/site.log" 2>&1 &
    echo $! >"$RUN/site.pid"
    sed -e "s|@ROOT@|$ROOT|g" -e "s|@RUN@|$RUN|g" "$ROOT/deploy/nginx.conf" >"$RUN/nginx.conf"
    nginx -c "$RUN/nginx.conf"
    wait_for http://127.0.0.1:8081/messages/0
    wait_for http://127.0.0.1:8080/v1/m/tc/
    echo "started: http://127.0.0.1:8080 (stop with ./run.sh stop)"
}

stop() {
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    for name in site telegram; do
        [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
        rm -f "$RUN/$name.pid"
    done
    pg_ctlcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main stop 2>/dev/null || true
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test)
        trap stop EXIT
        start
        dotnet test "$ROOT/tests/Tallarel.Api.Tests" -nologo
        ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
