/*
 * Reads one inserted identity card through the native CelikApi functions and turns its raw buffers
 * into a CardData snapshot. ReadCard is the public entry point; it delegates to ReadCardInternal
 * and rewraps DLL-loading failures as InvalidOperationException with a readable message.
 * ReadCardInternal starts the library, opens the card, and reads document, fixed personal,
 * variable personal and portrait data in that order, then builds the result. Nested finally blocks
 * end the read and clean up the library even when a step throws. FormatPlaceOfBirth and
 * FormatResidence join multi-part place and address fields into single strings.
 */
using System;
using System.Collections.Generic;
using CelikWordAddin.Models;
using CelikWordAddin.Celik;

namespace CelikWordAddin.Services
{
    public class CelikReader
    {
        /// <summary>
        /// Only the two DLL-loading exceptions are translated; InvalidOperationException raised for
        /// card errors inside ReadCardInternal passes through unchanged.
        /// </summary>
        public CardData ReadCard()
        {
            try
            {
                return ReadCardInternal();
            }
            catch (DllNotFoundException ex)
            {
                throw new InvalidOperationException("CelikApi.dll nije pronađen! Proverite da li se nalazi u istom folderu kao aplikacija.", ex);
            }
            catch (BadImageFormatException ex)
            {
                throw new InvalidOperationException("CelikApi.dll ima pogrešan format (proverite x64/x86 arhitekturu)!", ex);
            }
        }

        private CardData ReadCardInternal()
        {
            int rc;
            // Records whether startup succeeded, so the outer finally calls EidCleanup only for a
            // library that was actually started.
            bool contextlessStarted = false;

            // Startup is tried with 4 and, if that does not return EID_OK, again with
            // CelikApi.ApiVersion; the first success is enough.
            rc = Celik.CelikApi.EidStartup(4);
            if (rc == Celik.CelikApi.EID_OK)
            {
                contextlessStarted = true;
            }
            else
            {
                rc = Celik.CelikApi.EidStartup(Celik.CelikApi.ApiVersion);
                if (rc == Celik.CelikApi.EID_OK)
                {
                    contextlessStarted = true;
                }
            }

            // If neither startup call succeeded, reading is still attempted, and a failure then
            // surfaces from the begin-read check below.
            try
            {
                // The begin-read call without a card type is tried first; EidBeginRead runs only
                // if it fails, and the card type that call reports is never used.
                rc = Celik.CelikApi.EidBeginReadNoCardType("", IntPtr.Zero);
                if (rc != Celik.CelikApi.EID_OK)
                {
                    int dummyCardType;
                    rc = Celik.CelikApi.EidBeginRead("", out dummyCardType);
                }

                // rc holds the result of whichever begin-read call ran last, so when both fail the
                // message describes the fallback's error.
                if (rc != Celik.CelikApi.EID_OK)
                {
                    throw new InvalidOperationException($"Greška pri otvaranju kartice: {Celik.CelikApi.GetErrorMessage(rc)}");
                }

                // Everything past this point runs with the card open, so the inner finally pairs
                // the successful begin-read with one EidEndRead.
                try
                {
                    Celik.CelikApi.EID_DOCUMENT_DATA docData = new Celik.CelikApi.EID_DOCUMENT_DATA();
                    // Document, fixed and variable data are required: a non-OK code from any of
                    // them aborts the read with a message naming that part, and no CardData is
                    // returned.
                    rc = Celik.CelikApi.EidReadDocumentData(ref docData);
                    if (rc != Celik.CelikApi.EID_OK)
                    {
                        throw new InvalidOperationException($"Greška pri čitanju podataka o dokumentu: {Celik.CelikApi.GetErrorMessage(rc)}");
                    }

                    Celik.CelikApi.EID_FIXED_PERSONAL_DATA fixedData = new Celik.CelikApi.EID_FIXED_PERSONAL_DATA();
                    rc = Celik.CelikApi.EidReadFixedPersonalData(ref fixedData);
                    if (rc != Celik.CelikApi.EID_OK)
                    {
                        throw new InvalidOperationException($"Greška pri čitanju ličnih podataka: {Celik.CelikApi.GetErrorMessage(rc)}");
                    }

                    Celik.CelikApi.EID_VARIABLE_PERSONAL_DATA varData = new Celik.CelikApi.EID_VARIABLE_PERSONAL_DATA();
                    rc = Celik.CelikApi.EidReadVariablePersonalData(ref varData);
                    if (rc != Celik.CelikApi.EID_OK)
                    {
                        throw new InvalidOperationException($"Greška pri čitanju podataka o prebivalištu: {Celik.CelikApi.GetErrorMessage(rc)}");
                    }

                    Celik.CelikApi.EID_PORTRAIT portrait = new Celik.CelikApi.EID_PORTRAIT();
                    // The portrait is optional: a failed read or a zero size is not an error and
                    // leaves FotografijaBytes null.
                    rc = Celik.CelikApi.EidReadPortrait(ref portrait);
                    
                    byte[] photoBytes = null;
                    if (rc == Celik.CelikApi.EID_OK && portrait.portraitSize > 0)
                    {
                        try
                        {
                            photoBytes = new byte[portrait.portraitSize];
                            // Only the first portraitSize bytes are copied; anything in
                            // portrait.portrait past the reported size is left out.
                            System.Array.Copy(portrait.portrait, photoBytes, portrait.portraitSize);
                        }
                        catch (Exception)
                        {
                            // A copy failure, such as a reported size larger than the source
                            // array, drops the photo instead of failing the whole read.
                            photoBytes = null;
                        }
                    }

                    // Each ConvertToString call receives a buffer and its reported length, so only
                    // the used part of every buffer becomes text. DatumCitanja is set explicitly
                    // to the moment the result is assembled.
                    return new CardData
                    {
                        Prezime = CelikApi.ConvertToString(fixedData.surname, fixedData.surnameSize),
                        Ime = CelikApi.ConvertToString(fixedData.givenName, fixedData.givenNameSize),
                        ImeRoditelja = CelikApi.ConvertToString(fixedData.parentGivenName, fixedData.parentGivenNameSize),
                        DatumRodjenja = CelikApi.ConvertToString(fixedData.dateOfBirth, fixedData.dateOfBirthSize),
                        Jmbg = CelikApi.ConvertToString(fixedData.personalNumber, fixedData.personalNumberSize),
                        Pol = CelikApi.ConvertToString(fixedData.sex, fixedData.sexSize),
                        MestoRodjenja = FormatPlaceOfBirth(
                            CelikApi.ConvertToString(fixedData.placeOfBirth, fixedData.placeOfBirthSize),
                            CelikApi.ConvertToString(fixedData.communityOfBirth, fixedData.communityOfBirthSize),
                            CelikApi.ConvertToString(fixedData.stateOfBirth, fixedData.stateOfBirthSize)),
                        
                        Prebivaliste = FormatResidence(
                            CelikApi.ConvertToString(varData.place, varData.placeSize),
                            CelikApi.ConvertToString(varData.community, varData.communitySize),
                            CelikApi.ConvertToString(varData.street, varData.streetSize),
                            CelikApi.ConvertToString(varData.houseNumber, varData.houseNumberSize),
                            CelikApi.ConvertToString(varData.houseLetter, varData.houseLetterSize),
                            CelikApi.ConvertToString(varData.entrance, varData.entranceSize),
                            CelikApi.ConvertToString(varData.floor, varData.floorSize),
                            CelikApi.ConvertToString(varData.apartmentNumber, varData.apartmentNumberSize)),
                            
                        DatumPromeneAdrese = CelikApi.ConvertToString(varData.addressDate, varData.addressDateSize),
                        
                        DokumentIzdaje = CelikApi.ConvertToString(docData.issuingAuthority, docData.issuingAuthoritySize),
                        BrojDokumenta = CelikApi.ConvertToString(docData.docRegNo, docData.docRegNoSize),
                        DatumIzdavanja = CelikApi.ConvertToString(docData.issuingDate, docData.issuingDateSize),
                        VaziDo = CelikApi.ConvertToString(docData.expiryDate, docData.expiryDateSize),
                        
                        FotografijaBytes = photoBytes,
                        
                        DatumCitanja = DateTime.Now
                    };
                }
                finally
                {
                    // Runs whether building the result succeeded or threw, and before the outer
                    // cleanup, so shutdown happens in reverse order of opening.
                    Celik.CelikApi.EidEndRead();
                }
            }
            finally
            {
                if (contextlessStarted)
                {
                    Celik.CelikApi.EidCleanup();
                }
            }
        }

