/*
 * Stand-in for AutoCAD's accore.dll, the host that this machine lacks: not AutoCAD.
 * It exports the entry points that NorteZo.Cad's ExArx binds, with plain behaviour:
 * a symbol table (put, then get hands back what was put; an unknown name answers RTERROR),
 * commands recorded and echoed to stdout, acedInvoke handing back its argument.
 * Built with gcc into accore.dll by accore.targets; NorteZo.Cad.dll.config maps the
 * decorated acedPostCommand name to the plain export for Mono.
 */
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define RTNORM 5100
#define RTERROR (-5001)
#define MAXSYMS 256
#define MAXNAME 256

static struct { uint16_t name[MAXNAME]; void *value; } syms[MAXSYMS];
static int nsyms;
static char lastCommand[1024];

/* Names arrive as UTF-16 (CharSet.Unicode); wchar_t is 4 bytes here, so they are compared as uint16_t. */
static int findSym(const uint16_t *name)
{
    for (int i = 0; i < nsyms; i++) {
        int j = 0;
        while (syms[i].name[j] == name[j] && name[j] != 0) j++;
        if (syms[i].name[j] == name[j]) return i;
    }
    return -1;
}

static void record(const char *command)
{
    snprintf(lastCommand, sizeof lastCommand, "%s", command);
    printf("accore: %s\n", command);
    fflush(stdout);
}

int acedPutSym(const uint16_t *name, void *value)
{
    int i = findSym(name);
    if (i < 0) {
        int len = 0;
        while (name[len] != 0) len++;
        if (nsyms == MAXSYMS || len >= MAXNAME) return RTERROR;
        i = nsyms++;
        memcpy(syms[i].name, name, (len + 1) * sizeof(uint16_t));
    }
    syms[i].value = value;
    return RTNORM;
}

int acedGetSym(const uint16_t *name, void **value)
{
    int i = findSym(name);
    *value = i < 0 ? NULL : syms[i].value;
    return i < 0 ? RTERROR : RTNORM;
}

int acedInvoke(void *args, void **result)
{
    *result = args;
    return RTNORM;
}

int acedCmd(void *args)
{
    char text[64];
    snprintf(text, sizeof text, "acedCmd %p", args);
    record(text);
    return RTNORM;
}

int acedCommand(void *vlist)
{
    char text[64];
    snprintf(text, sizeof text, "acedCommand %p", vlist);
    record(text);
    return RTNORM;
}

static int dockCmdLine;

void *acedGetAcadDockCmdLine(void)
{
    return &dockCmdLine;
}

/* Exported as ?acedPostCommand@@YA_NPEB_W@Z on Windows; the text arrives as UTF-8 under Mono (CharSet.Auto). */
bool acedPostCommand(const char *command)
{
    record(command);
    return true;
}

/* Read by the tests alone: the last command that reached the stand-in. */
const char *accoreLastCommand(void)
{
    return lastCommand;
}
