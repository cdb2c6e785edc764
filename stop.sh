#!/bin/bash
# Stops the processes start.sh started.
cd "$(dirname "$0")"
for f in run/*.pid; do
  [ -f "$f" ] && { kill "$(cat "$f")" 2>/dev/null || true; rm -f "$f"; }
done
exit 0