        /// <summary>
        /// Blank or whitespace parts are skipped and the rest are trimmed, so separators never
        /// double up; for example (" Beograd", "", "Srbija") gives "Beograd, Srbija", and all-blank
        /// input gives an empty string.
        /// </summary>
        private string FormatPlaceOfBirth(string place, string community, string state)
        {
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(place)) parts.Add(place.Trim());
            if (!string.IsNullOrWhiteSpace(community)) parts.Add(community.Trim());
            if (!string.IsNullOrWhiteSpace(state)) parts.Add(state.Trim());
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Builds place, then community, then street with house number, as one comma-separated
        /// string, skipping blank parts the same way as FormatPlaceOfBirth.
        /// </summary>
        private string FormatResidence(string place, string community, string street, string houseNumber, string houseLetter, string entrance, string floor, string apartmentNumber)
        {
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(place)) parts.Add(place.Trim());
            if (!string.IsNullOrWhiteSpace(community)) parts.Add(community.Trim());
            
            var streetParts = new List<string>();
            if (!string.IsNullOrWhiteSpace(street)) streetParts.Add(street.Trim());
            
            var houseParts = new List<string>();
            if (!string.IsNullOrWhiteSpace(houseNumber)) houseParts.Add(houseNumber.Trim());
            if (!string.IsNullOrWhiteSpace(houseLetter)) houseParts.Add(houseLetter.Trim());
            // Number and letter are joined with no space between them, and the result is joined to
            // the street with a single space.
            if (houseParts.Count > 0) streetParts.Add(string.Join("", houseParts)); // e.g. "5A"
            
            if (streetParts.Count > 0) parts.Add(string.Join(" ", streetParts));
            
            // For example place "Novi Sad", blank community, street "Bulevar", number "12" and
            // letter "b" give "Novi Sad, Bulevar 12b". With a blank street, the house part alone
            // becomes the last segment: "Novi Sad, 12b".
            return string.Join(", ", parts);
        }
    }
}
