#!/bin/bash
# Starts the stand-ins (stubs/EDemand, stubs/Smtp) on the addresses src/Web.config gives them, unless they run already,
# and records their PIDs in run/edemand.pid and run/smtp.pid. First makes, once per machine, a self-signed certificate
# for the EmailSmtp host and trusts it (system store and Mono's), so Query.Email's SSL mail is validated as usual.
set -e
cd "$(dirname "$0")/.."
setting() { grep -oP "key=\"$1\" value=\"\K[^\"]*" src/Web.config; }
HOST=$(setting EmailSmtp) SMTP_PORT=$(setting EmailPort) EDEMAND=$(setting "")
CERT=/usr/local/share/ca-certificates/evnevan-smtp-$HOST.crt KEY=/etc/ssl/private/evnevan-smtp-$HOST.key
if [ ! -f "$CERT" ] || [ ! -f "$KEY" ]; then
  mkdir -p /etc/ssl/private
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=$HOST" -addext "subjectAltName=DNS:$HOST" \
    -keyout "$KEY" -out "$CERT.new" 2>/dev/null
  mv "$CERT.new" "$CERT"
  update-ca-certificates >/dev/null
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
fi
dotnet build stubs/EDemand/EDemand.csproj -v q -nologo
dotnet build stubs/Smtp/Smtp.csproj -v q -nologo
mkdir -p run/mail
alive() { [ -f "run/$1.pid" ] && kill -0 "$(cat "run/$1.pid")" 2>/dev/null; }
up() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
EDEMAND_PORT=${EDEMAND%/}; EDEMAND_PORT=${EDEMAND_PORT##*:}
# a stand-in that another checkout runs on the same port serves this one too (its mails go to its own run/mail)
alive edemand || up "$EDEMAND_PORT" || { nohup dotnet stubs/EDemand/bin/Debug/net10.0/EDemand.dll --urls "${EDEMAND%/}" > run/edemand.log 2>&1 & echo $! > run/edemand.pid; }
alive smtp || up "$SMTP_PORT" || { OPENSSL_CONF=stubs/Smtp/openssl.cnf nohup dotnet stubs/Smtp/bin/Debug/net10.0/Smtp.dll "$SMTP_PORT" run/mail "$CERT" "$KEY" > run/smtp.log 2>&1 & echo $! > run/smtp.pid; }
for i in $(seq 1 100); do
  if up "$EDEMAND_PORT" && up "$SMTP_PORT"; then
    echo "stand-ins: e-demand $EDEMAND, SMTP $HOST:$SMTP_PORT with STARTTLS (mails in run/mail); PIDs in run/edemand.pid, run/smtp.pid"
    exit 0
  fi
  sleep 0.2
done
echo "the stand-ins did not come up"; cat run/edemand.log run/smtp.log; exit 1
