/* Shared by the device stand-ins (not the real device libraries): "the card on the reader" is
   the text file named by the environment variable CARD_FILE, one key=value line per entry
   point. With no file or no key a call fails as a reader with no card does. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void put(char *out, size_t size, const char *text)
{
    if (out && size) { strncpy(out, text, size - 1); out[size - 1] = 0; }
}

static int card_value(const char *key, char *out, size_t size)
{
    const char *path = getenv("CARD_FILE");
    char line[16384];
    size_t klen = strlen(key);
    int found = -1;
    FILE *f;
    if (!path || !*path || !(f = fopen(path, "r"))) return -1;
    while (found != 0 && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (strncmp(line, key, klen) == 0 && line[klen] == '=') {
            put(out, size, line + klen + 1);
            found = 0;
        }
    }
    fclose(f);
    return found;
}
