/* Stand-in for the card driver SSCardDriver.dll: reads the card from CARD_FILE (cardfile.h). */
#include "cardfile.h"

static int read_key(const char *key, char *out, const char *absent)
{
    if (card_value(key, out, 1024) != 0) { put(out, 1024, absent); return -1; }
    return 0;
}

int iReadCardUnclassifiedBas(int type, char *outInfo) { return read_key("iReadCardUnclassifiedBas", outInfo, "未检测到卡片"); }
int iReadSFZ(char *outInfo) { return read_key("iReadSFZ", outInfo, "未检测到身份证"); }
int iGetQRBase(int timeout, char *outInfo) { return read_key("iGetQRBase", outInfo, "未获取到二维码"); }
