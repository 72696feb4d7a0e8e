SOURCES = $(shell find src -name '*.cs')
TESTS = $(wildcard tests/*.cs)

guimatrix.exe: $(SOURCES)
	mcs -pkg:gtk-sharp-2.0 -r:Mono.Posix -out:$@ $(SOURCES)

run: guimatrix.exe
	mono guimatrix.exe

guimatrix-tests.dll: guimatrix.exe $(TESTS)
	mcs -target:library -pkg:gtk-sharp-2.0 -r:guimatrix.exe -pkg:nunit -out:$@ $(TESTS)

test: guimatrix-tests.dll
	nunit-console -nologo -noresult guimatrix-tests.dll

clean:
	rm -f guimatrix.exe guimatrix-tests.dll

.PHONY: run test clean
