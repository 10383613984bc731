# Sourced by start.sh and run-tests.sh: builds and starts the stand-ins (the InsuServer on port
# 18600, CUPS with a PDF printer, Xvfb where there is no DISPLAY) and stops them again on exit.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
STARTED_PIDS=""

stop_stand_ins() {
  # CUPS first finishes its print jobs (cups-pdf writes the PDF), up to 10 s.
  for _ in $(seq 1 50); do [ -z "$(lpstat -o 2>/dev/null)" ] && break; sleep 0.2; done
  for pid in $STARTED_PIDS; do kill "$pid" 2>/dev/null || true; done
}

# The device stand-ins (stubs/cardreaders), built into the lib*.so names Mono loads, beside the
# assembly in the folder given.
build_card_readers() {
  for c in "$ROOT"/stubs/cardreaders/*.c; do
    gcc -shared -fPIC -O2 -o "$1/lib$(basename "${c%.c}").so" "$c"
  done
}

start_stand_ins() {
  dotnet build "$ROOT/stubs/InsuServer" -nologo -v q >/dev/null
  SERVER_LOG=$(mktemp)
  dotnet "$ROOT/stubs/InsuServer/bin/Debug/net10.0/InsuServer.dll" 18600 >"$SERVER_LOG" 2>&1 &
  STARTED_PIDS="$STARTED_PIDS $!"
  trap stop_stand_ins EXIT
  for _ in $(seq 1 100); do
    (echo >/dev/tcp/127.0.0.1/18600) 2>/dev/null && break
    sleep 0.2
  done
  # The default printer: CUPS with the cups-pdf printer "PDF" (its files land in ~/PDF).
  if command -v cupsd >/dev/null; then
    if ! pgrep -x cupsd >/dev/null; then
      cupsd -f & STARTED_PIDS="$STARTED_PIDS $!"
      for _ in $(seq 1 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
    fi
    lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
    lpadmin -d PDF
  fi
  if [ -z "${DISPLAY:-}" ]; then
    Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &
    STARTED_PIDS="$STARTED_PIDS $!"
    export DISPLAY=:99
  fi
  export MONO_IOMAP=all
}
