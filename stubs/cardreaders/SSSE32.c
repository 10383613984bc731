/* Stand-in for the card reader library SSSE32.dll: reads the card from CARD_FILE (cardfile.h). */
#include "cardfile.h"

int ICC_Reader_Open(const char *devName)
{
    return devName && *devName && getenv("CARD_FILE") ? 0 : -1;
}

int iReadCardBas(int type, char *outInfo)
{
    if (card_value("iReadCardBas", outInfo, 1024) != 0) { put(outInfo, 1024, "未检测到社保卡"); return -1; }
    return 0;
}
