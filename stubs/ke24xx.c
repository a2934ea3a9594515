/*
 * STAND-IN, not the instrument maker's driver: Ke24xx_32.dll for the wrapper
 * Dalsatec.VXIPnP.NET2.Ke24xx, a source-measure unit. It drives the plain simulated instrument
 * of common.c: a 1 kOhm load across the output terminals, reached through a fixture whose
 * contacts measure 5 Ohm. Each call sends its SCPI command to the instrument, whose store keeps
 * it; the measurements read their settings from that store. No instrument or bus is reached.
 * Written from what the wrapper calls, not from the maker's code.
 */
#define PREFIX Ke24xx
#include "common.c"

#define LOAD 1000.0   /* ohms across the output terminals */
#define CONTACT 5.0   /* ohms of each contact of the simulated fixture */

/* The driver's status codes, as Ke24xxConstants names them. */
enum {
	DeviceError = -1073997568, Ke2430ConcNotAllowed = -1073997567, Ke2430OffModeNotAllowed = -1073997566,
	UnsupportedDevice = -1073997565, UnsupportedRange = -1073997564, InvalidNplc = -1073997563,
	Ke2430AutorangeNotAllowed = -1073997562, Ke2430OcomNotAllowed = -1073997561, Ke2430FilterNotAllowed = -1073997560,
	ConcNotEnabled = -1073997559, Ke2430IgnoredCommand = -1073997558, NotA2430 = -1073997557,
	UnsupportedSourceFunc = -1073997556, SweepStartStop = -1073997555, NotEnoughMemory = -1073997554,
	ReadError = -1073997553, BadRangeTablePointer = -1073997552, ErrorCreatingList = -1073997551,
	UnsupportedCommType = -1073997550, NoContactCheckOption = -1073997549, DigvalLargerThanPortSize = -1073997548,
	InvalidContactResRange = -1073997547,
};
static const Text texts[] = {
	{DeviceError, "Instrument reports an error"},
	{Ke2430ConcNotAllowed, "Concurrent measurements are not allowed in pulse mode"},
	{Ke2430OffModeNotAllowed, "This output-off mode is not allowed in pulse mode"},
	{UnsupportedDevice, "Unsupported device"},
	{UnsupportedRange, "Unsupported range or parameter value"},
	{InvalidNplc, "Invalid NPLC value, accepted 0.01 to 10"},
	{Ke2430AutorangeNotAllowed, "Auto range is not allowed in pulse mode"},
	{Ke2430OcomNotAllowed, "Offset compensation is not allowed in pulse mode"},
	{Ke2430FilterNotAllowed, "The filter is not allowed in pulse mode"},
	{ConcNotEnabled, "More than one sense function needs concurrent measurements enabled"},
	{Ke2430IgnoredCommand, "Command ignored in pulse mode"},
	{NotA2430, "Only a 2430 does this"},
	{UnsupportedSourceFunc, "Unsupported source function"},
	{SweepStartStop, "Sweep start and stop can't make a sweep"},
	{NotEnoughMemory, "Not enough memory"},
	{ReadError, "No readings: nothing was initiated"},
	{BadRangeTablePointer, "Bad range table"},
	{ErrorCreatingList, "Error creating the list: 1 to 100 points"},
	{UnsupportedCommType, "Unsupported communication type"},
	{NoContactCheckOption, "The contact check option is not installed"},
	{DigvalLargerThanPortSize, "Digital output value larger than the port size"},
	{InvalidContactResRange, "Invalid contact check resistance range, accepted 2, 15 or 50"},
	{0, NULL},
};

/* Range codes of Ke24xxConstants and the ranges they stand for; 0 where no code is. */
static const double volt_ranges[24] = {[1] = 0.2, 2, 10, 20, 40, 60, 100, 200, 1000, [17] = 0.1, [18] = 1};
static const double amp_ranges[24] = {[1] = 1e-6, 10e-6, 100e-6, 1e-3, 10e-3, 20e-3, 100e-3, 1, 3, 5, 10, 100e-12, 1e-9, 10e-9, 100e-9, 0.5};
static const double ohm_ranges[24] = {[1] = 200e6, 2, 20, 200, 2e3, 20e3, 200e3, 2e6, 20e6, 200e6, 2e9, 20e9, 200e9,
	10, 100, 1e3, 10e3, 100e3, 1e6, 10e6, 100e6, 1e9, 10e9};
static const double speeds[3] = {10, 1, 0.1}; /* NPLC of SlowSpeed, MediumSpeed, FastSpeed */

/* Sends one SCPI program message to the simulated instrument. */
static void send(Dev *d, const char *fmt, ...)
{
	char msg[4096];
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(msg, sizeof msg, fmt, ap);
	va_end(ap);
	scpi(d, msg);
}

/* A stored setting, or def where nothing set it. */
static const char *setting(Dev *d, const char *def, const char *fmt, ...)
{
	char key[80];
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(key, sizeof key, fmt, ap);
	va_end(ap);
	const char *v = scpi_val(d, key);
	return v ? v : def;
}
#define NUM(d, def, ...) atof(setting(d, #def, __VA_ARGS__))
#define ON(state) ((state) ? "ON" : "OFF")

static const char *fn(int f) { return f ? "CURR" : "VOLT"; }

/* A USB resource name carries the model code: 0x2430 is a 2430, the model with a pulse mode;
   any other name is a 2400. */
static const char *identity(const char *name)
{
	long model = 0;
	if (sscanf(name, "USB%*d::%*[^:]::%li", &model) == 1 && model == 0x2430) return "SIMULATED INSTRUMENTS,MODEL 2430,0000003,C01 (stand-in)";
	return M.idn;
}
static int is2430(Dev *d) { return strstr(d->idn, "MODEL 2430") != NULL; }
/* A 2430 sourcing pulses: the Ke2430* rules apply. */
static int pulsed(Dev *d) { return is2430(d) && !strcmp(setting(d, "DC", "SOUR:FUNC:SHAP"), "PULS"); }
/* The simulated fixture has no interlock wired, so an enabled interlock reads tripped. */
static int tripped(Dev *d) { return !strcmp(setting(d, "OFF", "SOUR:INT"), "ON"); }

