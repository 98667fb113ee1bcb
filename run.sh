#!/bin/bash
# belriVex local runs: ./run.sh build | db | start | test
# start serves the application at http://127.0.0.1:8080/ (sign in as admin / admin).
# SQL Server and the outside services are stood in for by the programs in stubs/ (see README).
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
RUN="$ROOT/.run"
PG="Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=belrivex"
SQLSTUB="stubs/SqlServerStub/bin/Release/net10.0/SqlServerStub.dll"
SERVICES="stubs/ExternalServices/bin/Release/net10.0/ExternalServices.dll"
export MONO_IOMAP=all
mkdir -p "$RUN"

build() {
    [ -x "$RUN/azurite/node_modules/.bin/azurite-blob" ] || npm install --prefix "$RUN/azurite" azurite@3.37.0 > "$RUN/npm.log" 2>&1
    dotnet build belriVex.sln -nologo -v q
    dotnet build stubs/SqlServerStub -c Release -nologo -v q
    dotnet build stubs/ExternalServices -c Release -nologo -v q
}

postgres() {
    pg_ctlcluster 15 main start 2>/dev/null || true
    for _ in $(seq 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
    su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\"" >/dev/null
}

database() {
    postgres
    local scripts=(db/schema.sql db/seed.sql)
    [ -f db/procedures.sql ] && scripts+=(db/procedures.sql)
    dotnet "$SQLSTUB" --pg "$PG" --create --run "${scripts[@]}"
}

wait_port() {
    for _ in $(seq 60); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 1; done
    echo "nothing answers on port $1" >&2; return 1
}

services() {
    dotnet "$SQLSTUB" --port 14330 --pg "$PG" > "$RUN/sqlstub.log" 2>&1 &
    echo $! > "$RUN/sqlstub.pid"
    DOTNET_hostBuilder__reloadConfigOnChange=false dotnet "$SERVICES" --urls http://127.0.0.1:5080 --data "$RUN/servicios" --archivos 007_belriVexWeb/App_Data/archivos > "$RUN/servicios.log" 2>&1 &
    echo $! > "$RUN/servicios.pid"
    node "$RUN/azurite/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 \
        --location "$RUN/azurite-data" --skipApiVersionCheck > "$RUN/azurite.log" 2>&1 &
    echo $! > "$RUN/azurite.pid"
    wait_port 14330; wait_port 5080; wait_port 10000
    contenedor belrivex
}

# Azure Blob storage for companies that keep their files online: azurite (npm) on 10000 with the
# well-known development account; the container the Web.config names is made as an operator would.
contenedor() {
    local acc=devstoreaccount1 clave='Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw=='
    local fecha version=2021-08-06 firma
    fecha=$(LC_ALL=C date -u '+%a, %d %b %Y %H:%M:%S GMT')
    firma=$(printf "PUT\n\n\n\n\n\n\n\n\n\n\n\nx-ms-date:%s\nx-ms-version:%s\n/%s/%s/%s\nrestype:container" "$fecha" "$version" "$acc" "$acc" "$1" \
        | openssl dgst -sha256 -mac HMAC -macopt "hexkey:$(echo -n "$clave" | base64 -d | od -An -tx1 | tr -d " \n")" -binary | base64 -w0)
    curl -s -o /dev/null -X PUT -H "x-ms-date: $fecha" -H "x-ms-version: $version" -H "Content-Length: 0" \
        -H "Authorization: SharedKey $acc:$firma" "http://127.0.0.1:10000/$acc/$1?restype=container"
}

stop() {
    for p in "$RUN"/*.pid; do [ -f "$p" ] && { kill "$(cat "$p")" 2>/dev/null || true; }; rm -f "$p"; done
    true
}

web() {
    mkdir -p 007_belriVexWeb/App_Data/archivos
    cat > "$RUN/nginx.conf" <<NGINX
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/007_belriVexWeb;
        location ~ ^/(bin|obj|App_Data)/ { return 404; }
        location ~ \.(cshtml|config|cs|dll|pdb)\$ { return 404; }
        location ~ ^/(Content|Scripts)/ { try_files \$uri =404; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
NGINX
    fastcgi-mono-server4 /applications=/:"$ROOT/007_belriVexWeb" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    wait_port 9000
}

case "${1:-}" in
    build) build ;;
    db) build; database ;;
    start)
        build; database; services; web
        trap stop EXIT
        echo "belriVex: http://127.0.0.1:8080/"
        nginx -c "$RUN/nginx.conf"
        ;;
    test)
        build; database; services; web
        trap stop EXIT
        nginx -c "$RUN/nginx.conf" &
        wait_port 8080
        dotnet build tests/belriVex.Tests -nologo -v q
        mono "$(find ~/.nuget/packages/xunit.runner.console/2.9.3 -name xunit.console.exe | grep net472 | head -1)" \
            tests/belriVex.Tests/bin/Debug/belriVex.Tests.dll -noshadow -parallel none | tee "$RUN/tests.log"
        ;;
    *) echo "usage: ./run.sh build|db|start|test" >&2; exit 2 ;;
esac
