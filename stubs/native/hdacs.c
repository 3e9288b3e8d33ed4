/* Stand-in for the vendor's native HDACS.dll: the functions LinkDevice960 calls (and
 * hacAddCardFingerPrint, to enrol a user), with each node's device memory kept in this process:
 * what a set stores, a get returns, and the clock runs from what was set.
 * Results: 0 done; 9 handle not open; 12 empty address; 2 bad argument; 3 nothing stored. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <time.h>

#define ERR_NOT_OPEN   9
#define ERR_NO_ADDRESS 12
#define ERR_ARGUMENT   2
#define ERR_NOT_FOUND  3

#define MAX_HANDLES    64
#define MAX_NODES      256
#define MAX_USERS      64
#define FLASH_SIZE     0x1000
#define PARA_SIZE      64
#define SYS_PARA_SIZE  20
#define FP_SIZE        386
#define CARD_SIZE      32
#define VERSION_SIZE   8

typedef struct {
    char card[CARD_SIZE];
    unsigned char fp1[FP_SIZE], fp2[FP_SIZE];
} User;

typedef struct {
    time_t clock_offset;
    unsigned char flash[FLASH_SIZE];
    unsigned char para[PARA_SIZE];
    int para_len;
    unsigned char sys_para[SYS_PARA_SIZE];
    int mifare[5];
    unsigned char mifare_key[6];
    int has_master;
    unsigned char master1[FP_SIZE], master2[FP_SIZE];
    User users[MAX_USERS];
    int user_count;
} Node;

static Node nodes[MAX_NODES];
static int nodes_ready;
static int open_handles[MAX_HANDLES];
static unsigned char agent_code[3];

static Node *node_of(int id, unsigned int h)
{
    int i;
    if (!nodes_ready) {
        for (i = 0; i < MAX_NODES; i++) {
            nodes[i].sys_para[0] = (unsigned char)i;     /* node ID */
            nodes[i].sys_para[19] = 2;                   /* card type */
        }
        nodes_ready = 1;
    }
    if (h == 0 || h > MAX_HANDLES || !open_handles[h - 1]) return NULL;
    if (id < 0 || id >= MAX_NODES) return NULL;
    return &nodes[id];
}

int hacSetAgentCode(int node, unsigned char *code, int len, unsigned int h, int timeout)
{
    if (code == NULL || len < 3) return ERR_ARGUMENT;
    memcpy(agent_code, code, 3);
    return 0;
}

int hacOpenChannelEX(const char *address, int port, int check, unsigned int *h, int timeout)
{
    int i;
    if (address == NULL || address[0] == '\0') return ERR_NO_ADDRESS;
    for (i = 0; i < MAX_HANDLES; i++)
        if (!open_handles[i]) {
            open_handles[i] = 1;
            *h = (unsigned int)(i + 1);
            return 0;
        }
    return ERR_ARGUMENT;
}

int hacCloseChannel(unsigned int h)
{
    if (h == 0 || h > MAX_HANDLES || !open_handles[h - 1]) return ERR_NOT_OPEN;
    open_handles[h - 1] = 0;
    return 0;
}

/* date "yyyyMMddW" (weekday 1..7), time "HHmmss" */
int hacSetDateTime(int id, const char *date, const char *clock, unsigned int h, int timeout)
{
    struct tm t;
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    memset(&t, 0, sizeof t);
    if (date == NULL || clock == NULL || strlen(date) < 8 || strlen(clock) < 6
        || sscanf(date, "%4d%2d%2d", &t.tm_year, &t.tm_mon, &t.tm_mday) != 3
        || sscanf(clock, "%2d%2d%2d", &t.tm_hour, &t.tm_min, &t.tm_sec) != 3)
        return ERR_ARGUMENT;
    t.tm_year -= 1900;
    t.tm_mon -= 1;
    t.tm_isdst = -1;
    n->clock_offset = mktime(&t) - time(NULL);
    return 0;
}

/* date: 10 bytes "yyyyMMddW"; clock: 7 bytes "HHmmss" */
int hacGetDateTime(int id, char *date, char *clock, unsigned int h, int timeout)
{
    time_t now;
    struct tm t;
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    now = time(NULL) + n->clock_offset;
    localtime_r(&now, &t);
    strftime(date, 10, "%Y%m%d", &t);
    date[8] = (char)('0' + (t.tm_wday == 0 ? 7 : t.tm_wday));
    date[9] = '\0';
    strftime(clock, 7, "%H%M%S", &t);
    return 0;
}

/* 8 bytes: model 0x09 0x60, major, minor, yy, MM, dd (BCD), 0 */
int hacGetVersion(int id, unsigned char *data, unsigned int h, int timeout)
{
    static const unsigned char version[VERSION_SIZE] = { 0x09, 0x60, 1, 0x05, 0x24, 0x03, 0x15, 0 };
    if (node_of(id, h) == NULL) return ERR_NOT_OPEN;
    memcpy(data, version, VERSION_SIZE);
    return 0;
}