static int code(Sess *s, int x, int n) { return x < 0 || x >= n ? fail(s, UnsupportedRange, "code %d", x) : 0; }

/* Sends prefix's range: code 0 is auto range, others must be in the table. */
static int range(Sess *s, const char *prefix, const double *table, int c)
{
	if (c < 0 || c > 23 || (c && !table[c])) return fail(s, UnsupportedRange, "range code %d", c);
	if (!c && pulsed(s->d)) return fail(s, Ke2430AutorangeNotAllowed, "%s", prefix);
	if (c) send(s->d, "%s:RANG:AUTO OFF;%s:RANG %g", prefix, prefix, table[c]);
	else send(s->d, "%s:RANG:AUTO ON", prefix);
	return 0;
}

static int nplc(Sess *s, const char *prefix, double x)
{
	if (x < 0.01 || x > 10) return fail(s, InvalidNplc, "%g", x);
	send(s->d, "%s:NPLC %g", prefix, x);
	return 0;
}

static int function(Sess *s, int f)
{
	if (f == -1) return !strcmp(setting(s->d, "VOLT", "SOUR:FUNC"), "CURR");
	return f == 0 || f == 1 ? f : fail(s, UnsupportedSourceFunc, "%d", f);
}

/* Source function f, its range and compliance, and the other quantity's sense range and speed;
   one arm cycle, so that a Perform_* call takes just its own points. */
static int dc(Sess *s, int f, int srange, double comp, double prot, int sense, int speed)
{
	int st;
	const double *table = f ? amp_ranges : volt_ranges;
	char src[16], sen[16];
	snprintf(src, sizeof src, "SOUR:%s", fn(f));
	snprintf(sen, sizeof sen, "SENS:%s", fn(!f));
	if ((st = code(s, speed, 3)) < 0 || (st = range(s, src, table, srange)) < 0) return st;
	if (comp <= 0 || comp > (f ? 210 : 1.05)) return fail(s, UnsupportedRange, "compliance %g", comp);
	if ((st = range(s, sen, f ? volt_ranges : amp_ranges, sense)) < 0) return st;
	send(s->d, "SOUR:FUNC %s;%s:PROT %g;%s:NPLC %g;SENS:FUNC '%s';ARM:COUN 1", fn(f), sen, comp, sen, speeds[speed], fn(!f));
	if (prot > 0) send(s->d, "SOUR:VOLT:PROT %g", prot);
	return 0;
}

static int level(Sess *s, int f, double x)
{
	if (fabs(x) > (f ? 1.05 : 210)) return fail(s, UnsupportedRange, "level %g", x);
	send(s->d, "SOUR:%s:MODE FIX;SOUR:%s:IMM %.10g", fn(f), fn(f), x);
	return 0;
}

static int sweep(Sess *s, int f, int ranging, int spacing, int dir, double start, double stop, int n)
{
	int st;
	static const char *rng[] = {"BEST", "AUTO", "FIX"};
	if ((st = code(s, ranging, 3)) < 0 || (st = code(s, spacing, 2)) < 0 || (st = code(s, dir, 2)) < 0) return st;
	if (start == stop || (spacing && start * stop <= 0)) return fail(s, SweepStartStop, "start %g, stop %g", start, stop);
	if (n < 2 || n > 2500) return fail(s, UnsupportedRange, "%d points", n);
	if (fmax(fabs(start), fabs(stop)) > (f ? 1.05 : 210)) return fail(s, UnsupportedRange, "level %g", fmax(fabs(start), fabs(stop)));
	send(s->d, "SOUR:%s:MODE SWE;SOUR:%s:STAR %.10g;SOUR:%s:STOP %.10g;SOUR:SWE:POIN %d;SOUR:SWE:SPAC %s;SOUR:SWE:DIR %s;SOUR:SWE:RANG %s;TRIG:COUN %d",
		fn(f), fn(f), start, fn(f), stop, n, spacing ? "LOG" : "LIN", dir ? "DOWN" : "UP", rng[ranging], n);
	return 0;
}

static int list(Sess *s, int f, int n, const double *x)
{
	if (n < 1 || n > 100 || !x) return fail(s, ErrorCreatingList, "%d points", n);
	char text[100 * 24] = "";
	int len = 0;
	for (int i = 0; i < n; i++) {
		if (fabs(x[i]) > (f ? 1.05 : 210)) return fail(s, ErrorCreatingList, "point %d is %g", i, x[i]);
		len += sprintf(text + len, "%s%.10g", i ? "," : "", x[i]);
	}
	send(s->d, "SOUR:%s:MODE LIST;SOUR:LIST:%s %s;TRIG:COUN %d", fn(f), fn(f), text, n);
	return 0;
}

/* The source function and level of point k of the configured source mode, and a memory
   point's own compliance (0 for the present one). */
