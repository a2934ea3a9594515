/*
 * STAND-IN, not the instrument maker's driver: the common core of the three stand-in drivers
 * of stubs/ (KE622X_32.dll, KE6485_32.dll and Ke24xx_32.dll, each built as "<name>.so") and
 * of the plain simulated instrument behind them. No real instrument or bus is reached.
 * Written from what the wrappers call, not from the maker's code or headers.
 *
 * Each driver file defines PREFIX (its entry point prefix), IVI for the two IVI drivers (and
 * APERTURE_PER_FUNCTION for one that writes its own aperture calls), the attribute ids it uses,
 * then includes this file once and defines its Model M at the end.
 * Sessions, VISA resource names, the devices (one per resource name, living as long as the
 * process), error texts, the attribute store, the SCPI command store and, for the IVI
 * drivers, the entry points that both share, are here.
 */
#include <ctype.h>
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
#define U __attribute__((unused))
#define CAT2(a, b) a##_##b
#define CAT(a, b) CAT2(a, b)
#define P(name) CAT(PREFIX, name)

/* VISA status codes */
#define VI_ERROR_INV_OBJECT ((int)0xBFFF000E)
#define VI_ERROR_RSRC_NFOUND ((int)0xBFFF0011)
#define VI_ERROR_TMO ((int)0xBFFF0015)
/* IVI-style status codes of the stand-ins */
#define IVI_ERROR_INVALID_ATTRIBUTE ((int)0xBFFA000C)
#define IVI_ERROR_ATTR_NOT_WRITEABLE ((int)0xBFFA000D)
#define IVI_ERROR_ATTR_NOT_READABLE ((int)0xBFFA000E)
#define IVI_ERROR_INVALID_PARAMETER ((int)0xBFFA000F)
#define IVI_ERROR_INVALID_VALUE ((int)0xBFFA0010)
#define IVI_ERROR_TYPES_DO_NOT_MATCH ((int)0xBFFA0015)
#define IVI_ERROR_BAD_OPTION_NAME ((int)0xBFFA0018)
#define IVI_ERROR_BAD_OPTION_VALUE ((int)0xBFFA0019)
#define IVI_ERROR_FAIL_ID_QUERY ((int)0xBFFA001A)
#define IVI_ERROR_NOT_INITIATED ((int)0xBFFA2001)
#define IVI_ERROR_MAX_TIME_EXCEEDED ((int)0xBFFA2003)
#define IVI_ERROR_NOT_WAITING ((int)0xBFFA2004)
#define IVI_ERROR_NO_READINGS ((int)0xBFFA2005)

typedef struct { int code; const char *text; } Text;
static const Text common_texts[] = {
	{0, "No error"},
	{VI_ERROR_INV_OBJECT, "Invalid session handle"},
	{VI_ERROR_RSRC_NFOUND, "Insufficient location information or resource not present in the system"},
	{VI_ERROR_TMO, "Timeout expired before operation completed"},
	{IVI_ERROR_INVALID_ATTRIBUTE, "Attribute ID not recognized"},
	{IVI_ERROR_ATTR_NOT_WRITEABLE, "Attribute is read-only"},
	{IVI_ERROR_ATTR_NOT_READABLE, "Attribute is write-only"},
	{IVI_ERROR_INVALID_PARAMETER, "Invalid parameter"},
	{IVI_ERROR_INVALID_VALUE, "Invalid value for parameter or property"},
	{IVI_ERROR_TYPES_DO_NOT_MATCH, "Attribute type does not match the function's type"},
	{IVI_ERROR_BAD_OPTION_NAME, "Unknown option name in the option string"},
	{IVI_ERROR_BAD_OPTION_VALUE, "Invalid option value in the option string"},
	{IVI_ERROR_FAIL_ID_QUERY, "Instrument ID query failed"},
	{IVI_ERROR_NOT_INITIATED, "No measurement has been initiated"},
	{IVI_ERROR_MAX_TIME_EXCEEDED, "Maximum time exceeded before the operation completed"},
	{IVI_ERROR_NOT_WAITING, "The instrument is not waiting for a software trigger"},
	{IVI_ERROR_NO_READINGS, "No readings are available"},
};

/* One stored value: numbers (int, real, boolean, session) in d, strings in s. */
typedef struct { double d; char *s; } Val;
/*
 * One attribute: type i(nt32) d(ouble) b(oolean) s(tring) p (session); kind v (stored,
 * read-write), k (constant, read-only), c (computed when read), a (acts when set), o (an
 * inherent option of the session), x (a plain field of the instrument, not an attribute).
 * Numbers outside lo..hi fail with RangeCheck on; sentinels -1..-3 pass where sent is set.
 * A list either names the accepted values (coerce 0) or ranges that a value goes up to (1).
 * A plain field has the name of the parameter that sets it, for the texts that name it.
 */
#define END 1e300 /* ends a list of values */
typedef struct {
	int id; char type, kind, sent, coerce; double def, lo, hi; const double *list; const char *sdef, *name;
} Attr;

#define NRD 4096
#define NEQ 32
typedef struct Dev {
	struct Dev *next, *remote;
	char name[96];
	const char *idn;
	int (*command)(struct Dev *d, const char *hdr, const char *arg, char *ans);
	int vsession;
	Val *v, *setup[5];
	int nscpi; char **key, **val;  /* SCPI settings: header and value */
	char *saved[5];                /* SCPI settings saved by *SAV, as "header\tvalue\n" lines */
	char out[8192];                /* answers waiting to be read */
	int neq, eq[NEQ]; char eqt[NEQ][80]; /* SCPI error queue */
	int reg[4][3], sre, esr;       /* standard, measurement, operation, questionable: cond, event, enable */
	unsigned srq; int srqon, opc;
	double rd[NRD][4]; int nrd, state; /* last acquisition; state 0 idle, 1 waiting trigger, 2 done */
	double buf[NRD][4]; int nbuf;
	double t0, tnext;              /* the clock's zero; the earliest time of the next reading */
	int poweron; /* the setup recalled at power-on, plus one; 0 for the defaults */
} Dev;

typedef struct Sess {
	struct Sess *next; intptr_t h; Dev *d;
	int code; char err[256];
	double opt[6]; char *setup;   /* RangeCheck, QueryInstrStatus, Cache, Simulate, RecordCoercions, InterchangeCheck */
	int nco; char co[16][160];    /* coercion records */
	int niw; char iw[16][160];    /* interchange warnings */
	int nseen, seen[64];          /* attributes already warned of */
} Sess;

