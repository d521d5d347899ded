/*
 * Declares the native entry points of CelikApi.dll and the fixed-layout structs that those entry
 * points fill with card fields. Each text field arrives as a byte buffer of fixed width, paired
 * with an int giving how many leading bytes are valid. ConvertToString turns such a buffer and
 * length pair into text, and GetErrorMessage turns the int results of the native calls into
 * Serbian messages for display. The class keeps no state of its own and does not enforce any call
 * order, so callers are responsible for sequencing the native calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CelikWordAddin.Celik
{
    /// <summary>
    /// P/Invoke wrapper za CelikApi.dll - Srpska eID API
    /// </summary>
    public static class CelikApi
    {
        /// <summary>
        /// Every DllImport below refers to this name, so the library is found through the normal
        /// Windows DLL search, and changing the name retargets all the imports at once.
        /// </summary>
        private const string DllName = "CelikApi.dll";
        public const int ApiVersion = 1;

        // Opcije
        public const int EID_O_KEEP_CARD_CLOSED = 0x01;

        // Tipovi kartica
        public const int EID_CARD_ID2008 = 0x01;
        public const int EID_CARD_ID2014 = 0x02;
        public const int EID_CARD_IF2020 = 0x03;
        public const int EID_CARD_RP2024 = 0x04;

        // Return kodovi
        public const int EID_OK = 0;
        /// <summary>
        /// Failures are negative and success is zero. GetErrorMessage has a case for each code
        /// listed here, so a new code added without a matching case falls through to its default
        /// message.
        /// </summary>
        public const int EID_E_GENERAL_ERROR = -1;
        public const int EID_E_INVALID_PARAMETER = -2;
        public const int EID_E_VERSION_NOT_SUPPORTED = -3;
        public const int EID_E_NOT_INITIALIZED = -4;
        public const int EID_E_UNABLE_TO_EXECUTE = -5;
        public const int EID_E_READER_ERROR = -6;
        public const int EID_E_CARD_MISSING = -7;
        public const int EID_E_CARD_UNKNOWN = -8;
        public const int EID_E_CARD_MISMATCH = -9;
        public const int EID_E_UNABLE_TO_OPEN_SESSION = -10;
        public const int EID_E_DATA_MISSING = -11;
        public const int EID_E_CARD_SECFORMAT_CHECK_ERROR = -12;
        public const int EID_E_SECFORMAT_CHECK_CERT_ERROR = -13;
        public const int EID_E_INVALID_PASSWORD = -14;
        public const int EID_E_PIN_BLOCKED = -15;

        // Max sizes
        private const int EID_MAX_DocRegNo = 9;
        private const int EID_MAX_DocumentType = 2;
        private const int EID_MAX_IssuingDate = 10;
        private const int EID_MAX_ExpiryDate = 10;
        private const int EID_MAX_IssuingAuthority = 100;
        private const int EID_MAX_DocumentSerialNumber = 10;
        private const int EID_MAX_ChipSerialNumber = 14;
        private const int EID_MAX_DocumentName = 100;
        private const int EID_MAX_PersonalNumber = 13;
        private const int EID_MAX_Surname = 200;
        private const int EID_MAX_GivenName = 200;
        private const int EID_MAX_ParentGivenName = 200;
        private const int EID_MAX_Sex = 2;
        private const int EID_MAX_PlaceOfBirth = 200;
        private const int EID_MAX_StateOfBirth = 200;
        private const int EID_MAX_DateOfBirth = 10;
        private const int EID_MAX_CommunityOfBirth = 200;
        private const int EID_MAX_StatusOfForeigner = 200;
        private const int EID_MAX_NationalityFull = 200;
        private const int EID_MAX_State = 100;
        private const int EID_MAX_Community = 200;
        private const int EID_MAX_Place = 200;
        private const int EID_MAX_Street = 200;
        private const int EID_MAX_HouseNumber = 20;
        private const int EID_MAX_HouseLetter = 8;
        private const int EID_MAX_Entrance = 10;
        private const int EID_MAX_Floor = 6;
        private const int EID_MAX_ApartmentNumber = 12;
        private const int EID_MAX_AddressDate = 10;
        private const int EID_MAX_AddressLabel = 60;
        private const int EID_MAX_Portrait = 7700;

        #region Native Functions

        /// <summary>
        /// The option value is a UIntPtr, so it is 4 bytes in a 32-bit process and 8 bytes in a
        /// 64-bit process, matching a pointer-sized native parameter.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidSetOption(int nOptionID, UIntPtr nOptionValue);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidStartup(int nApiVersion);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidCleanup();

        /// <summary>
        /// The reader name is marshalled as a null-terminated ANSI string, and a null string is
        /// passed as a null pointer. The card type comes back through the out parameter and can be
        /// compared with the EID_CARD_* constants.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int EidBeginRead([MarshalAs(UnmanagedType.LPStr)] string szReader, out int pnCardType);

        /// <summary>
        /// Binds the same native EidBeginRead a second time with a raw pointer in place of the out
        /// int. This lets a caller pass IntPtr.Zero when it does not need the card type.
        /// </summary>
        [DllImport(DllName, EntryPoint = "EidBeginRead", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int EidBeginReadNoCardType([MarshalAs(UnmanagedType.LPStr)] string szReader, IntPtr pnCardType);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidEndRead();

        /// <summary>
        /// The struct is passed by reference and copied to native memory and back again. After the
        /// call, each byte array holds the returned buffer, and only as many leading bytes as its
        /// matching Size field says are meaningful.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidReadDocumentData(ref EID_DOCUMENT_DATA pData);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidReadFixedPersonalData(ref EID_FIXED_PERSONAL_DATA pData);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidReadVariablePersonalData(ref EID_VARIABLE_PERSONAL_DATA pData);

        /// <summary>
        /// The portrait is binary data, not text, so only its first portraitSize bytes should be
        /// used, and they should not go through ConvertToString.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int EidReadPortrait(ref EID_PORTRAIT pData);

        #endregion

        #region Structures

        /// <summary>
        /// Sequential layout with Pack = 4 places each int on a 4-byte boundary after its buffer.
        /// For example, docRegNo fills offsets 0 to 8 and docRegNoSize sits at offset 12.
        /// documentType then fills offsets 16 to 17 and documentTypeSize sits at 20, while
        /// issuingDate starts at 24 and its size field lands at 36.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct EID_DOCUMENT_DATA
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_DocRegNo)]
            public byte[] docRegNo;
            public int docRegNoSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_DocumentType)]
            public byte[] documentType;
            public int documentTypeSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_IssuingDate)]
            public byte[] issuingDate;
            public int issuingDateSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_ExpiryDate)]
            public byte[] expiryDate;
            public int expiryDateSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_IssuingAuthority)]
            public byte[] issuingAuthority;
            public int issuingAuthoritySize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_DocumentSerialNumber)]
            public byte[] documentSerialNumber;
            public int documentSerialNumberSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_ChipSerialNumber)]
            public byte[] chipSerialNumber;
            public int chipSerialNumberSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_DocumentName)]
            public byte[] documentName;
            public int documentNameSize;
        }

        /// <summary>
        /// The same buffer and length pattern holds here. purposeOfStay and eNote use a literal
        /// width of 200 rather than an EID_MAX constant, so their widths do not follow changes made
        /// to that list.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct EID_FIXED_PERSONAL_DATA
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_PersonalNumber)]
            public byte[] personalNumber;
            public int personalNumberSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Surname)]
            public byte[] surname;
            public int surnameSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_GivenName)]
            public byte[] givenName;
            public int givenNameSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_ParentGivenName)]
            public byte[] parentGivenName;
            public int parentGivenNameSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Sex)]
            public byte[] sex;
            public int sexSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_PlaceOfBirth)]
            public byte[] placeOfBirth;
            public int placeOfBirthSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_StateOfBirth)]
            public byte[] stateOfBirth;
            public int stateOfBirthSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_DateOfBirth)]
            public byte[] dateOfBirth;
            public int dateOfBirthSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_CommunityOfBirth)]
            public byte[] communityOfBirth;
            public int communityOfBirthSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_StatusOfForeigner)]
            public byte[] statusOfForeigner;
            public int statusOfForeignerSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_NationalityFull)]
            public byte[] nationalityFull;
            public int nationalityFullSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public byte[] purposeOfStay;
            public int purposeOfStaySize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public byte[] eNote;
            public int eNoteSize;
        }

        /// <summary>
        /// Holds the address fields, laid out with the same byte-array-then-int pattern and the
        /// same 4-byte packing as the other structs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct EID_VARIABLE_PERSONAL_DATA
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_State)]
            public byte[] state;
            public int stateSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Community)]
            public byte[] community;
            public int communitySize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Place)]
            public byte[] place;
            public int placeSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Street)]
            public byte[] street;
            public int streetSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_HouseNumber)]
            public byte[] houseNumber;
            public int houseNumberSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_HouseLetter)]
            public byte[] houseLetter;
            public int houseLetterSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Entrance)]
            public byte[] entrance;
            public int entranceSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Floor)]
            public byte[] floor;
            public int floorSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_ApartmentNumber)]
            public byte[] apartmentNumber;
            public int apartmentNumberSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_AddressDate)]
            public byte[] addressDate;
            public int addressDateSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_AddressLabel)]
            public byte[] addressLabel;
            public int addressLabelSize;
        }

        /// <summary>
        /// At 7700 bytes plus the size int, this struct is copied in full into native memory and
        /// back on every EidReadPortrait call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct EID_PORTRAIT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = EID_MAX_Portrait)]
            public byte[] portrait;
            public int portraitSize;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Decodes only the first size bytes as UTF-8, so any padding after the valid data in the
        /// fixed-width buffer is ignored. For example, with size 3 over a 200-byte buffer, only
        /// bytes 0 to 2 are decoded. Because size counts bytes, 4 bytes of Cyrillic text yield 2
        /// characters. A null buffer, or a size of zero or less, gives an empty string. A size
        /// larger than data.Length makes Encoding.GetString throw ArgumentOutOfRangeException.
        /// </summary>
        public static string ConvertToString(byte[] data, int size)
        {
            if (data == null || size <= 0)
                return string.Empty;
            return Encoding.UTF8.GetString(data, 0, size);
        }

        /// <summary>
        /// Maps each EID_* code declared above to a fixed Serbian message. Any other value keeps
        /// its number in the text, so -16 gives "Nepoznata greška (kod: -16)".
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case EID_OK: return "OK";
                case EID_E_GENERAL_ERROR: return "Opšta greška";
                case EID_E_INVALID_PARAMETER: return "Nevažeći parametar";
                case EID_E_VERSION_NOT_SUPPORTED: return "Verzija nije podržana";
                case EID_E_NOT_INITIALIZED: return "API nije inicijalizovan";
                case EID_E_UNABLE_TO_EXECUTE: return "Nije moguće izvršiti operaciju";
                case EID_E_READER_ERROR: return "Greška čitača";
                case EID_E_CARD_MISSING: return "Kartica nije prisutna";
                case EID_E_CARD_UNKNOWN: return "Nepoznata kartica";
                case EID_E_CARD_MISMATCH: return "Neslaganje kartice";
                case EID_E_UNABLE_TO_OPEN_SESSION: return "Nije moguće otvoriti sesiju";
                case EID_E_DATA_MISSING: return "Podaci nedostaju";
                case EID_E_CARD_SECFORMAT_CHECK_ERROR: return "Greška provere sigurnosnog formata kartice";
                case EID_E_SECFORMAT_CHECK_CERT_ERROR: return "Greška provere sertifikata";
                case EID_E_INVALID_PASSWORD: return "Nevažeća lozinka";
                case EID_E_PIN_BLOCKED: return "PIN je blokiran";
                default: return $"Nepoznata greška (kod: {errorCode})";
            }
        }

        #endregion
    }
}
