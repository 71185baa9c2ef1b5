#!/bin/sh
# Stand-in for the online stats server, written for this project: sets up https for it on Mono.
# Usage: setup-cert.sh PORT
# Makes a self-signed certificate for localhost (once) in ~/.config/.mono/zmstats/, installs it for
# Mono's HttpListener on PORT (httplistener/PORT.cer in DER, PORT.pvk) and makes Mono's client trust it.
set -e
port=${1:?usage: setup-cert.sh PORT}
mono_dir="$HOME/.config/.mono"
dir="$mono_dir/zmstats"
mkdir -p "$dir" "$mono_dir/httplistener"
if [ ! -f "$dir/cert.pem" ] || [ ! -f "$dir/key.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
        -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
fi
openssl x509 -in "$dir/cert.pem" -outform DER -out "$dir/cert.der"
if ! cmp -s "$dir/cert.der" "$mono_dir/httplistener/$port.cer" || [ ! -f "$mono_dir/httplistener/$port.pvk" ]; then
    openssl rsa -in "$dir/key.pem" -outform PVK -pvk-none -out "$mono_dir/httplistener/$port.pvk" 2>/dev/null
    cp "$dir/cert.der" "$mono_dir/httplistener/$port.cer"
fi
# Mono's client (BTLS) trusts what is in ~/.config/.mono/new-certs/Trust. cert-sync makes the user store
# hold just this certificate; when it replaces an older one with the same name it may need a second run.
trusted () {
    for f in "$mono_dir"/new-certs/Trust/*; do
        if [ -f "$f" ] && openssl x509 -in "$f" -outform DER 2>/dev/null | cmp -s - "$dir/cert.der"; then return 0; fi
    done
    return 1
}
trusted || cert-sync --user "$dir/cert.pem" >/dev/null
trusted || cert-sync --user "$dir/cert.pem" >/dev/null
trusted || { echo "setup-cert.sh: cert-sync did not install $dir/cert.pem" >&2; exit 1; }
