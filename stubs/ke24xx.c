/*
 * STAND-IN, not the instrument maker's driver: Ke24xx_32.dll for the wrapper
 * Dalsatec.VXIPnP.NET2.Ke24xx, a source-measure unit. It drives the plain simulated instrument
 * of common.c; no instrument or bus is reached. Written from what the wrapper calls, not from
 * the maker's code.
 */
#define PREFIX Ke24xx
#include "common.c"

/* The driver's status codes, as Ke24xxConstants names them. */
static const Text texts[] = {
	{-1073997568, "Device error"},
	{0, NULL},
};

API int Ke24xx_init(const char *r, unsigned short idq, unsigned short rst, intptr_t *h) { return open_session(r, idq, rst, NULL, 0, h); }

/* The text of a status, at most 256 bytes with the terminator; any handle, even none. */
API int Ke24xx_error_message(intptr_t h, int code, char *msg)
{
	GUARD;
	(void)h;
	if (msg) snprintf(msg, 256, "%s", status_text(code));
	return 0;
}

static const Model M = {
	"MODEL 24", "SIMULATED INSTRUMENTS,MODEL 2400,0000003,C01 (stand-in)",
	NULL, 0, texts, NULL, NULL, NULL, NULL, NULL, 5,
};