typedef struct {
	const char *model;  /* the model field that the ID query checks */
	const char *idn;    /* the instrument's *IDN? answer */
	const Attr *at; int nat;
	const Text *texts;  /* the driver's own status texts, ended by a NULL text */
	/* the driver's own SCPI commands and queries (hdr ends in '?'); 1 when handled */
	int (*command)(Dev *d, const char *hdr, const char *arg, char *ans);
	/* computed and action attributes: get (set 0) or set (set 1) */
	int (*special)(Sess *s, const Attr *a, int set, Val *v);
	void (*acquire)(Sess *s, Dev *d); /* fills rd and nrd: reading, time, source, flags */
	unsigned (*events)(Dev *d); /* the SRQ conditions that hold now */
	int nsetup;
	const char *kept;   /* the SCPI settings (a header prefix) that the battery keeps through *RST and recalls */
	const char *(*identity)(const char *name); /* the *IDN? answer of the instrument at a resource, where it differs from idn */
} Model;
static const Model M;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static void unlock_(int *p) { (void)p; pthread_mutex_unlock(&mu); }
static int lock_(void) { pthread_mutex_lock(&mu); return 0; }
/* Holds the one mutex of the driver until the end of the enclosing block. */
#define GUARD int guard_ __attribute__((cleanup(unlock_), unused)) = lock_()

static Dev *devs;
static Sess *sessions;
static intptr_t lasth;
static __thread int tcode;
static __thread char terr[256];

static double now(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec + t.tv_nsec * 1e-9;
}

static const char *status_text(int code)
{
	for (size_t i = 0; i < sizeof common_texts / sizeof *common_texts; i++)
		if (common_texts[i].code == code) return common_texts[i].text;
	for (const Text *t = M.texts; t && t->text; t++)
		if (t->code == code) return t->text;
	return "Unknown status code";
}

/* Records code with its text and a detail for the session, or for the thread without one. */
static int fail(Sess *s, int code, const char *fmt, ...)
{
	char det[200] = "";
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(det, sizeof det, fmt, ap);
	va_end(ap);
	char *dst = s ? s->err : terr;
	snprintf(dst, 256, "%s%s%s", status_text(code), det[0] ? ": " : "", det);
	if (s) s->code = code; else tcode = code;
	return code;
}

static Sess *find(intptr_t h)
{
	for (Sess *s = sessions; s && h; s = s->next)
		if (s->h == h) return s;
	return NULL;
}

/* Opens the block of an entry point: the mutex held, s the session, d its device. */
#define SESSION(h) GUARD; Sess *s = find(h); if (!s) return fail(NULL, VI_ERROR_INV_OBJECT, "%ld", (long)(h)); Dev *d U = s->d

static int alldigits(const char *p, int empty_ok)
{
	if (!*p) return empty_ok;
	for (; *p; p++) if (!isdigit((unsigned char)*p)) return 0;
	return 1;
}

/* Checks a VISA resource name and writes its canonical form to key; 0 when it is malformed. */
static int parse_rsrc(const char *r, char *key, size_t n)
{
	char u[96], *f[8];
	int nf = 0;
	if (!r || strlen(r) >= sizeof u) return 0;
	for (int i = 0; (u[i] = toupper((unsigned char)r[i])); i++) ;
	for (char *p = u; nf < 8; ) {
		f[nf++] = p;
		char *q = strstr(p, "::");
		if (!q) break;
		*q = 0; p = q + 2;
	}
	for (int i = 0; i < nf; i++) if (!*f[i]) return 0;
	int instr = nf > 1 && !strcmp(f[nf - 1], "INSTR");
	nf -= instr;
	const char *kinds[] = {"GPIB", "ASRL", "TCPIP", "USB"};
	int k = 0;
	while (k < 4 && strncmp(f[0], kinds[k], strlen(kinds[k]))) k++;
	if (k == 4) return 0;
	const char *board = f[0] + strlen(kinds[k]);
	if (!alldigits(board, k != 1)) return 0;
	int ok = k == 0 ? (nf == 2 || nf == 3) && alldigits(f[1], 0) && atoi(f[1]) <= 30 && (nf == 2 || alldigits(f[2], 0))
		: k == 1 ? nf == 1
		: k == 2 ? nf == 2
		: instr && (nf == 4 || nf == 5);
	if (!ok) return 0;
	int len = snprintf(key, n, "%s%d", kinds[k], atoi(board));
	for (int i = 1; i < nf; i++) len += snprintf(key + len, n - len, "::%s", f[i]);
	return 1;
}

static int attr_index(int id)
{
	for (int i = 0; i < M.nat; i++)
		if (M.at[i].id == id) return i;
	return -1;
}
static U const Attr *attr(int id) { int i = attr_index(id); return i < 0 ? NULL : &M.at[i]; }
static U double G(Dev *d, int id) { return d->v[attr_index(id)].d; }
static U const char *GS(Dev *d, int id) { const char *p = d->v[attr_index(id)].s; return p ? p : ""; }
static U void put(Dev *d, int id, double x) { d->v[attr_index(id)].d = x; }
static U void puts_(Dev *d, int id, const char *str)
{
	Val *v = &d->v[attr_index(id)];
	free(v->s);
	v->s = strdup(str ? str : "");
}

static void store_free(Val *v)
{
	for (int i = 0; v && i < M.nat; i++) free(v[i].s);
	free(v);
}
static Val *store_copy(const Val *from)
{
	Val *v = calloc(M.nat ? M.nat : 1, sizeof *v);
	for (int i = 0; i < M.nat; i++) {
		v[i].d = from ? from[i].d : M.at[i].def;
		const char *str = from ? from[i].s : M.at[i].sdef;
		v[i].s = str ? strdup(str) : NULL;
	}
	return v;
}

static int battery(const char *key) { return M.kept && !strncmp(key, M.kept, strlen(M.kept)); }
/* Clears the SCPI settings but those that the battery keeps. */
static void scpi_clear(Dev *d)
{
	int n = 0;
	for (int i = 0; i < d->nscpi; i++)
		if (battery(d->key[i])) { d->key[n] = d->key[i]; d->val[n++] = d->val[i]; }
		else { free(d->key[i]); free(d->val[i]); }
	d->nscpi = n;
}
static void scpi_put(Dev *d, const char *k, const char *v)
{
	for (int i = 0; i < d->nscpi; i++)
		if (!strcmp(d->key[i], k)) { free(d->val[i]); d->val[i] = strdup(v); return; }
	d->key = realloc(d->key, (d->nscpi + 1) * sizeof *d->key);
	d->val = realloc(d->val, (d->nscpi + 1) * sizeof *d->val);
	d->key[d->nscpi] = strdup(k);
	d->val[d->nscpi++] = strdup(v);
}
static U void scpi_del(Dev *d, const char *k)
{
	for (int i = 0; i < d->nscpi; i++)
		if (!strcmp(d->key[i], k)) {
			free(d->key[i]); free(d->val[i]);
			d->key[i] = d->key[--d->nscpi]; d->val[i] = d->val[d->nscpi];
			return;
		}
}
static const char *scpi_val(Dev *d, const char *k)
{
	for (int i = 0; i < d->nscpi; i++)
		if (!strcmp(d->key[i], k)) return d->val[i];
	return NULL;
}

/* Replaces the SCPI settings with those of a "header\tvalue\n" text. */
static void scpi_restore(Dev *d, const char *text)
{
	char *copy = strdup(text), *save = NULL;
	scpi_clear(d);
	for (char *l = strtok_r(copy, "\n", &save); l; l = strtok_r(NULL, "\n", &save)) {
		char *tab = strchr(l, '\t');
		*tab = 0;
		scpi_put(d, l, tab + 1);
	}
	free(copy);
}

