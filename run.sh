#!/usr/bin/env bash
# ./run.sh        starts PostgreSQL, the SMTP stand-in (mail lands in ./mail-out) and the API on http://localhost:5000
# ./run.sh test   starts PostgreSQL, then builds and runs the tests
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres'\""

if [ "${1:-}" = test ]; then
    exec dotnet test tests/Web.Tests
fi

dotnet run --project stubs/SmtpStub -- 2525 noreply@hmgt.local change-this-smtp-password mail-out &
trap 'kill 0' EXIT
dotnet run --project src --urls http://localhost:5000
