/* Stand-in for the native H1EDLL.dll of the FV-100 reader: the Camellia block functions
 * ClassFV100 calls, in the reference signatures (key table of 272 bytes), handed on to OpenSSL's
 * libcrypto. */
#include <string.h>
#include <openssl/camellia.h>

#define KEY_TABLE_SIZE (CAMELLIA_TABLE_BYTE_LEN)

static void load(int bits, const unsigned char *table, CAMELLIA_KEY *key)
{
    memcpy(key->u.rd_key, table, KEY_TABLE_SIZE);
    key->grand_rounds = bits == 128 ? 3 : 4;
}

/* rawKey: bits/8 bytes; keyTable: 272 bytes */
void Camellia_Ekeygen(int bits, const unsigned char *rawKey, unsigned char *keyTable)
{
    CAMELLIA_KEY key;
    Camellia_set_key(rawKey, bits, &key);
    memcpy(keyTable, key.u.rd_key, KEY_TABLE_SIZE);
}

void Camellia_EncryptBlock(int bits, const unsigned char *plaintext, const unsigned char *keyTable, unsigned char *ciphertext)
{
    CAMELLIA_KEY key;
    load(bits, keyTable, &key);
    Camellia_encrypt(plaintext, ciphertext, &key);
}

void Camellia_DecryptBlock(int bits, const unsigned char *ciphertext, const unsigned char *keyTable, unsigned char *plaintext)
{
    CAMELLIA_KEY key;
    load(bits, keyTable, &key);
    Camellia_decrypt(ciphertext, plaintext, &key);
}