static void say(Dev *d, const char *fmt, ...)
{
	size_t len = strlen(d->out);
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(d->out + len, sizeof d->out - len - 1, fmt, ap);
	va_end(ap);
	strcat(d->out, "\n");
}

static void push_err(Dev *d, int code, const char *text)
{
	if (d->neq == NEQ) return;
	d->eq[d->neq] = code;
	snprintf(d->eqt[d->neq++], 80, "%s", text);
	d->reg[0][1] |= code <= -100 && code > -200 ? 32 : code <= -200 && code > -300 ? 16 : code <= -400 ? 4 : 8;
}
/* Takes the oldest entry of the error queue, or 0 "No error". */
static int pop_err(Dev *d, char *text, size_t n)
{
	int code = d->neq ? d->eq[0] : 0;
	snprintf(text, n, "%s", d->neq ? d->eqt[0] : "No error");
	if (d->neq) {
		memmove(d->eq, d->eq + 1, (d->neq - 1) * sizeof *d->eq);
		memmove(d->eqt, d->eqt + 1, (d->neq - 1) * sizeof *d->eqt);
		d->neq--;
	}
	return code;
}

static void dev_cls(Dev *d)
{
	d->neq = 0;
	d->esr = 0;
	for (int r = 0; r < 4; r++) d->reg[r][1] = 0;
	d->opc = 0;
}

/* *RST: the settings back to their power-on values, no acquisition. */
static void dev_reset(Dev *d)
{
	store_free(d->v);
	d->v = store_copy(NULL);
	scpi_clear(d);
	d->nrd = d->state = 0;
	d->srqon = 0;
	d->srq = 0;
}

/* The state that init with Reset_Device and a power cycle give. */
static void power_on(Dev *d)
{
	dev_reset(d);
	if (d->poweron && d->setup[d->poweron - 1]) {
		store_free(d->v);
		d->v = store_copy(d->setup[d->poweron - 1]);
	}
	if (d->poweron && d->saved[d->poweron - 1]) scpi_restore(d, d->saved[d->poweron - 1]);
	dev_cls(d);
	d->nbuf = 0;
	d->out[0] = 0;
}

static Dev *dev_new(const char *name)
{
	static int vs = 0x1000;
	Dev *d = calloc(1, sizeof *d);
	snprintf(d->name, sizeof d->name, "%s", name);
	d->vsession = ++vs;
	d->t0 = now();
	d->idn = M.identity ? M.identity(name) : M.idn;
	d->command = M.command;
	dev_reset(d);
	return d;
}

static Dev *dev_get(const char *key)
{
	for (Dev *d = devs; d; d = d->next)
		if (!strcmp(d->name, key)) return d;
	Dev *d = dev_new(key);
	d->next = devs;
	devs = d;
	return d;
}

/* Runs one SCPI program message on the simulated instrument. */
static void scpi(Dev *d, const char *msg)
{
	char *copy = strdup(msg), *save = NULL;
	for (char *u = strtok_r(copy, ";\r\n", &save); u; u = strtok_r(NULL, ";\r\n", &save)) {
		while (isspace((unsigned char)*u) || *u == ':') u++;
		if (!*u) continue;
		char *arg = u;
		while (*arg && !isspace((unsigned char)*arg)) { *arg = toupper((unsigned char)*arg); arg++; }
		if (*arg) *arg++ = 0;
		while (isspace((unsigned char)*arg)) arg++;
		for (char *e = arg + strlen(arg); e > arg && isspace((unsigned char)e[-1]); ) *--e = 0;
		char ans[2048] = "", err[80];
		size_t n = strlen(u);
		if (d->command && d->command(d, u, arg, ans)) {
			if (ans[0]) say(d, "%s", ans);
		} else if (!strcmp(u, "*IDN?")) say(d, "%s", d->idn);
		else if (!strcmp(u, "*RST")) dev_reset(d);
		else if (!strcmp(u, "*CLS")) dev_cls(d);
		else if (!strcmp(u, "*OPC")) d->esr |= 1;
		else if (!strcmp(u, "*OPC?")) say(d, "1");
		else if (!strcmp(u, "*ESR?")) { say(d, "%d", d->esr | d->reg[0][1]); d->esr = d->reg[0][1] = 0; }
		else if (!strcmp(u, "SYST:ERR?") || !strcmp(u, "SYSTEM:ERROR?")) {
			int code = pop_err(d, err, sizeof err);
			say(d, "%d,\"%s\"", code, err);
		} else if (u[n - 1] == '?') {
			u[n - 1] = 0;
			const char *v = scpi_val(d, u);
			if (v) say(d, "%s", v);
			else push_err(d, -113, "Undefined header");
		} else scpi_put(d, u, arg);
	}
	free(copy);
}

/* Hands out the queued answer, at most n-1 bytes and a terminator, or fails with a timeout. */
static int scpi_read(Sess *s, Dev *d, int n, char *buf, int *nread)
{
	if (nread) *nread = 0;
	if (!d->out[0]) return fail(s, VI_ERROR_TMO, "no answer is waiting to be read");
	if (n <= 0 || !buf) return fail(s, IVI_ERROR_INVALID_PARAMETER, "buffer size %d", n);
	int len = strlen(d->out), k = len < n - 1 ? len : n - 1;
	memcpy(buf, d->out, k);
	buf[k] = 0;
	memmove(d->out, d->out + k, len - k + 1);
	if (nread) *nread = k;
	return 0;
}

/* Parses the IVI option string into the session's inherent settings. */
static int parse_options(Sess *s, const char *opts)
{
	static const char *names[] = {"RangeCheck", "QueryInstrStatus", "Cache", "Simulate", "RecordCoercions", "InterchangeCheck"};
	const char *p = opts ? opts : "";
	while (*p) {
		while (*p == ',' || isspace((unsigned char)*p)) p++;
		if (!*p) break;
		const char *eq = strchr(p, '=');
		size_t nl = eq ? (size_t)(eq - p) : strlen(p);
		while (nl && isspace((unsigned char)p[nl - 1])) nl--;
		if (!eq) return fail(NULL, IVI_ERROR_BAD_OPTION_VALUE, "%.*s has no value", (int)nl, p);
		const char *v = eq + 1;
		while (isspace((unsigned char)*v)) v++;
		if (nl == 11 && !strncasecmp(p, "DriverSetup", 11)) {
			free(s->setup);
			s->setup = strdup(v);
			break;
		}
		int k = 0;
		while (k < 6 && !(strlen(names[k]) == nl && !strncasecmp(p, names[k], nl))) k++;
		if (k == 6) return fail(NULL, IVI_ERROR_BAD_OPTION_NAME, "%.*s", (int)nl, p);
		size_t vl = strcspn(v, ",");
		while (vl && isspace((unsigned char)v[vl - 1])) vl--;
		if ((vl == 4 && !strncasecmp(v, "true", 4)) || (vl == 1 && *v == '1')) s->opt[k] = 1;
		else if ((vl == 5 && !strncasecmp(v, "false", 5)) || (vl == 1 && *v == '0')) s->opt[k] = 0;
		else return fail(NULL, IVI_ERROR_BAD_OPTION_VALUE, "%s=%.*s", names[k], (int)vl, v);
		p = v + strcspn(v, ",");
	}
	return 0;
}

