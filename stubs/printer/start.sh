#!/usr/bin/env bash
# Stand-in printer for the eApp's printing under Mono (no printer here): starts CUPS on this
# machine if it is not running and adds the queue EappPreview (Letter and Legal, from
# eapp-preview.ppd) as the default. Its device is never reached: the tests print to preview.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
lpstat -r 2>/dev/null | grep -q "is running" || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.1; done
lpstat -p EappPreview >/dev/null 2>&1 || lpadmin -p EappPreview -E -v ipp://127.0.0.1:9/ipp/print -P "$here/eapp-preview.ppd" 2>/dev/null
lpadmin -d EappPreview