static double level_at(Dev *d, int k, int *f, double *comp)
{
	const char *func = setting(d, "VOLT", "SOUR:FUNC");
	if (!strcmp(func, "MEM")) {
		int n = 0, loc;
		for (loc = 1; loc <= 100; loc++) n += setting(d, NULL, "SOUR:LIST:POIN%d", loc) != NULL;
		for (loc = 1, k %= n ? n : 1; loc <= 100; loc++) {
			const char *p = setting(d, NULL, "SOUR:LIST:POIN%d", loc);
			if (p && !k--) { *f = *p == 'C'; *comp = atof(strrchr(p, ',') + 1); return atof(strchr(p, ',') + 1); }
		}
		*f = 0;
		return 0;
	}
	*f = !strcmp(func, "CURR");
	const char *mode = setting(d, "FIX", "SOUR:%s:MODE", fn(*f));
	if (!strcmp(mode, "SWE")) {
		int n = (int)NUM(d, 2500, "SOUR:SWE:POIN"), j = k % n;
		double a = NUM(d, 0, "SOUR:%s:STAR", fn(*f)), b = NUM(d, 0, "SOUR:%s:STOP", fn(*f));
		if (!strcmp(setting(d, "UP", "SOUR:SWE:DIR"), "DOWN")) j = n - 1 - j;
		return !strcmp(setting(d, "LIN", "SOUR:SWE:SPAC"), "LOG") ? a * pow(b / a, (double)j / (n - 1)) : a + (b - a) * j / (n - 1);
	}
	if (!strcmp(mode, "LIST")) {
		const char *p = setting(d, "0", "SOUR:LIST:%s", fn(*f));
		int n = 1;
		for (const char *q = p; *q; q++) n += *q == ',';
		for (int j = k % n; j--; ) p = strchr(p, ',') + 1;
		return atof(p);
	}
	return NUM(d, 0, "SOUR:%s:IMM", fn(*f));
}

/* Point k through the load: voltage, current, resistance and time, with its flags. */
static void measure(Dev *d, int k, double *r)
{
	int f, comp = 0;
	double own = 0, x = level_at(d, k, &f, &own), v, i;
	double icomp = NUM(d, 105e-6, "SENS:CURR:PROT"), vcomp = NUM(d, 21, "SENS:VOLT:PROT"), prot = NUM(d, 1e9, "SOUR:VOLT:PROT");
	if (own) *(f ? &vcomp : &icomp) = own;
	/* no source with the output off or a tripped interlock */
	if (strcmp(setting(d, "OFF", "OUTP"), "ON") || tripped(d)) x = 0;
	if (f) {
		i = x, v = i * LOAD;
		double lim = fmin(vcomp, prot);
		if (fabs(v) > lim) { v = copysign(lim, v); i = v / LOAD; comp = 1; }
	} else {
		v = fabs(x) > prot ? copysign(prot, x) : x;
		i = v / LOAD;
		if (fabs(i) > icomp) { i = copysign(icomp, i); v = i * LOAD; comp = 1; }
	}
	r[0] = v, r[1] = i, r[2] = i ? v / i : 9.9e37, r[3] = now() - d->t0;
	if (comp) d->reg[1][0] |= 16384;
}

/* INIT: ARM:COUN times TRIG:COUN points, fed to the buffer when it is enabled. */
static void initiate(Dev *d)
{
	int n = (int)(fmax(1, NUM(d, 1, "ARM:COUN")) * fmax(1, NUM(d, 1, "TRIG:COUN")));
	int autoclear = !strcmp(setting(d, "OFF", "SOUR:CLE:AUTO"), "ON");
	if (!strcmp(setting(d, "OFF", "SENS:DIAG:TIM:RES:AUTO"), "ON")) d->t0 = now();
	for (int f = 0; f < 2; f++) { /* the trigger sources a triggered level: it becomes the immediate one */
		char key[24];
		snprintf(key, sizeof key, "SOUR:%s:TRIG", fn(f));
		const char *x = scpi_val(d, key);
		if (x) { send(d, "SOUR:%s:IMM %s", fn(f), x); scpi_del(d, key); }
	}
	if (autoclear) send(d, "OUTP ON"); /* auto-clear: the output is on for the readings only */
	d->reg[1][0] = 0;
	d->nrd = 0;
	for (int k = 0; k < n && k < NRD; k++) {
		measure(d, k, d->rd[k]);
		d->nrd = k + 1;
		if (!strcmp(setting(d, "NEV", "TRAC:FEED:CONT"), "NEXT") && d->nbuf < NUM(d, 100, "TRAC:POIN") && d->nbuf < NRD)
			memcpy(d->buf[d->nbuf++], d->rd[k], sizeof d->rd[k]);
	}
	if (autoclear) send(d, "OUTP OFF");
	d->state = 2;
	d->reg[1][0] |= 64 | (d->nbuf ? 256 : 0) | (d->nbuf && d->nbuf >= NUM(d, 100, "TRAC:POIN") ? 512 : 0);
	d->reg[2][0] = 1024;
	d->reg[1][1] |= d->reg[1][0];
	d->reg[2][1] |= 8 | 1024;
	if (d->opc) { d->esr |= 1; d->opc = 0; }
}

/* INIT, ABOR and the queries that answer readings. */
static int command24xx(Dev *d, const char *hdr, const char *arg, char *ans)
{
	(void)arg;
	if (!strcmp(hdr, "INIT")) initiate(d);
	else if (!strcmp(hdr, "ABOR")) d->state = d->nrd = 0;
	else if (!strcmp(hdr, "TRAC:CLE")) d->nbuf = 0;
	else if (!strcmp(hdr, "SENS:DIAG:TIM:RES")) d->t0 = now();
	else if (!strcmp(hdr, "READ?") || (!strcmp(hdr, "FETC?") && d->state == 2)) {
		if (hdr[0] == 'R') initiate(d);
		for (int k = 0, len = 0; k < d->nrd && len < 2000; k++)
			for (int e = 0; e < 4; e++) len += sprintf(ans + len, "%s%.10g", k || e ? "," : "", d->rd[k][e]);
	} else return 0;
	return 1;
}

/* The elements that mask selects (voltage, current, resistance, time) of n readings; the
   buffer's times as its timestamp format says. */
static int elements(Sess *s, double (*rd)[4], int n, int mask, int *count, double *values)
{
	int delta = rd == s->d->buf && !strcmp(setting(s->d, "ABS", "TRAC:TST:FORM"), "DELT");
	if (count) *count = 0;
	if (mask <= 0 || mask > 15) return fail(s, UnsupportedRange, "elements %d", mask);
	for (int k = 0, j = 0; k < n && values; k++)
		for (int e = 0; e < 4; e++)
			if (mask & 1 << e) values[j++] = e == 3 && delta ? rd[k][3] - rd[k > 0 ? k - 1 : 0][3] : rd[k][e];
	if (count) *count = n;
	return 0;
}

