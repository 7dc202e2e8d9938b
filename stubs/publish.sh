#!/usr/bin/env bash
# Publishes one CAP message from outside the service, as another service of the system would, over the
# PostgreSQL LISTEN/NOTIFY transport stand-in (stubs/Cap/PgNotifyTransport.cs).
# usage: stubs/publish.sh TOPIC 'JSON' [DATABASE]   e.g. stubs/publish.sh Rendanix.Patient.Outpatient:Delete '{"Id":1}'
set -euo pipefail
PGPASSWORD=${PGPASSWORD:-rendanix} psql -h localhost -U rendanix -d "${3:-rendanix_patient}" -qAt -o /dev/null -v ON_ERROR_STOP=1 \
  -v topic="$1" -v body="$2" -v id="$(date +%s%N)" <<'SQL'
SELECT pg_notify(:'topic', json_build_object('headers', json_build_object('cap-msg-id', :'id', 'cap-msg-name', :'topic',
  'cap-senttime', now()::text), 'body', (:'body')::json)::text);
SQL