/* init, InitWithOptions and Reconnect: a new session on the resource's simulated instrument. */
static int open_session(const char *rsrc, int idq, int rst, const char *opts, int reconnect, intptr_t *h)
{
	GUARD;
	char key[96];
	if (h) *h = 0;
	if (!parse_rsrc(rsrc, key, sizeof key)) return fail(NULL, VI_ERROR_RSRC_NFOUND, "%s", rsrc ? rsrc : "(null)");
	Sess *s = calloc(1, sizeof *s);
	s->opt[0] = s->opt[2] = 1;
	int st = parse_options(s, opts);
	if (st < 0) { free(s); return st; }
	Dev *d = dev_get(key);
	if (!reconnect && rst) power_on(d);
	if (!reconnect && idq && strncmp(strchr(d->idn, ',') + 1, M.model, strlen(M.model))) {
		free(s);
		return fail(NULL, IVI_ERROR_FAIL_ID_QUERY, "%s", d->idn);
	}
	s->d = d;
	s->h = ++lasth;
	s->next = sessions;
	sessions = s;
	if (h) *h = s->h;
	return 0;
}

API int P(close)(intptr_t h)
{
	SESSION(h);
	for (Sess **p = &sessions; *p; p = &(*p)->next)
		if (*p == s) { *p = s->next; break; }
	free(s->setup);
	free(s);
	return 0;
}

#ifdef IVI

/* The IVI inherent option that attribute id stands for, or -1. */
static int option_index(int id)
{
	static const int ids[] = {1050002, 1050003, 1050004, 1050005, 1050006, 1050021};
	for (int i = 0; i < 6; i++) if (ids[i] == id) return i;
	return -1;
}

/* What a text names a value by: its attribute id, or the parameter that sets a plain field. */
static const char *subject(const Attr *a, const char *word)
{
	static char text[48];
	if (a->kind == 'x') return a->name;
	snprintf(text, sizeof text, "%s %d", word, a->id);
	return text;
}

/* Leaves a coercion record when RecordCoercions is on. */
static void coerced(Sess *s, const Attr *a, double from, double to)
{
	if (s->opt[4] && s->nco < 16)
		snprintf(s->co[s->nco++], 160, "%s was coerced from %g to %g", subject(a, "Attribute"), from, to);
}

/* Checks a value for an attribute (range, accepted values) and coerces it; 0 or a failure. */
static int check(Sess *s, const Attr *a, double *x)
{
	if (a->type == 'b') *x = *x != 0;
	if (a->type == 'i' && *x != floor(*x)) return fail(s, IVI_ERROR_INVALID_VALUE, "%g for %s", *x, subject(a, "attribute"));
	if (a->sent && *x < 0 && *x >= -3 && *x == floor(*x)) return 0;
	if (!s->opt[0]) return 0;
	if (a->lo < a->hi && (*x < a->lo || *x > a->hi))
		return fail(s, IVI_ERROR_INVALID_VALUE, "%g for %s, accepted %g to %g", *x, subject(a, "attribute"), a->lo, a->hi);
	if (!a->list) return 0;
	const double *l = a->list;
	while (*l != END && (a->coerce ? fabs(*x) > *l * (1 + 1e-9) : fabs(*x - *l) > 1e-12)) l++;
	if (*l == END) return fail(s, IVI_ERROR_INVALID_VALUE, "%g for %s", *x, subject(a, "attribute"));
	if (a->coerce && fabs(*x) != *l) {
		coerced(s, a, *x, *l);
		*x = *l;
	}
	return 0;
}

static int set_attr(Sess *s, const char *ch, int id, char type, double x, const char *str)
{
	const Attr *a = attr(id);
	(void)ch;
	if (!a || a->kind == 'x') return fail(s, IVI_ERROR_INVALID_ATTRIBUTE, "%d", id);
	if (a->type != type) return fail(s, IVI_ERROR_TYPES_DO_NOT_MATCH, "attribute %d", id);
	if (a->kind == 'k' || a->kind == 'c') return fail(s, IVI_ERROR_ATTR_NOT_WRITEABLE, "attribute %d", id);
	if (s->opt[5] && id / 1000 == 1150) {
		int seen = 0;
		for (int i = 0; i < s->nseen; i++) seen |= s->seen[i] == id;
		if (!seen && s->nseen < 64 && s->niw < 16) {
			s->seen[s->nseen++] = id;
			snprintf(s->iw[s->niw++], 160, "Attribute %d is specific to this instrument", id);
		}
	}
	if (a->kind == 'o') {
		if (option_index(id) < 0) { free(s->setup); s->setup = strdup(str); }
		else s->opt[option_index(id)] = x != 0;
		return 0;
	}
	Val v = {x, (char *)str};
	if (type != 's') {
		int st = check(s, a, &v.d);
		if (st < 0) return st;
	}
	if (a->kind == 'a' || a->kind == 's') return M.special(s, a, 1, &v);
	Val *dst = &s->d->v[attr_index(id)];
	if (type == 's') { free(dst->s); dst->s = strdup(str ? str : ""); }
	else dst->d = v.d;
	return 0;
}

static int get_attr(Sess *s, const char *ch, int id, char type, Val *v)
{
	const Attr *a = attr(id);
	(void)ch;
	if (!a || a->kind == 'x') return fail(s, IVI_ERROR_INVALID_ATTRIBUTE, "%d", id);
	if (a->type != type) return fail(s, IVI_ERROR_TYPES_DO_NOT_MATCH, "attribute %d", id);
	if (a->kind == 'a') return fail(s, IVI_ERROR_ATTR_NOT_READABLE, "attribute %d", id);
	v->s = NULL;
	if (a->kind == 'o') {
		if (option_index(id) < 0) v->s = s->setup ? s->setup : "";
		else v->d = s->opt[option_index(id)];
		return 0;
	}
	if (a->kind == 'c' || a->kind == 's') return M.special(s, a, 0, v);
	*v = s->d->v[attr_index(id)];
	if (!v->s) v->s = "";
	return 0;
}

/* Copies text into an IVI string buffer: 0 when it fits, else the size needed. */
static int ivi_string(const char *text, int size, char *buf)
{
	int need = strlen(text) + 1;
	if (size <= 0 || !buf) return need;
	snprintf(buf, size, "%s", text);
	return size < need ? need : 0;
}