/* Configure, turn the output on, take the points, turn it off; the sensed quantity per point. */
static int perform(Sess *s, int sensed, double *reading)
{
	send(s->d, "OUTP ON;INIT;OUTP OFF");
	for (int k = 0; k < s->d->nrd && reading; k++) reading[k] = s->d->rd[k][sensed];
	return 0;
}

API int Ke24xx_init(const char *r, unsigned short idq, unsigned short rst, intptr_t *h) { return open_session(r, idq, rst, NULL, 0, h); }

/* The text of a status, at most 256 bytes with the terminator; any handle, even none. */
API int Ke24xx_error_message(intptr_t h, int status, char *msg)
{
	GUARD;
	(void)h;
	if (msg) snprintf(msg, 256, "%s", status_text(status));
	return 0;
}

API int Ke24xx_Configure_DC_IV(intptr_t h, int srange, double comp, double x, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 1, srange, comp, 0, sense, speed);
	if (st >= 0) send(d, "TRIG:COUN 1");
	return st < 0 ? st : level(s, 1, x);
}
API int Ke24xx_Perform_DC_IV(intptr_t h, int srange, double comp, double x, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_DC_IV(h, srange, comp, x, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 0, reading);
}
API int Ke24xx_Configure_DC_VI(intptr_t h, int srange, double comp, double prot, double x, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 0, srange, comp, prot, sense, speed);
	if (st >= 0) send(d, "TRIG:COUN 1");
	return st < 0 ? st : level(s, 0, x);
}
API int Ke24xx_Perform_DC_VI(intptr_t h, int srange, double comp, double prot, double x, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_DC_VI(h, srange, comp, prot, x, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 1, reading);
}
API int Ke24xx_Configure_Sweep_IV(intptr_t h, int ranging, int spacing, int dir, double comp, double start, double stop, int n, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 1, 0, comp, 0, sense, speed);
	return st < 0 ? st : sweep(s, 1, ranging, spacing, dir, start, stop, n);
}
API int Ke24xx_Perform_Sweep_IV(intptr_t h, int ranging, int spacing, int dir, double comp, double start, double stop, int n, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_Sweep_IV(h, ranging, spacing, dir, comp, start, stop, n, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 0, reading);
}
API int Ke24xx_Configure_Sweep_VI(intptr_t h, int ranging, int spacing, int dir, double comp, double prot, double start, double stop, int n, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 0, 0, comp, prot, sense, speed);
	return st < 0 ? st : sweep(s, 0, ranging, spacing, dir, start, stop, n);
}
API int Ke24xx_Perform_Sweep_VI(intptr_t h, int ranging, int spacing, int dir, double comp, double prot, double start, double stop, int n, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_Sweep_VI(h, ranging, spacing, dir, comp, prot, start, stop, n, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 1, reading);
}
API int Ke24xx_Configure_List_IV(intptr_t h, int n, double *x, double comp, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 1, 0, comp, 0, sense, speed);
	return st < 0 ? st : list(s, 1, n, x);
}
API int Ke24xx_Perform_List_IV(intptr_t h, int n, double *x, double comp, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_List_IV(h, n, x, comp, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 0, reading);
}
API int Ke24xx_Configure_List_VI(intptr_t h, int n, double *x, double comp, double prot, int sense, int speed)
{
	SESSION(h);
	int st = dc(s, 0, 0, comp, prot, sense, speed);
	return st < 0 ? st : list(s, 0, n, x);
}
API int Ke24xx_Perform_List_VI(intptr_t h, int n, double *x, double comp, double prot, int sense, int speed, double *reading)
{
	int st = Ke24xx_Configure_List_VI(h, n, x, comp, prot, sense, speed);
	SESSION(h);
	return st < 0 ? st : perform(s, 1, reading);
}

