/* Stand-in for the electronic-voucher library NationECCode.dll: answers ec.query,
   cn.nhsa.ec.auth and cn.nhsa.auth.check with the voucher in CARD_FILE (cardfile.h), by the
   request's transType; it talks to no server. */
#include "cardfile.h"

char *NationEcTrans(const char *url, const char *inData, char *outData)
{
    char transType[64] = "";
    const char *p = inData ? strstr(inData, "\"transType\"") : NULL;
    if (p && (p = strchr(p + 11, '"'))) {
        size_t n = strcspn(p + 1, "\"");
        if (n < sizeof transType) { memcpy(transType, p + 1, n); transType[n] = 0; }
    }
    if (!*transType || card_value(transType, outData, 40960) != 0)
        put(outData, 40960, "{\"code\":\"-1\",\"message\":\"未获取到电子凭证\"}");
    return outData;
}
