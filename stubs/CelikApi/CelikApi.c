/* Stand-in for the card reader's library (CelikApi.dll): no reader here; the card is a UTF-8 text file named by CELIK_CARD, one field=value line per card field. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EID_OK 0
#define EID_E_VERSION_NOT_SUPPORTED -3
#define EID_E_NOT_INITIALIZED -4
#define EID_E_CARD_MISSING -7
#define EID_E_DATA_MISSING -11
#define EID_CARD_ID2014 0x02
#define API_VERSION 1

/* Laid out as CelikApi.cs declares them: each buffer followed by its size, 4-byte packing. */
#define FIELD(name, max) char name[max]; int name##Size;

#pragma pack(push, 4)
typedef struct {
    FIELD(docRegNo, 9) FIELD(documentType, 2) FIELD(issuingDate, 10) FIELD(expiryDate, 10)
    FIELD(issuingAuthority, 100) FIELD(documentSerialNumber, 10) FIELD(chipSerialNumber, 14)
    FIELD(documentName, 100)
} EID_DOCUMENT_DATA;

typedef struct {
    FIELD(personalNumber, 13) FIELD(surname, 200) FIELD(givenName, 200) FIELD(parentGivenName, 200)
    FIELD(sex, 2) FIELD(placeOfBirth, 200) FIELD(stateOfBirth, 200) FIELD(dateOfBirth, 10)
    FIELD(communityOfBirth, 200) FIELD(statusOfForeigner, 200) FIELD(nationalityFull, 200)
    FIELD(purposeOfStay, 200) FIELD(eNote, 200)
} EID_FIXED_PERSONAL_DATA;

typedef struct {
    FIELD(state, 100) FIELD(community, 200) FIELD(place, 200) FIELD(street, 200) FIELD(houseNumber, 20)
    FIELD(houseLetter, 8) FIELD(entrance, 10) FIELD(floor, 6) FIELD(apartmentNumber, 12)
    FIELD(addressDate, 10) FIELD(addressLabel, 60)
} EID_VARIABLE_PERSONAL_DATA;

typedef struct {
    FIELD(portrait, 7700)
} EID_PORTRAIT;
#pragma pack(pop)

static int started;
/* The card file's text while a read is open, else NULL. */
static char *card;

/* Reads a whole file; NULL when it can't be read. */
static char *read_file(const char *path, size_t *length)
{
    FILE *file = path ? fopen(path, "rb") : NULL;
    char *data = NULL;
    size_t size = 0, got;
    if (!file)
        return NULL;
    do {
        data = realloc(data, size + 4097);
        got = fread(data + size, 1, 4096, file);
        size += got;
    } while (got == 4096);
    if (ferror(file)) {
        free(data);
        data = NULL;
    } else {
        data[size] = 0;
        if (length)
            *length = size;
    }
    fclose(file);
    return data;
}

/* Copies the value of the card's line "name=value" into buffer, at most max bytes; a field the card does not name is empty. */
static void read_field(const char *name, char *buffer, int max, int *size)
{
    size_t length = strlen(name);
    const char *line = card;
    memset(buffer, 0, max);
    *size = 0;
    while (*line) {
        const char *end = line + strcspn(line, "\n");
        if (strncmp(line, name, length) == 0 && line[length] == '=') {
            const char *value = line + length + 1;
            int n = (int)(end - value);
            if (n > 0 && value[n - 1] == '\r')
                n--;
            *size = n < max ? n : max;
            memcpy(buffer, value, *size);
            return;
        }
        line = *end ? end + 1 : end;
    }
}

#define READ(data, name) read_field(#name, (data)->name, sizeof (data)->name, &(data)->name##Size)

int EidStartup(int nApiVersion)
{
    if (nApiVersion != API_VERSION)
        return EID_E_VERSION_NOT_SUPPORTED;
    started = 1;
    return EID_OK;
}

int EidEndRead(void)
{
    free(card);
    card = NULL;
    return EID_OK;
}

int EidCleanup(void)
{
    EidEndRead();
    started = 0;
    return EID_OK;
}

/* The card is read afresh from CELIK_CARD at each call; pnCardType may be NULL. */
int EidBeginRead(const char *szReader, int *pnCardType)
{
    if (!started)
        return EID_E_NOT_INITIALIZED;
    EidEndRead();
    card = read_file(getenv("CELIK_CARD"), NULL);
    if (!card)
        return EID_E_CARD_MISSING;
    if (pnCardType)
        *pnCardType = EID_CARD_ID2014;
    return EID_OK;
}

int EidReadDocumentData(EID_DOCUMENT_DATA *pData)
{
    if (!card)
        return EID_E_NOT_INITIALIZED;
    READ(pData, docRegNo); READ(pData, documentType); READ(pData, issuingDate); READ(pData, expiryDate);
    READ(pData, issuingAuthority); READ(pData, documentSerialNumber); READ(pData, chipSerialNumber);
    READ(pData, documentName);
    return EID_OK;
}

int EidReadFixedPersonalData(EID_FIXED_PERSONAL_DATA *pData)
{
    if (!card)
        return EID_E_NOT_INITIALIZED;
    READ(pData, personalNumber); READ(pData, surname); READ(pData, givenName); READ(pData, parentGivenName);
    READ(pData, sex); READ(pData, placeOfBirth); READ(pData, stateOfBirth); READ(pData, dateOfBirth);
    READ(pData, communityOfBirth); READ(pData, statusOfForeigner); READ(pData, nationalityFull);
    READ(pData, purposeOfStay); READ(pData, eNote);
    return EID_OK;
}

int EidReadVariablePersonalData(EID_VARIABLE_PERSONAL_DATA *pData)
{
    if (!card)
        return EID_E_NOT_INITIALIZED;
    READ(pData, state); READ(pData, community); READ(pData, place); READ(pData, street); READ(pData, houseNumber);
    READ(pData, houseLetter); READ(pData, entrance); READ(pData, floor); READ(pData, apartmentNumber);
    READ(pData, addressDate); READ(pData, addressLabel);
    return EID_OK;
}

/* The line portrait=PATH names an image file whose bytes are the portrait. */
int EidReadPortrait(EID_PORTRAIT *pData)
{
    char path[4096];
    int pathSize;
    size_t length;
    char *image;
    if (!card)
        return EID_E_NOT_INITIALIZED;
    read_field("portrait", path, sizeof path - 1, &pathSize);
    image = pathSize > 0 ? read_file(path, &length) : NULL;
    memset(pData, 0, sizeof *pData);
    if (!image)
        return EID_E_DATA_MISSING;
    pData->portraitSize = (int)(length < sizeof pData->portrait ? length : sizeof pData->portrait);
    memcpy(pData->portrait, image, pData->portraitSize);
    free(image);
    return EID_OK;
}