API int P(init)(const char *r, unsigned short idq, unsigned short rst, intptr_t *h) { return open_session(r, idq, rst, NULL, 0, h); }
API int P(InitWithOptions)(const char *r, unsigned short idq, unsigned short rst, const char *o, intptr_t *h) { return open_session(r, idq, rst, o, 0, h); }
API int P(Reconnect)(const char *r, intptr_t *h) { return open_session(r, 0, 0, NULL, 1, h); }

API int P(GetError)(intptr_t h, int *code, int size, char *desc)
{
	GUARD;
	Sess *s = find(h);
	if (code) *code = s ? s->code : tcode;
	return ivi_string(s ? s->err : terr, size, desc);
}

API int P(ClearErrorInfo)(intptr_t h)
{
	GUARD;
	Sess *s = find(h);
	if (!s && h) return fail(NULL, VI_ERROR_INV_OBJECT, "%ld", (long)h);
	if (s) { s->code = 0; s->err[0] = 0; } else { tcode = 0; terr[0] = 0; }
	return 0;
}

API int P(GetAttributeViInt32)(intptr_t h, const char *ch, int id, int *x)
{
	SESSION(h);
	Val v = {0, NULL};
	int st = get_attr(s, ch, id, 'i', &v);
	if (st >= 0 && x) *x = (int)v.d;
	return st;
}
API int P(GetAttributeViReal64)(intptr_t h, const char *ch, int id, double *x)
{
	SESSION(h);
	Val v = {0, NULL};
	int st = get_attr(s, ch, id, 'd', &v);
	if (st >= 0 && x) *x = v.d;
	return st;
}
API int P(GetAttributeViBoolean)(intptr_t h, const char *ch, int id, unsigned short *x)
{
	SESSION(h);
	Val v = {0, NULL};
	int st = get_attr(s, ch, id, 'b', &v);
	if (st >= 0 && x) *x = v.d != 0;
	return st;
}
API int P(GetAttributeViSession)(intptr_t h, const char *ch, int id, intptr_t *x)
{
	SESSION(h);
	Val v = {0, NULL};
	int st = get_attr(s, ch, id, 'p', &v);
	if (st >= 0 && x) *x = (intptr_t)v.d;
	return st;
}
API int P(GetAttributeViString)(intptr_t h, const char *ch, int id, int size, char *x)
{
	SESSION(h);
	Val v = {0, NULL};
	int st = get_attr(s, ch, id, 's', &v);
	return st < 0 ? st : ivi_string(v.s ? v.s : "", size, x);
}
API int P(SetAttributeViInt32)(intptr_t h, const char *ch, int id, int x) { SESSION(h); return set_attr(s, ch, id, 'i', x, NULL); }
API int P(SetAttributeViReal64)(intptr_t h, const char *ch, int id, double x) { SESSION(h); return set_attr(s, ch, id, 'd', x, NULL); }
API int P(SetAttributeViBoolean)(intptr_t h, const char *ch, int id, unsigned short x) { SESSION(h); return set_attr(s, ch, id, 'b', x, NULL); }
API int P(SetAttributeViSession)(intptr_t h, const char *ch, int id, intptr_t x) { SESSION(h); return set_attr(s, ch, id, 'p', (double)x, NULL); }
API int P(SetAttributeViString)(intptr_t h, const char *ch, int id, const char *x) { SESSION(h); return set_attr(s, ch, id, 's', 0, x ? x : ""); }

#endif

API int P(WriteInstrData)(intptr_t h, const char *cmd)
{
	SESSION(h);
	scpi(d, cmd ? cmd : "");
	return 0;
}

API int P(ReadInstrData)(intptr_t h, int n, char *buf, int *nread)
{
	SESSION(h);
	return scpi_read(s, d, n, buf, nread);
}

API int P(reset)(intptr_t h) { SESSION(h); dev_reset(d); return 0; }
API int P(self_test)(intptr_t h, short *result, char *msg)
{
	SESSION(h);
	if (result) *result = 0;
	if (msg) strcpy(msg, "Self test passed");
	return 0;
}
API int P(revision_query)(intptr_t h, char *drv, char *fw)
{
	SESSION(h);
	if (drv) strcpy(drv, "1.0 (stand-in)");
	if (fw) snprintf(fw, 64, "%s", strrchr(d->idn, ',') + 1);
	return 0;
}
API int P(error_query)(intptr_t h, int *code, char *msg)
{
	SESSION(h);
	char text[80];
	int c = pop_err(d, text, sizeof text);
	if (code) *code = c;
	if (msg) strcpy(msg, text);
	return 0;
}

#ifdef IVI

typedef struct { int id; double x; } IdVal;
/* Checks every value first, then writes them all: a Configure call sets all or nothing, and
   a refused one leaves no coercion record. */
static int setn(Sess *s, int n, IdVal *p)
{
	int nco = s->nco;
	for (int i = 0; i < n; i++) {
		int st = check(s, attr(p[i].id), &p[i].x);
		if (st < 0) { s->nco = nco; return st; }
	}
	for (int i = 0; i < n; i++) put(s->d, p[i].id, p[i].x);
	return 0;
}
/* The trigger link lines Tlink1 to Tlink6. */
static const double tlinks[] = {1001, 1002, 1003, 1004, 1005, 1006, END};

#define SETS(s, ...) setn(s, sizeof((IdVal[]){__VA_ARGS__}) / sizeof(IdVal), (IdVal[]){__VA_ARGS__})

/* A call of several steps sets all or nothing too: keep() saves the settings and the coercion
   records before its first step, done() puts them back when a step failed. */
static Val *kept;
static int kept_nco;
static U void keep(Sess *s) { kept = store_copy(s->d->v); kept_nco = s->nco; }
static U int done(Sess *s, int st)
{
	if (st < 0) { store_free(s->d->v); s->d->v = kept; s->nco = kept_nco; }
	else store_free(kept);
	return st;
}

#define OVER_RANGE 9.9e37
enum { F_COMPLIANCE = 1, F_OVERFLOW = 2 };

static int stb(Dev *d)
{
	int b = (d->reg[1][1] & (int)G(d, MeasurementEventEnableRegister) ? 1 : 0)
		| (d->neq ? 4 : 0)
		| (d->reg[3][1] & (int)G(d, QuestionableEventEnableRegister) ? 8 : 0)
		| (d->out[0] ? 16 : 0)
		| ((d->esr | d->reg[0][1]) & (int)G(d, StandardEventEnableRegister) ? 32 : 0)
		| (d->reg[2][1] & (int)G(d, OperationEventEnableRegister) ? 128 : 0);
	return b | (b & (int)G(d, ServiceRequestEnableRegister) ? 64 : 0);
}

/* Latches the measurement and operation conditions into their event registers. */
static void conditions(Dev *d)
{
	int comp = 0, over = 0;
	for (int i = 0; i < d->nrd; i++) {
		comp |= (int)d->rd[i][3] & F_COMPLIANCE;
		over |= (int)d->rd[i][3] & F_OVERFLOW;
	}
	d->reg[1][0] = (d->nrd ? 64 : 0) | (over ? 128 : 0) | (d->nbuf ? 256 : 0)
		| (d->nbuf >= (int)G(d, BufSize) ? 512 : 0) | (comp ? 16384 : 0);
	d->reg[2][0] = d->state == 1 ? 32 : 1024;
	for (int r = 1; r < 3; r++) d->reg[r][1] |= d->reg[r][0];
}

