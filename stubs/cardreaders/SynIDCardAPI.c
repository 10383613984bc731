/* Stand-in for the ID-card reader library used by ReadCardAPI: the card's fields come from
   CARD_FILE (cardfile.h) under IDCard.* keys. */
#include "cardfile.h"

typedef struct {
    char Name[64]; char Sex[8]; char Nation[32]; char Born[32]; char Address[256];
    char IDCardNo[40]; char GrantDept[64]; char UserLifeBegin[32]; char UserLifeEnd[32];
    char PhotoFileName[256];
} IDCardData;

int Syn_FindReader(void) { return getenv("CARD_FILE") ? 1001 : 0; }
int Syn_GetCOMBaud(int port, unsigned int *baud) { *baud = 115200; return 0; }
int Syn_SetPhotoPath(int option, const char *path) { return 0; }
int Syn_SetPhotoName(int type) { return 0; }
int Syn_SetNationType(int type) { return 0; }
int Syn_SetSexType(int type) { return 0; }
int Syn_SetBornType(int type) { return 0; }
int Syn_SetUserLifeBType(int type) { return 0; }
int Syn_SetUserLifeEType(int type, int option) { return 0; }
int Syn_OpenPort(int port) { return port > 0 ? 0 : -1; }
int Syn_ClosePort(int port) { return 0; }

int Syn_ReadMsg(int port, int ifOpen, IDCardData *data)
{
    memset(data, 0, sizeof *data);
    if (card_value("IDCard.IDCardNo", data->IDCardNo, sizeof data->IDCardNo) != 0) return -1;
    card_value("IDCard.Name", data->Name, sizeof data->Name);
    card_value("IDCard.Sex", data->Sex, sizeof data->Sex);
    card_value("IDCard.Nation", data->Nation, sizeof data->Nation);
    card_value("IDCard.Born", data->Born, sizeof data->Born);
    card_value("IDCard.Address", data->Address, sizeof data->Address);
    card_value("IDCard.GrantDept", data->GrantDept, sizeof data->GrantDept);
    card_value("IDCard.UserLifeBegin", data->UserLifeBegin, sizeof data->UserLifeBegin);
    card_value("IDCard.UserLifeEnd", data->UserLifeEnd, sizeof data->UserLifeEnd);
    return 0;
}