int hacGetSysParaData(int id, unsigned char *data, int *len, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    memcpy(data, n->sys_para, SYS_PARA_SIZE);
    *len = SYS_PARA_SIZE;
    return 0;
}

int hacSetSysParaData(int id, unsigned char *data, int len, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (data == NULL || len != SYS_PARA_SIZE) return ERR_ARGUMENT;
    memcpy(n->sys_para, data, SYS_PARA_SIZE);
    return 0;
}

/* data: room for 64 bytes */
int hacGetParaData(int id, unsigned char *data, int *len, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    memcpy(data, n->para, n->para_len);
    *len = n->para_len;
    return 0;
}

int hacSetParaData(int id, unsigned char *data, int len, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (data == NULL || len <= 0 || len > PARA_SIZE) return ERR_ARGUMENT;
    memcpy(n->para, data, len);
    n->para_len = len;
    return 0;
}

int hacGetFlashData(int id, unsigned char *data, int *len, int address, int length, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (address < 0 || length <= 0 || address + length > FLASH_SIZE) return ERR_ARGUMENT;
    memcpy(data, n->flash + address, length);
    *len = length;
    return 0;
}

int hacSetFlashData(int id, unsigned char *data, int address, int length, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (data == NULL || address < 0 || length <= 0 || address + length > FLASH_SIZE) return ERR_ARGUMENT;
    memcpy(n->flash + address, data, length);
    return 0;
}

int hacGetMifare(int id, int *key_type, int *block, int *start, int *digits, int *compact, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    *key_type = n->mifare[0]; *block = n->mifare[1]; *start = n->mifare[2];
    *digits = n->mifare[3]; *compact = n->mifare[4];
    return 0;
}

/* key: 6 bytes */
int hacSetMifare(int id, int key_type, int block, int start, int digits, int compact, unsigned char *key, unsigned int h, int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (key == NULL) return ERR_ARGUMENT;
    n->mifare[0] = key_type; n->mifare[1] = block; n->mifare[2] = start;
    n->mifare[3] = digits; n->mifare[4] = compact;
    memcpy(n->mifare_key, key, 6);
    return 0;
}

static User *find_user(Node *n, const char *card, int len)
{
    int i;
    for (i = 0; i < n->user_count; i++)
        if ((int)strlen(n->users[i].card) == len && strncmp(n->users[i].card, card, len) == 0) return &n->users[i];
    return NULL;
}

/* Enrols a card with its two 386-byte fingerprint templates. */
int hacAddCardFingerPrint(int id, const char *card, int len, const char *password, int pass_len, int time_zone,
                          int status, unsigned char *fp1, unsigned char *fp2, unsigned int h, int timeout)
{
    User *u;
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (card == NULL || len <= 0 || len >= CARD_SIZE || fp1 == NULL || fp2 == NULL) return ERR_ARGUMENT;
    u = find_user(n, card, len);
    if (u == NULL) {
        if (n->user_count == MAX_USERS) return ERR_ARGUMENT;
        u = &n->users[n->user_count++];
        memset(u->card, 0, CARD_SIZE);
        memcpy(u->card, card, len);
    }
    memcpy(u->fp1, fp1, FP_SIZE);
    memcpy(u->fp2, fp2, FP_SIZE);
    return 0;
}

/* fp1, fp2: 386 bytes each */
int hacFingerPrinterQueryUser(int id, unsigned int h, int len, const char *card, unsigned char *fp1, unsigned char *fp2,
                              int *card_format_len, int *code, int timeout)
{
    User *u;
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (card == NULL || (u = find_user(n, card, len)) == NULL) { *code = ERR_NOT_FOUND; return ERR_NOT_FOUND; }
    memcpy(fp1, u->fp1, FP_SIZE);
    memcpy(fp2, u->fp2, FP_SIZE);
    *card_format_len = len;
    *code = 0;
    return 0;
}

int hacFingerPrinterUpdateMasterFP(int id, unsigned int h, unsigned char *fp1, unsigned char *fp2, int *code, unsigned int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    if (fp1 == NULL || fp2 == NULL) return ERR_ARGUMENT;
    memcpy(n->master1, fp1, FP_SIZE);
    memcpy(n->master2, fp2, FP_SIZE);
    n->has_master = 1;
    *code = 0;
    return 0;
}

int hacFingerPrinterDeleteFP(int id, unsigned int h, int *code, unsigned int timeout)
{
    Node *n = node_of(id, h);
    if (n == NULL) return ERR_NOT_OPEN;
    *code = n->has_master ? 0 : ERR_NOT_FOUND;
    n->has_master = 0;
    return *code;
}