/* Takes the readings of one acquisition and feeds the buffer when it is enabled. It starts
   now, or where the last one's sample intervals end when they run beyond now. */
static void acquire(Sess *s)
{
	Dev *d = s->d;
	double t = fmax(now() - d->t0, d->tnext);
	d->nrd = 0;
	M.acquire(s, d);
	for (int i = 0; i < d->nrd; i++) {
		d->rd[i][1] += t;
		if (G(d, BufDataControl) && d->nbuf < (int)G(d, BufSize) && d->nbuf < NRD)
			memcpy(d->buf[d->nbuf++], d->rd[i], sizeof d->rd[i]);
	}
	if (d->nrd) d->tnext = d->rd[d->nrd - 1][1] + G(d, SampleInterval);
	d->state = 2;
	conditions(d);
}

/* The number of readings that TriggerCount and SampleCount ask for. */
static U int point_count(Dev *d)
{
	long n = (long)(G(d, TriggerCount) < 1 ? 1 : G(d, TriggerCount)) * (long)(G(d, SampleCount) < 1 ? 1 : G(d, SampleCount));
	return n > NRD ? NRD : (int)n;
}

static int wait_done(intptr_t h, Sess **ps, int max_ms)
{
	Dev *d = (*ps)->d;
	double end = now() + max_ms / 1000.0;
	while (d->state == 1 && (max_ms < 0 || now() < end)) {
		pthread_mutex_unlock(&mu);
		usleep(1000);
		pthread_mutex_lock(&mu);
	}
	if (!(*ps = find(h))) return fail(NULL, VI_ERROR_INV_OBJECT, "%ld", (long)h);
	if (d->state == 0) return fail(*ps, IVI_ERROR_NOT_INITIATED, "fetch without Initiate, or after Abort");
	if (d->state == 1) return fail(*ps, IVI_ERROR_MAX_TIME_EXCEEDED, "no software trigger came within %d ms", max_ms);
	return 0;
}

static int initiate(Sess *s)
{
	if ((int)G(s->d, TriggerSource) == SoftwareTrig) { s->d->state = 1; s->d->nrd = 0; conditions(s->d); }
	else acquire(s);
	return 0;
}

static int fetch_points(intptr_t h, Sess *s, int max, int size, double *arr, int *n)
{
	int st = wait_done(h, &s, max);
	if (n) *n = 0;
	if (st < 0) return st;
	int k = s->d->nrd < size ? s->d->nrd : size;
	for (int i = 0; i < k && arr; i++) arr[i] = s->d->rd[i][0];
	if (n) *n = k;
	return 0;
}

static int fetch_chars(intptr_t h, Sess *s, int max, int size, char *buf, int *n)
{
	int st = wait_done(h, &s, max), len = 0, k = 0;
	if (n) *n = 0;
	if (st < 0) return st;
	if (!buf || size <= 0) return fail(s, IVI_ERROR_INVALID_PARAMETER, "Array_Size %d", size);
	buf[0] = 0;
	for (; k < s->d->nrd; k++) {
		char one[40];
		int l = snprintf(one, sizeof one, "%s%.10g", k ? "," : "", s->d->rd[k][0]);
		if (len + l + 1 > size) break;
		memcpy(buf + len, one, l + 1);
		len += l;
	}
	if (n) *n = k;
	return 0;
}

API int P(Initiate)(intptr_t h) { SESSION(h); return initiate(s); }
API int P(SendSoftwareTrigger)(intptr_t h)
{
	SESSION(h);
	if (d->state != 1) return fail(s, IVI_ERROR_NOT_WAITING, "trigger source is not the software trigger, or nothing is initiated");
	acquire(s);
	return 0;
}
API int P(Abort)(intptr_t h) { SESSION(h); d->state = d->nrd = 0; conditions(d); return 0; }
API int P(FetchMultiPoint)(intptr_t h, int max, int size, double *arr, int *n) { SESSION(h); return fetch_points(h, s, max, size, arr, n); }
API int P(FetchMultiPointChar)(intptr_t h, int max, int size, char *buf, int *n) { SESSION(h); return fetch_chars(h, s, max, size, buf, n); }
API int P(ReadMultiPoint)(intptr_t h, int max, int size, double *arr, int *n) { SESSION(h); initiate(s); return fetch_points(h, s, max, size, arr, n); }
API int P(ReadMultiPointChar)(intptr_t h, int max, int size, char *buf, int *n) { SESSION(h); initiate(s); return fetch_chars(h, s, max, size, buf, n); }

API int P(IsOverRange)(intptr_t h, double x, unsigned short *over)
{
	SESSION(h);
	double r = G(d, Range);
	if (over) *over = fabs(x) >= OVER_RANGE || (r > 0 && fabs(x) > r);
	return 0;
}

/* Mean, minimum, maximum, standard deviation or peak-to-peak of the last readings. */
API int P(FetchStatistics)(intptr_t h, int max, double *data)
{
	SESSION(h);
	int st = wait_done(h, &s, max);
	if (st < 0) return st;
	int n = s->d->nrd;
	if (!n) return fail(s, IVI_ERROR_NO_READINGS, "the acquisition holds no readings");
	double sum = 0, sq = 0, lo = INFINITY, hi = -INFINITY;
	for (int i = 0; i < n; i++) {
		double x = s->d->rd[i][0];
		sum += x;
		lo = fmin(lo, x);
		hi = fmax(hi, x);
	}
	double mean = sum / n;
	for (int i = 0; i < n; i++) sq += (s->d->rd[i][0] - mean) * (s->d->rd[i][0] - mean);
	double r[] = {mean, lo, hi, n > 1 ? sqrt(sq / (n - 1)) : 0, hi - lo};
	int f = (int)G(s->d, BufStatisticsFormat);
	if (data) *data = r[f >= 0 && f < 5 ? f : 0];
	return 0;
}

