#!/bin/bash
# Builds and starts the host (start.sh), runs the xunit tests under Mono against it, stops it,
# and ends with a line "N passed, N failed"; exits non-zero on any failure.
cd "$(dirname "$0")"
export MONO_IOMAP=all
export MONO_MESSAGING_PROVIDER=Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ
./start.sh || exit 1
trap ./stop.sh EXIT
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly -o tests/bin/out || exit 1
RUNNER=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe
mono "$RUNNER" tests/bin/out/Tests.dll -noshadow -xml run/test-results.xml | tee run/test-output.txt
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse('run/test-results.xml').getroot().find('assembly')
passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', '0'))
print('%d passed, %d failed' % (passed, failed))
sys.exit(1 if failed or passed == 0 else 0)
PY