/* SOUR:FUNC and SOUR:<function>:MODE, the shape (SOUR:FUNC:SHAP, pulses only on a 2430) and the range. */
API int Ke24xx_ConfigureSourceMode(intptr_t h, int f, int mode, int shape, int rng)
{
	SESSION(h);
	static const char *modes[] = {"FIX", "SWE", "LIST"};
	int st;
	if ((st = function(s, f)) < 0 || (f = st, st = code(s, mode, 3)) < 0 || (st = code(s, shape, 2)) < 0) return st;
	if (shape && !is2430(d)) return fail(s, NotA2430, "pulse shape");
	if (shape && !rng) return fail(s, Ke2430AutorangeNotAllowed, "source range");
	if (is2430(d)) send(d, "SOUR:FUNC:SHAP %s", shape ? "PULS" : "DC");
	char src[16];
	snprintf(src, sizeof src, "SOUR:%s", fn(f));
	if ((st = range(s, src, f ? amp_ranges : volt_ranges, rng)) < 0) return st;
	send(d, "SOUR:FUNC %s;SOUR:%s:MODE %s", fn(f), fn(f), modes[mode]);
	return 0;
}
API int Ke24xx_ConfigureSourceDelay(intptr_t h, unsigned short aut, double delay)
{
	SESSION(h);
	if (pulsed(d)) return fail(s, Ke2430IgnoredCommand, "the source delay: pulses take the pulse delay");
	if (delay < 0 || delay > 9999.998) return fail(s, UnsupportedRange, "delay %g", delay);
	send(d, "SOUR:DEL:AUTO %s;SOUR:DEL %g", ON(aut), delay);
	return 0;
}
API int Ke24xx_ConfigurePulse(intptr_t h, double width, double delay)
{
	SESSION(h);
	if (!is2430(d)) return fail(s, NotA2430, "pulse width and delay");
	if (width <= 0 || delay < 0) return fail(s, UnsupportedRange, "pulse width %g, delay %g", width, delay);
	send(d, "SOUR:PULS:WIDT %g;SOUR:PULS:DEL %g", width, delay);
	return 0;
}
API int Ke24xx_ConfigureSourceCompliance(intptr_t h, int f, double x)
{
	SESSION(h);
	int st = function(s, f);
	if (st < 0) return st;
	if (x <= 0 || x > (st ? 210 : 1.05)) return fail(s, UnsupportedRange, "compliance %g", x);
	send(d, "SENS:%s:PROT %g", fn(!st), x);
	return 0;
}
API int Ke24xx_ConfigureVSourceProtection(intptr_t h, double x)
{
	SESSION(h);
	if (x <= 0) return fail(s, UnsupportedRange, "protection %g", x);
	send(d, "SOUR:VOLT:PROT %g", x);
	return 0;
}
API int Ke24xx_ConfigureSourceLevel(intptr_t h, int f, double x, int update)
{
	SESSION(h);
	int st = function(s, f);
	if (st < 0 || (f = st, st = code(s, update, 2)) < 0) return st;
	if (fabs(x) > (f ? 1.05 : 210)) return fail(s, UnsupportedRange, "level %g", x);
	send(d, "SOUR:%s:%s %.10g", fn(f), update ? "TRIG" : "IMM", x);
	return 0;
}
API int Ke24xx_ConfigureSourceSweep(intptr_t h, int f, int spacing, int dir, int ranging, double start, double stop, int n)
{
	SESSION(h);
	int st = function(s, f);
	return st < 0 ? st : sweep(s, st, ranging, spacing, dir, start, stop, n);
}
API int Ke24xx_ConfigureSourceList(intptr_t h, int f, int n, double *x)
{
	SESSION(h);
	int st = function(s, f);
	return st < 0 ? st : list(s, st, n, x);
}
API int Ke24xx_EnableSourceAutoClear(intptr_t h, unsigned short on) { SESSION(h); send(d, "SOUR:CLE:AUTO %s", ON(on)); return 0; }
API int Ke24xx_EnableInterlock(intptr_t h, unsigned short on) { SESSION(h); send(d, "SOUR:INT %s", ON(on)); return 0; }
API int Ke24xx_ConfigureOutputOffMode(intptr_t h, int mode)
{
	SESSION(h);
	static const char *modes[] = {"HIMP", "NORM", "ZERO", "GUAR"};
	int st = code(s, mode, 4);
	if (st >= 0 && mode != 1 && pulsed(d)) return fail(s, Ke2430OffModeNotAllowed, "%s, pulses take NORM", modes[mode]);
	if (st >= 0) send(d, "OUTP:SMOD %s", modes[mode]);
	return st;
}
API int Ke24xx_UseMemorySweepMode(intptr_t h) { SESSION(h); send(d, "SOUR:LIST:TYPE MEM;SOUR:FUNC MEM"); return 0; }
/* Memory locations 1 to 100 keep a source function, level and compliance each. */
API int Ke24xx_SaveMemSweepPoint(intptr_t h, int loc)
{
	SESSION(h);
	if (loc < 1 || loc > 100) return fail(s, UnsupportedRange, "memory location %d", loc);
	int f = !strcmp(setting(d, "VOLT", "SOUR:FUNC"), "CURR");
	send(d, "SOUR:LIST:POIN%d %s,%s,%s", loc, fn(f), setting(d, "0", "SOUR:%s:IMM", fn(f)), setting(d, f ? "21" : "105e-6", "SENS:%s:PROT", fn(!f)));
	return 0;
}
API int Ke24xx_RecallMemSweepPoint(intptr_t h, int loc)
{
	SESSION(h);
	const char *p = loc >= 1 && loc <= 100 ? setting(d, NULL, "SOUR:LIST:POIN%d", loc) : NULL;
	if (!p) return fail(s, UnsupportedRange, "memory location %d holds no point", loc);
	char f[8], lev[32], comp[32];
	sscanf(p, "%7[^,],%31[^,],%31s", f, lev, comp);
	send(d, "SOUR:LIST:INQ %d;SOUR:FUNC %s;SOUR:%s:MODE FIX;SOUR:%s:IMM %s;SENS:%s:PROT %s", loc, f, f, f, lev, fn(*f == 'V'), comp);
	return 0;
}

API int Ke24xx_EnableConcurrent(intptr_t h, unsigned short on)
{
	SESSION(h);
	if (on && pulsed(d)) return fail(s, Ke2430ConcNotAllowed, "SENS:FUNC:CONC ON");
	send(d, "SENS:FUNC:CONC %s", ON(on));
	return 0;
}
API int Ke24xx_SelectSenseFunc(intptr_t h, unsigned short v, unsigned short i, unsigned short r)
{
	SESSION(h);
	if ((v != 0) + (i != 0) + (r != 0) > 1 && pulsed(d)) return fail(s, Ke2430ConcNotAllowed, "more than one sense function");
	if ((v != 0) + (i != 0) + (r != 0) > 1 && strcmp(setting(d, "ON", "SENS:FUNC:CONC"), "ON"))
		return fail(s, ConcNotEnabled, "SENS:FUNC:CONC is OFF");
	send(d, "SENS:FUNC %s%s%s%s%s", v ? "'VOLT'" : "", v && (i || r) ? "," : "", i ? "'CURR'" : "", i && r ? "," : "", r ? "'RES'" : "");
	return 0;
}
API int Ke24xx_ConfigureDCVSense(intptr_t h, int rng, double x)
{
	SESSION(h);
	int st = nplc(s, "SENS:VOLT", x);
	return st < 0 ? st : range(s, "SENS:VOLT", volt_ranges, rng);
}
API int Ke24xx_ConfigureDCISense(intptr_t h, int rng, double x)
{
	SESSION(h);
	int st = nplc(s, "SENS:CURR", x);
	return st < 0 ? st : range(s, "SENS:CURR", amp_ranges, rng);
}
API int Ke24xx_ConfigureRESSense(intptr_t h, int rng, double x, int mode, unsigned short ocom)
{
	SESSION(h);
	int st = code(s, mode, 2);
	if (st >= 0 && ocom && pulsed(d)) return fail(s, Ke2430OcomNotAllowed, "SENS:RES:OCOM ON");
	if (st < 0 || (st = nplc(s, "SENS:RES", x)) < 0 || (st = range(s, "SENS:RES", ohm_ranges, rng)) < 0) return st;
	send(d, "SENS:RES:MODE %s;SENS:RES:OCOM %s", mode ? "AUTO" : "MAN", ON(ocom));
	return 0;
}
API int Ke24xx_ConfigureFilter(intptr_t h, int type, int count)
{
	SESSION(h);
	int st = code(s, type, 2);
	if (st < 0) return st;
	if (pulsed(d)) return fail(s, Ke2430FilterNotAllowed, "SENS:AVER");
	if (count < 1 || count > 100) return fail(s, UnsupportedRange, "filter count %d", count);
	send(d, "SENS:AVER:TCON %s;SENS:AVER:COUN %d", type ? "REP" : "MOV", count);
	return 0;
}
API int Ke24xx_EnableFilter(intptr_t h, unsigned short on)
{
	SESSION(h);
	if (on && pulsed(d)) return fail(s, Ke2430FilterNotAllowed, "SENS:AVER:STAT ON");
	send(d, "SENS:AVER:STAT %s", ON(on));
	return 0;
}

