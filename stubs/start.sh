#!/usr/bin/env bash
# Starts in the background the stand-ins the program talks to, on 127.0.0.1, with the ports the
# shipped options.xml, EnvironmentData.dll and CompanyData.dll name. Their folders (release,
# updater libraries) lie under ${EAPP_STUBS_DATA:-/tmp/eapp-stubs}. Run from anywhere, after the build.
here="$(cd "$(dirname "$0")" && pwd)"
data="${EAPP_STUBS_DATA:-/tmp/eapp-stubs}"
mkdir -p "$data/release" "$data/updater/Eapp"
export MONO_IOMAP=all
mono "$here/CloudApi/bin/Debug/CloudApi.exe" 8090 "$here/CloudApi/users.json" "$data/release" "${EAPP_RELEASE:-1.0.0.0}" >"$data/cloudapi.log" 2>&1 &
mono "$here/UpdaterService/bin/Debug/UpdaterService.exe" 8731 "$data/updater" >"$data/updater.log" 2>&1 &
mono "$here/Ntp/bin/Debug/Ntp.exe" 123 >"$data/ntp.log" 2>&1 &
mono "$here/AgentService/bin/AgentService.exe" "$here/AgentService" 8082 >"$data/agentservice.log" 2>&1 &
bash "$here/printer/start.sh" >"$data/printer.log" 2>&1
sleep 2
