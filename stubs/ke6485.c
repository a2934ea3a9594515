/*
 * STAND-IN, not the instrument maker's driver: KE6485_32.dll for the wrapper
 * Dalsatec.IVI.NET2.KE6485, a picoammeter with a voltage source. It drives the plain simulated
 * instrument of common.c; no instrument or bus is reached. Written from what the wrapper calls,
 * not from the maker's code.
 */
#define PREFIX KE6485
#define IVI 1
#include "common.c"

static const Attr attrs[] = {
	{1050002, 'b', 'o'},
};

static const Model M = {
	"MODEL 6485", "SIMULATED INSTRUMENTS,MODEL 6485,0000002,B01 (stand-in)",
	attrs, sizeof attrs / sizeof *attrs, NULL, NULL, NULL, NULL, NULL, NULL, 3,
};
