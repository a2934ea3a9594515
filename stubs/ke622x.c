/*
 * STAND-IN, not the instrument maker's driver: KE622X_32.dll for the wrapper
 * Dalsatec.IVI.NET.KE622X, a current source with a nanovoltmeter behind it. It drives the plain
 * simulated instrument of common.c; no instrument or bus is reached. Written from what the
 * wrapper calls, not from the maker's code.
 */
#define PREFIX KE622X
#define IVI 1
#include "common.c"

static const Attr attrs[] = {
	{1050002, 'b', 'o'},
};

static const Model M = {
	"MODEL 622", "SIMULATED INSTRUMENTS,MODEL 6221,0000001,A01 (stand-in)",
	attrs, sizeof attrs / sizeof *attrs, NULL, NULL, NULL, NULL, NULL, NULL, 5,
};
