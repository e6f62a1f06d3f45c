#!/usr/bin/env bash
# Makes the SMS gateway stand-in's certificate for secure.smsgateway.example (stubs/cert.pem, stubs/cert.pfx)
# and has Mono trust it for this user.
set -euo pipefail
cd "$(dirname "$0")"
if [ ! -f cert.pfx ]; then
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout key.pem -out cert.pem \
		-subj /CN=secure.smsgateway.example -addext subjectAltName=DNS:secure.smsgateway.example 2> /dev/null
	openssl pkcs12 -export -legacy -in cert.pem -inkey key.pem -out cert.pfx -passout pass:
fi
# cert-sync files certificates of one subject under one name, so replacing an older one removes
# the new one's file with it; the second run puts it back.
cert-sync --quiet --user cert.pem
cert-sync --quiet --user cert.pem