API int P(ConfigureTrigger)(intptr_t h, int src, double delay) { SESSION(h); return SETS(s, {TriggerSource, src}, {TriggerDelay, delay}); }
API int P(ConfigureArmLayer)(intptr_t h, int count, int src, double timer, int bypass, int in, int out, int output)
{
	SESSION(h);
	return SETS(s, {ArmCount, count}, {ArmSource, src}, {ArmTimer, timer}, {ArmTlinkBypass, bypass}, {ArmIlin, in}, {ArmOlin, out}, {ArmOutput, output});
}
API int P(ConfigureTriggerLayer)(intptr_t h, int count, int src, double delay, int bypass, int in, int out, int output)
{
	SESSION(h);
	return SETS(s, {TrigCount, count}, {TrigSource, src}, {TrigDelay, delay}, {TrigTlinkBypass, bypass}, {TrigIlin, in}, {TrigOlin, out}, {TrigOutput, output});
}
API int P(ConfigureMultiPoint)(intptr_t h, int tc, int sc, int strig, double interval)
{
	SESSION(h);
	return SETS(s, {TriggerCount, tc}, {SampleCount, sc}, {SampleTrigger, strig}, {SampleInterval, interval});
}
API int P(ConfigureMeasCompleteDest)(intptr_t h, int dest) { SESSION(h); return SETS(s, {MeasCompleteDest, dest}); }
API int P(ConfigureStatistics)(intptr_t h, int f) { SESSION(h); return SETS(s, {BufStatisticsFormat, f}); }
API int P(ConfigureBuffer)(intptr_t h, int elements, int format, int size, int ts)
{
	SESSION(h);
	return SETS(s, {BufElements, elements}, {BufDataFormat, format}, {BufSize, size}, {BufTimestampForm, ts});
}
API int P(ClearBuffer)(intptr_t h) { SESSION(h); d->nbuf = 0; return 0; }
API int P(EnableBuffer)(intptr_t h, unsigned short on) { SESSION(h); return SETS(s, {BufDataControl, on != 0}); }
API int P(ConfigurePowerLineFrequency)(intptr_t h, double f) { SESSION(h); return SETS(s, {PowerlineFreq, f}); }
#ifndef APERTURE_PER_FUNCTION
API int P(ConfigureApertureTimeInfo)(intptr_t h, double t, int unit) { SESSION(h); return SETS(s, {ApertureTime, t}, {ApertureTimeUnits, unit}); }
API int P(GetApertureTimeInfo)(intptr_t h, double *t, int *unit)
{
	SESSION(h);
	if (t) *t = G(d, ApertureTime);
	if (unit) *unit = (int)G(d, ApertureTimeUnits);
	return 0;
}
#endif
API int P(ConfigureMath)(intptr_t h, int f, unsigned short on) { SESSION(h); return SETS(s, {MathFunction, f}, {MathEnabled, on}); }
API int P(ConfigureMathMXB)(intptr_t h, double m, double b) { SESSION(h); return SETS(s, {MxbMFactor, m}, {MxbBOffset, b}); }
API int P(ConfigureSRQEvents)(intptr_t h, unsigned cond) { SESSION(h); d->srq = cond; return 0; }
API int P(Spoll)(intptr_t h, unsigned short *srq)
{
	SESSION(h);
	/* The standard event register's query, device, execution and command error bits (4 to 32)
	   stand for the SrqOn masks of twice their value. */
	if (srq) *srq = d->srqon && ((M.events(d) | (d->reg[0][1] & 60) << 1) & d->srq);
	return 0;
}
API int P(GetBufferInfo)(intptr_t h, int *ts, int *count)
{
	SESSION(h);
	if (ts) *ts = (int)G(d, BufTimestampForm);
	if (count) *count = d->nbuf;
	return 0;
}

static int save_setup(Sess *s, int n)
{
	if (n < 0 || n >= M.nsetup) return fail(s, IVI_ERROR_INVALID_VALUE, "setup %d, accepted 0 to %d", n, M.nsetup - 1);
	store_free(s->d->setup[n]);
	s->d->setup[n] = store_copy(s->d->v);
	return 0;
}
static int recall_setup(Sess *s, int n)
{
	if (n < 0 && n >= -2) { dev_reset(s->d); return 0; }
	if (n < 0 || n >= M.nsetup) return fail(s, IVI_ERROR_INVALID_VALUE, "setup %d, accepted 0 to %d", n, M.nsetup - 1);
	if (!s->d->setup[n]) return fail(s, IVI_ERROR_INVALID_VALUE, "setup %d holds nothing", n);
	store_free(s->d->v);
	s->d->v = store_copy(s->d->setup[n]);
	return 0;
}
API int P(SaveSetup)(intptr_t h, int n) { SESSION(h); return save_setup(s, n); }
API int P(RecallSetup)(intptr_t h, int n) { SESSION(h); return recall_setup(s, n); }
static int select_poweron(Sess *s, int n)
{
	if (n >= M.nsetup || n < -2) return fail(s, IVI_ERROR_INVALID_VALUE, "setup %d, accepted 0 to %d", n, M.nsetup - 1);
	s->d->poweron = n < 0 ? 0 : n + 1;
	return 0;
}
API int P(SelectPowerOnSetup)(intptr_t h, int n) { SESSION(h); return select_poweron(s, n); }

/* The generator that drives the output; the action turns it on, off or to standby, or leaves it. */
static int enable_source(Sess *s, int gen, int action)
{
	if (action != 0 && action != ImmediateOn && action != ImmediateOff && action != ImmediateStandby)
		return fail(s, IVI_ERROR_INVALID_VALUE, "output action %d", action);
	int st = SETS(s, {X_GEN, gen});
	if (st >= 0 && action) put(s->d, X_OUTPUT, action == ImmediateOn);
	return st;
}
API int P(ControlSource)(intptr_t h, int state)
{
	SESSION(h);
	if (state != 0 && state != 1) return fail(s, IVI_ERROR_INVALID_VALUE, "output state %d", state);
	put(d, X_OUTPUT, state);
	return 0;
}
API int P(Disable)(intptr_t h) { SESSION(h); put(d, X_OUTPUT, 0); d->state = 0; return 0; }
API int P(ResetWithDefaults)(intptr_t h) { SESSION(h); dev_reset(d); return 0; }
API int P(InvalidateAllAttributes)(intptr_t h) { SESSION(h); return 0; }
static int next_record(char (*list)[160], int *n, int size, char *buf)
{
	int st = ivi_string(*n ? list[0] : "", size, buf);
	if (*n && st == 0) memmove(list, list + 1, --*n * sizeof *list);
	return st;
}
API int P(GetNextCoercionRecord)(intptr_t h, int size, char *buf) { SESSION(h); return next_record(s->co, &s->nco, size, buf); }
API int P(GetNextInterchangeWarning)(intptr_t h, int size, char *buf) { SESSION(h); return next_record(s->iw, &s->niw, size, buf); }
API int P(ClearInterchangeWarnings)(intptr_t h) { SESSION(h); s->niw = 0; return 0; }
API int P(ResetInterchangeCheck)(intptr_t h) { SESSION(h); s->nseen = 0; return 0; }

/* The number of steps from start to stop, both included, or 0 when step can't get there. */
static int step_count(double start, double stop, double step)
{
	if (step == 0 || (stop - start) * step < 0) return 0;
	return (int)floor((stop - start) / step + 1e-9) + 1;
}
API int P(StepCount)(double start, double stop, double step)
{
	GUARD;
	int n = step_count(start, stop, step);
	return n ? n : fail(NULL, IVI_ERROR_INVALID_VALUE, "step %g can't go from %g to %g", step, start, stop);
}

/* The attributes that both IVI drivers handle alike: inherent options, identity, errors,
   registers and the actions and values of ivi_special. */