static const char *trigger_sources[] = {"IMM", "TIM", "MAN", "BUS", "TLIN", "NST", "PST", "BST"};
API int Ke24xx_ConfigureArmLayer(intptr_t h, int count, int src, double timer, int dir, int in, int out, int output)
{
	SESSION(h);
	static const char *outputs[] = {"NONE", "TENT", "TEX"};
	int st;
	if ((st = code(s, src, 8)) < 0 || (st = code(s, dir, 2)) < 0 || (st = code(s, in - 1, 4)) < 0 || (st = code(s, out - 1, 4)) < 0 || (st = code(s, output, 3)) < 0) return st;
	if (count < 1 || count > 2500) return fail(s, UnsupportedRange, "arm count %d", count);
	send(d, "ARM:COUN %d;ARM:SOUR %s;ARM:TIM %g;ARM:DIR %s;ARM:ILIN %d;ARM:OLIN %d;ARM:OUTP %s",
		count, trigger_sources[src], timer, dir ? "ACC" : "SOUR", in, out, outputs[output]);
	return 0;
}
API int Ke24xx_ConfigureTriggerLayer(intptr_t h, int count, int src, double delay, int dir, int in, int inp, int out, int output)
{
	SESSION(h);
	static const char *events[] = {"NONE", "SOUR", "DEL", "SOUR,DEL", "SENS", "SOUR,SENS", "DEL,SENS", "SOUR,DEL,SENS"};
	int st;
	if ((st = code(s, src, 8)) < 0 || (st = code(s, dir, 2)) < 0 || (st = code(s, in - 1, 4)) < 0 || (st = code(s, out - 1, 4)) < 0
		|| (st = code(s, inp, 8)) < 0 || (st = code(s, output, 8)) < 0) return st;
	if (count < 1 || count > 2500) return fail(s, UnsupportedRange, "trigger count %d", count);
	send(d, "TRIG:COUN %d;TRIG:SOUR %s;TRIG:DEL %g;TRIG:DIR %s;TRIG:ILIN %d;TRIG:INP %s;TRIG:OLIN %d;TRIG:OUTP %s",
		count, trigger_sources[src], delay, dir ? "ACC" : "SOUR", in, events[inp], out, events[output]);
	return 0;
}
API int Ke24xx_ClearTriggers(intptr_t h) { SESSION(h); send(d, "TRIG:CLE"); return 0; }
API int Ke24xx_ClearBuffer(intptr_t h) { SESSION(h); send(d, "TRAC:CLE"); return 0; }
API int Ke24xx_ConfigureBuffer(intptr_t h, int size, int ts)
{
	SESSION(h);
	int st = code(s, ts, 2);
	if (st < 0) return st;
	if (size < 1 || size > 2500) return fail(s, UnsupportedRange, "buffer size %d", size);
	send(d, "TRAC:POIN %d;TRAC:TST:FORM %s", size, ts ? "DELT" : "ABS");
	return 0;
}
API int Ke24xx_EnableBuffer(intptr_t h, unsigned short on) { SESSION(h); send(d, "TRAC:FEED:CONT %s", on ? "NEXT" : "NEV"); return 0; }

API int Ke24xx_ConfigureDigitalOutput(intptr_t h, int bit4, int polarity)
{
	SESSION(h);
	static const char *modes[] = {"NORM", "EOT", "BUSY"};
	int st = code(s, bit4, 3);
	if (st < 0 || (st = code(s, polarity, 2)) < 0) return st;
	send(d, "OUTP:TSCR %s;OUTP:TSCR:POL %s", modes[bit4], polarity ? "HI" : "LO");
	return 0;
}
API int Ke24xx_SetDigitalOutput(intptr_t h, int x)
{
	SESSION(h);
	int size = strcmp(setting(d, "NORM", "OUTP:TSCR"), "NORM") ? 3 : 4; /* bit 4 serves EOT or BUSY */
	if (x < 0 || x >= 1 << size) return fail(s, DigvalLargerThanPortSize, "%d on a %d-bit port", x, size);
	send(d, "SOUR2:TTL %d", x);
	return 0;
}
API int Ke24xx_ConfigureContactCheck(intptr_t h, int res, unsigned short event, double timeout, unsigned short limit, int pattern)
{
	SESSION(h);
	if (res != 2 && res != 15 && res != 50) return fail(s, InvalidContactResRange, "%d", res);
	if (pattern < 0 || pattern > 15) return fail(s, DigvalLargerThanPortSize, "fail pattern %d", pattern);
	send(d, "PROB:CONT:RES %d;PROB:CONT:EVEN:STAT %s;PROB:CONT:EVEN:TIM %g;PROB:CONT:LIM:ENAB %s;PROB:CONT:FAIL:DOUT %d",
		res, ON(event), timeout, ON(limit), pattern);
	return 0;
}
API int Ke24xx_EnableContactCheck(intptr_t h, unsigned short on) { SESSION(h); send(d, "PROB:CONT:ENAB %s", ON(on)); return 0; }
/* Fails when the check is on and the fixture's contacts measure above its resistance range. */
API int Ke24xx_QueryContactCheckFailure(intptr_t h, unsigned short *failed)
{
	SESSION(h);
	int bad = !strcmp(setting(d, "OFF", "PROB:CONT:ENAB"), "ON") && CONTACT > NUM(d, 50, "PROB:CONT:RES");
	if (bad) {
		d->reg[1][1] |= 1024;
		send(d, "SOUR2:TTL %s", setting(d, "15", "PROB:CONT:FAIL:DOUT"));
	}
	if (failed) *failed = bad;
	return 0;
}

