#!/usr/bin/env bash
# Builds SqlBuddy, its stand-ins and tests; starts MariaDB and the SQL Server stand-in when they aren't
# running; then runs every test (./sqlbuddy.sh test) or the program (./sqlbuddy.sh start).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build SqlBuddy.slnx -nologo -v q -clp:ErrorsOnly
if ! mariadb -e 'select 1' >/dev/null 2>&1; then
	mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
	(mariadbd --user=mysql --bind-address=127.0.0.1 >/tmp/sqlbuddy-mariadb.log 2>&1 &)
	for i in $(seq 30); do mariadb -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb < stubs/SqlServer/setup.sql
if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
	(dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll >/tmp/sqlbuddy-sqlserver.log 2>&1 &)
	for i in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 1; done
fi
export PATH="$PWD/stubs/bin:$PATH" MONO_HELP_VIEWER=xchm
case "$1" in
	test)
		# Settings and profiles of the tests go to a fresh folder (Mono's ApplicationData follows XDG_CONFIG_HOME).
		export XDG_CONFIG_HOME="$(mktemp -d)"
		xvfb-run -a -s "-screen 0 1280x1024x24" mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
			tests/SqlBuddy.Tests/bin/Debug/net48/SqlBuddy.Tests.dll -parallel none -noshadow | tee /tmp/sqlbuddy-tests.log
		sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' /tmp/sqlbuddy-tests.log | tail -1 \
			| awk '{print "Tests: " $1 - $2 - $3 " passed, " $2 + $3 " failed"}' ;;
	start)
		cd src/bin/Debug/net48 && exec mono SqlBuddy.exe ;;
	*)
		echo "usage: $0 test|start" ;;
esac