#define IVI_ATTRS \
	{RangeCheck, 'b', 'o'}, {QueryInstrumentStatus, 'b', 'o'}, {Cache, 'b', 'o'}, {Simulate, 'b', 'o'}, \
	{RecordCoercions, 'b', 'o'}, {InterchangeCheck, 'b', 'o'}, {DriverSetup, 's', 'o'}, \
	{SpecificDriverVendor, 's', 'k', .sdef = "stand-in"}, \
	{SpecificDriverMajorVersion, 'i', 'k', .def = 1}, {SpecificDriverMinorVersion, 'i', 'k'}, \
	{SpecificDriverRevision, 's', 'k', .sdef = "1.0 (stand-in)"}, \
	{SpecificDriverClassSpecMajorVersion, 'i', 'k', .def = 1}, \
	{SpecificDriverClassSpecMinorVersion, 'i', 'k'}, {SupportedClasses, 's', 'k', .sdef = "IviDmm"}, \
	{GroupCapabilities, 's', 'k', .sdef = "IviDmmBase,IviDmmMultiPoint,IviDmmSoftwareTrigger"}, \
	{InstrumentManufacturer, 's', 'c'}, {InstrumentModel, 's', 'c'}, \
	{InstrumentFirmwareRevision, 's', 'c'}, {PrimaryError, 'i', 'c'}, {SecondaryError, 'i', 'c'}, \
	{ErrorElaboration, 's', 'c'}, {LogicalName, 's', 'k', .sdef = ""}, {IoResourceDescriptor, 's', 'c'}, \
	{IoSessionType, 's', 'k', .sdef = "VISA"}, {IoSession, 'p', 's'}, {IdQueryResponse, 's', 'c'}, \
	{ReadyForSoftwareTrigger, 'b', 'c'}, {TriggerClear, 'b', 'a'}, {LastReading, 'd', 'c'}, \
	{LastMathResult, 'd', 'c'}, {FilterCountActual, 'i', 'c'}, \
	{BufClear, 'b', 'a'}, {BufFreeBytes, 'i', 'c'}, {BufInuseCount, 'i', 'c'}, {SetupSave, 'i', 'a'}, \
	{SetupRecall, 'i', 'a'}, {SetupRecallPreset, 'b', 'a'}, {PowerOnSetup, 'i', 's'}, \
	{ServiceRequestEnableRegister, 'i', 'v', .lo = 0, .hi = 255}, {StatusByteRegister, 'i', 'c'}, \
	{StandardEventRegister, 'i', 'c'}, {StandardEventEnableRegister, 'i', 'v', .lo = 0, .hi = 255}, \
	{ClearEventRegisters, 'b', 'a'}, {ResetEnableRegisters, 'b', 'a'}, \
	{MeasurementEventEnableRegister, 'i', 'v', .lo = 0, .hi = 65535}, \
	{MeasurementEventRegister, 'i', 'c'}, {MeasurementConditionRegister, 'i', 'c'}, \
	{OperationEventEnableRegister, 'i', 'v', .lo = 0, .hi = 65535}, {OperationEventRegister, 'i', 'c'}, \
	{OperationConditionRegister, 'i', 'c'}, \
	{QuestionableEventEnableRegister, 'i', 'v', .lo = 0, .hi = 65535}, \
	{QuestionableEventRegister, 'i', 'c'}, {QuestionableConditionRegister, 'i', 'c'}, \
	{ErrorQueueClear, 'b', 'a'}, {ErrorQueueNext, 's', 'c'}, {EnabledErrors, 's', 'v'}, \
	{DisabledErrors, 's', 'v'}

/* The attributes whose handling both IVI drivers share; 1 when a is one of them. */
static int ivi_special(Sess *s, const Attr *a, int set, Val *v, int *st)
{
	Dev *d = s->d;
	static char text[256];
	*st = 0;
	switch (a->id) {
	case PrimaryError: v->d = s->code; return 1;
	case SecondaryError: v->d = 0; return 1;
	case ErrorElaboration: v->s = s->err; return 1;
	case InstrumentManufacturer: case InstrumentModel: case InstrumentFirmwareRevision: {
		const char *p = d->idn;
		for (int k = a->id == InstrumentManufacturer ? 0 : a->id == InstrumentModel ? 1 : 3; k--; ) p = strchr(p, ',') + 1;
		snprintf(text, sizeof text, "%.*s", (int)strcspn(p, ","), p);
		v->s = text;
		return 1;
	}
	case IdQueryResponse: v->s = (char *)d->idn; return 1;
	case IoResourceDescriptor: v->s = d->name; return 1;
	case StatusByteRegister: v->d = stb(d); return 1;
	case StandardEventRegister: v->d = d->esr | d->reg[0][1]; d->esr = d->reg[0][1] = 0; return 1;
	case MeasurementEventRegister: v->d = d->reg[1][1]; d->reg[1][1] = 0; return 1;
	case OperationEventRegister: v->d = d->reg[2][1]; d->reg[2][1] = 0; return 1;
	case QuestionableEventRegister: v->d = d->reg[3][1]; d->reg[3][1] = 0; return 1;
	case MeasurementConditionRegister: v->d = d->reg[1][0]; return 1;
	case OperationConditionRegister: v->d = d->reg[2][0]; return 1;
	case QuestionableConditionRegister: v->d = d->reg[3][0]; return 1;
	case ClearEventRegisters: dev_cls(d); return 1;
	case ResetEnableRegisters:
		put(d, ServiceRequestEnableRegister, 0); put(d, StandardEventEnableRegister, 0);
		put(d, MeasurementEventEnableRegister, 0); put(d, OperationEventEnableRegister, 0);
		put(d, QuestionableEventEnableRegister, 0);
		return 1;
	case ErrorQueueClear: d->neq = 0; return 1;
	case ErrorQueueNext: {
		char e[80];
		int c = pop_err(d, e, sizeof e);
		snprintf(text, sizeof text, "%d,\"%s\"", c, e);
		v->s = text;
		return 1;
	}
	case BufClear: d->nbuf = 0; return 1;
	case BufInuseCount: v->d = d->nbuf; return 1;
	case BufFreeBytes: v->d = (G(d, BufSize) - d->nbuf) * 4 * sizeof(double); return 1;
	case TriggerClear: if (d->state == 1) d->state = 0; return 1;
	case ReadyForSoftwareTrigger: v->d = d->state == 1; return 1;
	case LastReading: case LastMathResult: v->d = d->nrd ? d->rd[d->nrd - 1][0] : 0; return 1;
	case FilterCountActual: v->d = G(d, FilterEnabled) ? fmin(G(d, FilterCount), d->nrd) : 0; return 1;
	case SetupSave: *st = save_setup(s, (int)v->d); return 1;
	case SetupRecall: *st = recall_setup(s, (int)v->d); return 1;
	case SetupRecallPreset: dev_reset(d); return 1;
	case PowerOnSetup: if (set) *st = select_poweron(s, (int)v->d); else v->d = d->poweron - 1; return 1;
	case IoSession: if (set) d->vsession = (int)v->d; else v->d = d->vsession; return 1;
	}
	(void)set;
	return 0;
}

#endif