API int Ke24xx_ConfigureDisplayResolution(intptr_t h, int digits)
{
	SESSION(h);
	if (digits < 4 || digits > 7) return fail(s, UnsupportedRange, "display resolution %d", digits);
	send(d, "DISP:RES %d", digits);
	return 0;
}
API int Ke24xx_EnableDisplay(intptr_t h, unsigned short on) { SESSION(h); send(d, "DISP %s", ON(on)); return 0; }
/* Shows a message in window 1 (top line, 20 characters) or 2 (bottom line, 32 characters). */
API int Ke24xx_EnableDisplayMessage(intptr_t h, int window, int mode, const char *msg)
{
	SESSION(h);
	int st = code(s, window - 1, 2);
	if (st < 0 || (st = code(s, mode, 2)) < 0) return st;
	send(d, "DISP:WIND%d:MESS \"%.*s\";DISP:WIND%d:MESS:STAT %s", window, window == 1 ? 20 : 32, msg ? msg : "", window, ON(mode));
	return 0;
}
API int Ke24xx_EnableRemoteSensing(intptr_t h, unsigned short on) { SESSION(h); send(d, "SENS:DIAG:REM:SENS %s", ON(on)); return 0; }
API int Ke24xx_SelectGuardType(intptr_t h, int type)
{
	SESSION(h);
	int st = code(s, type, 2);
	if (st >= 0) send(d, "SENS:DIAG:GUAR:TYPE %s", type ? "OHMS" : "CABL");
	return st;
}
API int Ke24xx_EnableBeeper(intptr_t h, unsigned short on) { SESSION(h); send(d, "SENS:DIAG:BEEP %s", ON(on)); return 0; }
API int Ke24xx_EnableAutoZero(intptr_t h, unsigned short on) { SESSION(h); send(d, "SENS:DIAG:AZER:CACHE %s", ON(on)); return 0; }
API int Ke24xx_SelectLineFrequency(intptr_t h, int freq)
{
	SESSION(h);
	if (freq != 0 && freq != 50 && freq != 60) return fail(s, UnsupportedRange, "line frequency %d", freq);
	if (freq) send(d, "SENS:DIAG:LFR:MODE %d", freq);
	else send(d, "SENS:DIAG:LFR:MODE AUTO");
	return 0;
}
API int Ke24xx_SelectTerminals(intptr_t h, int t)
{
	SESSION(h);
	int st = code(s, t, 2);
	if (st >= 0) send(d, "SENS:DIAG:TER %s", t ? "REAR" : "FRON");
	return st;
}
API int Ke24xx_SetAutoRangeChangeMode(intptr_t h, int mode)
{
	SESSION(h);
	int st = code(s, mode, 2);
	if (st >= 0) send(d, "SENS:DIAG:RANG %s", mode ? "MULT" : "SING");
	return st;
}
API int Ke24xx_EnableAutoTimestampReset(intptr_t h, unsigned short on) { SESSION(h); send(d, "SENS:DIAG:TIM:RES:AUTO %s", ON(on)); return 0; }
API int Ke24xx_ResetTimestamp(intptr_t h) { SESSION(h); send(d, "SENS:DIAG:TIM:RES"); return 0; }
/* Erases what the battery keeps: the saved setups, memory points and the buffer. */
API int Ke24xx_ResetBatteryBackRAM(intptr_t h)
{
	SESSION(h);
	send(d, "SENS:DIAG:BATT:RAM");
	for (int i = 0; i < 5; i++) { free(d->saved[i]); d->saved[i] = NULL; }
	for (int i = d->nscpi; i-- > 0; )
		if (battery(d->key[i])) scpi_del(d, d->key[i]);
	d->nbuf = 0;
	return 0;
}
API int Ke24xx_SaveSetup(intptr_t h, int n)
{
	SESSION(h);
	int st = code(s, n, 5), len = 0;
	if (st < 0) return st;
	char *text = malloc(1);
	text[0] = 0;
	for (int i = 0; i < d->nscpi; i++) {
		if (battery(d->key[i])) continue; /* memory points are kept apart from the setups */
		text = realloc(text, len + strlen(d->key[i]) + strlen(d->val[i]) + 3);
		len += sprintf(text + len, "%s\t%s\n", d->key[i], d->val[i]);
	}
	free(d->saved[n]);
	d->saved[n] = text;
	send(d, "SENS:DIAG:SAVE %d", n);
	return 0;
}
API int Ke24xx_RecallSetup(intptr_t h, int n)
{
	SESSION(h);
	int st = code(s, n, 5);
	if (st < 0) return st;
	if (!d->saved[n]) return fail(s, DeviceError, "setup %d was never saved", n);
	scpi_restore(d, d->saved[n]);
	send(d, "SENS:DIAG:REC %d", n);
	return 0;
}
/* The setup the instrument takes at power-on: a saved one, or the defaults (-1 or -2). */
API int Ke24xx_SelectPOSetup(intptr_t h, int n)
{
	SESSION(h);
	if (n < -2 || n > 4) return fail(s, UnsupportedRange, "setup %d", n);
	d->poweron = n < 0 ? 0 : n + 1;
	send(d, "SENS:DIAG:POW %d", n);
	return 0;
}

