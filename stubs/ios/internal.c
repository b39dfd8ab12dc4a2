/* Stand-in for the iOS app's native functions that IosManager imports from "__Internal".
   Built by Stubs.csproj into lib__Internal.so; each call is printed on standard output as
   "ios: <function> <arguments>". */
#include <stdio.h>

static void say(const char *fn, int n, const char **args)
{
    printf("ios: %s", fn);
    for (int i = 0; i < n; i++)
        printf(" %s", args[i] ? args[i] : "");
    printf("\n");
    fflush(stdout);
}

void _showUI(void) { say("_showUI", 0, 0); }
void _passParameter(const char *msg) { const char *a[] = { msg }; say("_passParameter", 1, a); }
void _passParameterV(const char *title, const char *msg) { const char *a[] = { title, msg }; say("_passParameterV", 2, a); }
void _passParameterMultiple(const char *p, const char *p1, const char *p2, const char *p3, const char *p4)
{
    const char *a[] = { p, p1, p2, p3, p4 };
    say("_passParameterMultiple", 5, a);
}
void _receiveCallback(const char *gameObject, const char *callbackMethod)
{
    const char *a[] = { gameObject, callbackMethod };
    say("_receiveCallback", 2, a);
}
/* The app's answer is the host's to give; this stand-in has none. */
const char *_getReturnValue(void) { say("_getReturnValue", 0, 0); return NULL; }
