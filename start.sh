#!/bin/bash
# Builds and serves the site on 127.0.0.1:8080 with the stand-ins until stopped; given a command, runs it and stops
cd "$(dirname "$0")" && make || exit 1
trap 'kill $(jobs -p)' EXIT
trap 'exit 1' INT TERM
mono stubs/SqlServer.exe stubs/Contacts.db &
NTLM_USER_FILE=stubs/ntlm_user fastcgi-mono-server4 /applications=/:src /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
timeout 60 bash -c 'for p in 1433 9000 8080; do until : 2>/dev/null </dev/tcp/127.0.0.1/$p; do sleep 1; done; done' || exit 1
if [ $# -gt 0 ]; then "$@"; else wait; fi