static int stb24xx(Dev *d)
{
	int b = (d->reg[1][1] & d->reg[1][2] ? 1 : 0) | (d->neq ? 4 : 0) | (d->reg[3][1] & d->reg[3][2] ? 8 : 0)
		| (d->out[0] ? 16 : 0) | ((d->esr | d->reg[0][1]) & d->reg[0][2] ? 32 : 0) | (d->reg[2][1] & d->reg[2][2] ? 128 : 0);
	return b | (b & d->sre ? 64 : 0);
}

/* RegSre 0, RegEse 1, RegQuesEnab 2, RegMeasEnab 3, RegOperEnab 4 are written; the rest are read. */
static int *reg(Dev *d, int r)
{
	int *p[] = {&d->sre, &d->reg[0][2], &d->reg[3][2], &d->reg[1][2], &d->reg[2][2], NULL, &d->reg[0][1],
		&d->reg[3][0], &d->reg[1][0], &d->reg[2][0], &d->reg[3][1], &d->reg[1][1], &d->reg[2][1]};
	return r >= 0 && r < 13 ? p[r] : NULL;
}
API int Ke24xx_ReadRegister(intptr_t h, int r, int *x)
{
	SESSION(h);
	int *p = reg(d, r);
	if (r == 5) { if (x) *x = stb24xx(d); return 0; }
	if (!p) return fail(s, UnsupportedRange, "register %d", r);
	if (x) *x = *p | (r == 6 ? d->esr : 0);
	if (r == 6 || r == 10 || r == 11 || r == 12) { *p = 0; if (r == 6) d->esr = 0; }
	return 0;
}
API int Ke24xx_WriteRegister(intptr_t h, int r, int x)
{
	SESSION(h);
	if (r < 0 || r > 4) return fail(s, UnsupportedRange, "register %d can't be written", r);
	*reg(d, r) = x;
	return 0;
}
API int Ke24xx_ClearEnableRegisters(intptr_t h) { SESSION(h); for (int r = 0; r < 5; r++) *reg(d, r) = 0; return 0; }
API int Ke24xx_ClearEventRegisters(intptr_t h) { SESSION(h); d->esr = 0; for (int r = 0; r < 4; r++) d->reg[r][1] = 0; return 0; }
API int Ke24xx_ConfigureSRQEvents(intptr_t h, unsigned cond) { SESSION(h); d->srq = cond; return 0; }
API int Ke24xx_EnableOPC(intptr_t h) { SESSION(h); d->opc = 1; d->esr &= ~1; return 0; }
API int Ke24xx_GetOPC(intptr_t h, unsigned short *x) { SESSION(h); if (x) *x = d->esr & 1; return 0; }

/* The SrqOn conditions of Ke24xxConstants that hold now. */
static unsigned events(Dev *d)
{
	int m = d->reg[1][1];
	return (d->neq ? 1u : 0) | (d->out[0] ? 2u : 0) | (d->esr & 1 ? 4u : 0) | (d->state == 2 ? 32768u : 0)
		| (m & 64 ? 4194304u : 0) | (m & 256 ? 16777216u : 0) | (m & 512 ? 33554432u : 0)
		| (m & 1024 ? 67108864u : 0) | (m & 16384 ? 0x80000000u : 0)
		| (unsigned)(d->reg[0][1] & 60) << 1; /* query, device, execution, command error: twice their event bit */
}
API int Ke24xx_GetSRQ(intptr_t h, unsigned short *x) { SESSION(h); if (x) *x = (events(d) & d->srq) != 0; return 0; }
API int Ke24xx_Spoll(intptr_t h, int *x) { SESSION(h); if (x) *x = stb24xx(d) | ((events(d) & d->srq) ? 64 : 0); return 0; }
API int Ke24xx_QueryInterlockTripped(intptr_t h, unsigned short *x) { SESSION(h); if (x) *x = tripped(d); return 0; }

API int Ke24xx_Initiate(intptr_t h) { SESSION(h); send(d, "INIT"); return 0; }
API int Ke24xx_Abort(intptr_t h) { SESSION(h); send(d, "ABOR"); return 0; }
API int Ke24xx_Read(intptr_t h, int mask, int *n, double *x)
{
	SESSION(h);
	send(d, "INIT");
	return elements(s, d->rd, d->nrd, mask, n, x);
}
API int Ke24xx_Fetch(intptr_t h, int mask, int *n, double *x)
{
	SESSION(h);
	if (n) *n = 0;
	if (d->state != 2) return fail(s, ReadError, "FETC? with nothing initiated");
	return elements(s, d->rd, d->nrd, mask, n, x);
}
API int Ke24xx_ReadBuffer(intptr_t h, int mask, int *n, double *x)
{
	SESSION(h);
	return elements(s, d->buf, d->nbuf, mask, n, x);
}
API int Ke24xx_EnableSourceOutput(intptr_t h, unsigned short on) { SESSION(h); send(d, "OUTP %s", ON(on)); return 0; }

/* The newest entry of the error queue, taken off it. */
API int Ke24xx_GetLastError(intptr_t h, int *c, char *msg)
{
	SESSION(h);
	if (c) *c = d->neq ? d->eq[d->neq - 1] : 0;
	if (msg) strcpy(msg, d->neq ? d->eqt[d->neq - 1] : "No error");
	if (d->neq) d->neq--;
	return 0;
}
API int Ke24xx_ClearErrorQueue(intptr_t h) { SESSION(h); d->neq = 0; return 0; }

static const Model M = {
	"MODEL 24", "SIMULATED INSTRUMENTS,MODEL 2400,0000003,C01 (stand-in)",
	NULL, 0, texts, command24xx, NULL, NULL, NULL, 5, "SOUR:LIST:POIN", identity,
};
