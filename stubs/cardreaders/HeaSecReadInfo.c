/* Stand-in for the social-security card reader library HeaSecReadInfo.dll: reads the card from
   CARD_FILE (cardfile.h) and talks to no server. */
#include "cardfile.h"

int Init(const char *initInfo, char *errMsg)
{
    if (!initInfo || !strstr(initInfo, "\"IP\"")) { put(errMsg, 16, "init info"); return -1; }
    return 0;
}

int ReadCardBas(char *cardInfo, char *busiCardInfo)
{
    if (card_value("ReadCardBas", cardInfo, 2048) != 0) { put(cardInfo, 2048, "未检测到社保卡"); return -1; }
    if (card_value("ReadCardBas.busi", busiCardInfo, 8192) != 0) put(busiCardInfo, 8192, "");
    return 0;
}

int VerifyPIN(char *outBuff)
{
    if (card_value("VerifyPIN", outBuff, 1024) != 0) { put(outBuff, 1024, "密码校验失败"); return -1; }
    return 0;
}

int Busi(const char *inData, char *outData)
{
    if (!inData || !*inData || card_value("Busi", outData, 40960) != 0) { put(outData, 40960, "未检测到社保卡"); return -1; }
    return 0;
}
