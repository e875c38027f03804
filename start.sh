#!/usr/bin/env bash
# Builds the sample module and serves it in the stand-in DotNetNuke portal at http://127.0.0.1:$PORT/
# (default 8080), behind nginx, with Mono's FastCGI server on the next port.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8080}
site=$PWD/.portal
mkdir -p "$site/DesktopModules" "$site/tmp"
dotnet build 002_DotNetNukeModulesSampleMvcModule -o "$site/bin"
cp stubs/DotNetNuke/Default.aspx "$site/"
ln -sfn "$PWD/002_DotNetNukeModulesSampleMvcModule" "$site/DesktopModules/SampleMvcModule"
cat > "$site/nginx.conf" <<CONF
pid nginx.pid;
error_log stderr;
daemon off;
events {}
http {
  access_log off;
  client_body_temp_path tmp/body; fastcgi_temp_path tmp/fastcgi; proxy_temp_path tmp/proxy;
  uwsgi_temp_path tmp/uwsgi; scgi_temp_path tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME $site\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$((port + 1));
    }
  }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap 'exit 143' TERM INT
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1)) &
nginx -e stderr -p "$site/" -c nginx.conf &
echo "Serving http://127.0.0.1:$port/Default.aspx?tabid=1"
wait -n
