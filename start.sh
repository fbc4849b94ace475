#!/bin/sh
# Builds the project, applies the schema and serves src/ on http://127.0.0.1:8080 until stopped.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
sqlite3 src/App_Data/Welririx.db < src/App_Data/schema.sql
run=$(mktemp -d)
cat > "$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
	access_log off;
	client_body_temp_path $run/body;
	fastcgi_temp_path $run/fastcgi;
	server {
		listen 127.0.0.1:8080;
		root $PWD/src;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:9000;
		}
	}
}
EOF
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
trap 'kill $!' EXIT
nginx -c "$run/nginx.conf"
