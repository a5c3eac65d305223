#!/bin/bash
# Each load of a page must show, and leave in its data file, the rows the file held with the sample contact once
failed=0
for page in CodeMode.aspx:stubs/Contacts.db CodeModeOle.aspx:src/Contacts.mdb
do
	query="sqlite3 -header ${page#*:}"
	for load in 1 2
	do
		expected="$($query 'select * from Contacts' | grep -v '^42|')
42|Pat|Example|(000) 555-0100"
		grid=$(curl -s 127.0.0.1:8080/${page%:*} | grep -o '<td>.*</td>' | sed 's#</td><td>#|#g; s#</*td>##g')
		[ "$grid" = "$expected" ] && [ "$($query 'select * from Contacts')" = "$expected" ] ||
			{ echo "FAIL: load $load of ${page%:*}"; failed=$((failed + 1)); break; }
	done
done
echo "$((2 - failed)) passed, $failed failed"
[ $failed = 0 ]
