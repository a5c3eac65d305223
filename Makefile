# Builds the site and stand-ins, and makes missing data files
all: src/bin/csADOSnippet.dll stubs/SqlServer.exe src/Contacts.mdb stubs/Contacts.db

src/bin/csADOSnippet.dll: src/*.cs stubs/OleDb.cs
	mkdir -p src/bin
	mcs -t:library -out:$@ -r:System.Web -r:System.Data -r:Mono.Data.Sqlite $^

stubs/SqlServer.exe: stubs/SqlServer.cs
	mcs -out:$@ -r:System.Data -r:Mono.Data.Sqlite $^

%.mdb %.db:
	sqlite3 $@ < src/Contacts.sql
