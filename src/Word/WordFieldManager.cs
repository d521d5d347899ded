using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CelikWordAddin.Models;
using CelikWordAddin.Services;
using Microsoft.Office.Interop.Word;

namespace CelikWordAddin.Word
{
    /// <summary>
    /// Klasa za upravljanje Content Controls u Word dokumentu
    /// </summary>
    public class WordFieldManager
    {
        /// <summary>
        /// Opcije transliteracije pri popunjavanju
        /// </summary>
        public enum TransliterationMode
        {
            None = 0,
            ToLatin = 1,
            ToCyrillic = 2
        }

        /// <summary>
        /// Ubacuje Content Control na trenutnu poziciju kursora
        /// </summary>
        /// <param name="tag">Tag za Content Control</param>
        /// <param name="placeholderText">Placeholder tekst</param>
        public void InsertField(string tag, string placeholderText)
        {
            try
            {
                Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                Selection selection = Globals.ThisAddIn.Application.Selection;

                if (doc == null || selection == null)
                    throw new InvalidOperationException("Dokument ili selekcija nije dostupna.");

                // Insert Content Control on current cursor position
                Range range = selection.Range;
                ContentControls contentControls = doc.ContentControls;
                object rangeObject = range;
                // A rich text control wraps the current selection. If text is selected, it becomes
                // the control's content until it is replaced just below.
                ContentControl cc = contentControls.Add(WdContentControlType.wdContentControlRichText, ref rangeObject);

                // Set properties
                cc.Tag = tag;
                cc.Title = GetTitleFromTag(tag);
                cc.LockContentControl = false; // Allow editing the Content Control itself (to update the value)
                cc.LockContents = false;

                // Set placeholder text
                cc.Range.Text = placeholderText;

                // Select the Content Control range (so it's highlighted and easy to see/edit)
                cc.Range.Select();
                
                // Collapse selection to end of the newly inserted control
                object direction = WdCollapseDirection.wdCollapseEnd;
                // The collapse ends up at the end of the control's content. MoveRight then steps
                // one character past the closing boundary, so the typed space falls outside the
                // control.
                selection.Collapse(ref direction);
                
                // Add space after the Content Control for better readability
                object wdChar = WdUnits.wdCharacter;
                object count = 1;
                object extend = WdMovementType.wdMove;
                selection.MoveRight(ref wdChar, ref count, ref extend);
                selection.TypeText(" ");
            }
            catch (Exception ex)
            {
                // Any COM or interop failure is rewrapped with the original kept as
                // InnerException, so callers only need to catch InvalidOperationException.
                throw new InvalidOperationException($"Greška pri ubacivanju polja: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Popunjava sva Content Controls u dokumentu sa podacima iz kartice
        /// </summary>
        /// <param name="cardData">Podaci iz lične karte</param>
        /// <param name="convertToText">Da li da konvertuje Content Controls u običan tekst nakon popunjavanja (default: true)</param>
        /// <param name="transliteration">Opcija transliteracije (None, ToLatin, ToCyrillic)</param>
        /// <param name="personNumber">Redni broj lica (0 = default prazan, >0 = sa sufiksom _P{n})</param>
        /// <returns>Broj popunjenih polja</returns>
        public int FillDocument(CardData cardData, bool convertToText = true, TransliterationMode transliteration = TransliterationMode.None, int personNumber = 0)
        {
            // The null check sits outside the try block, so ArgumentNullException reaches the
            // caller unwrapped.
            if (cardData == null)
                throw new ArgumentNullException(nameof(cardData));

            try
            {
                Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                
                if (doc == null)
                    throw new InvalidOperationException("Aktivni dokument nije dostupan.");

                int filledCount = 0;
                List<ContentControl> controlsToConvert = new List<ContentControl>();

                // Iterate through all Content Controls
                foreach (ContentControl cc in doc.ContentControls)
                {
                    if (string.IsNullOrEmpty(cc.Tag))
                        continue;

                    // Check if Content Control matches the person number
                    if (personNumber > 0)
                    {
                        // For person > 0: tag must end with "_P{n}"
                        string suffix = $"_P{personNumber}";
                        // Only tags ending exactly in "_P{n}" match, so with personNumber 1 a tag
                        // like "CELIK_IME_P12" is skipped, since it does not end with "_P1".
                        if (!cc.Tag.EndsWith(suffix))
                            continue;

                        // Remove suffix to get base tag
                        string baseTag = cc.Tag.Substring(0, cc.Tag.Length - suffix.Length);
                        
                        // Get value for base tag
                        string value = GetValueForTag(baseTag, cardData);
                        // A null value leaves the control untouched and uncounted, keeping its
                        // placeholder, and it is never queued for conversion.
                        if (value != null)
                        {
                            // Apply transliteration if needed
                            string transliteratedValue = ApplyTransliteration(value, transliteration);
                            cc.Range.Text = transliteratedValue;
                            filledCount++;

                            if (convertToText)
                                controlsToConvert.Add(cc);
                        }
                    }
                    else
                    {
                        // For person 0 (default): only process tags without suffix
                        string value = GetValueForTag(cc.Tag, cardData);
                        if (value != null)
                        {
                            // Apply transliteration if needed
                            string transliteratedValue = ApplyTransliteration(value, transliteration);
                            cc.Range.Text = transliteratedValue;
                            filledCount++;

                            if (convertToText)
                                controlsToConvert.Add(cc);
                        }
                    }
                }

                // Convert Content Controls to plain text if requested
                // Note: We do this after filling to preserve the text, but remove the Content Control structure
                foreach (ContentControl cc in controlsToConvert)
                {
                    try
                    {
                        // Passing false removes only the control wrapper. The filled text stays as
                        // plain text, so ClearDocumentFields can no longer find or restore it.
                        cc.Delete(false); // false = keep the text
                    }
                    catch
                    {
                        // If deletion fails, continue with next control
                    }
                }

                // The count includes fields that were filled but whose conversion failed, so it is
                // not the number of controls removed.
                return filledCount;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Greška pri popunjavanju dokumenta: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Primenjuje transliteraciju na tekst
        /// </summary>
        private string ApplyTransliteration(string text, TransliterationMode mode)
        {
            // Null or empty text is returned as it is, and the transliteration service is not
            // called for it.
            if (string.IsNullOrEmpty(text))
                return text;

            // Modes outside the enum values fall through to default and return the text unchanged.
            switch (mode)
            {
                case TransliterationMode.ToLatin:
                    return TransliterationService.ToLatin(text);
                case TransliterationMode.ToCyrillic:
                    return TransliterationService.ToCyrillic(text);
                case TransliterationMode.None:
                default:
                    return text;
            }
        }

        /// <summary>
        /// Vraća Content Controls sa placeholderima u originalno stanje
        /// Briše vrednosti iz documenta i vraća placeholder tekst
        /// </summary>
        /// <returns>Broj vraćenih Content Controls</returns>
        public int ClearDocumentFields()
        {
            try
            {
                Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                
                if (doc == null)
                    throw new InvalidOperationException("Aktivni dokument nije dostupan.");

                int clearedCount = 0;

                foreach (ContentControl cc in doc.ContentControls)
                {
                    if (string.IsNullOrEmpty(cc.Tag))
                        continue;

                    // Clear all Content Controls that belong to this add-in
                    if (cc.Tag.StartsWith("CELIK_"))
                    {
                        // Restore placeholder text (placeholders are keyed by the base tag, without "_P{n}")
                        string placeholder = GetPlaceholderFromTag(Regex.Replace(cc.Tag, @"_P\d+$", ""));
                        cc.Range.Text = placeholder;
                        clearedCount++;
                    }
                }

                return clearedCount;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Greška pri brisanju polja: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Dodaje napomenu "Podaci očitani sa lične karte..." u footer prve sekcije
        /// Ako footer već sadrži ovu napomenu, ne dodaje je ponovo
        /// </summary>
        public void AddCardReadFooterNote()
        {
            try
            {
                Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                
                if (doc == null)
                    throw new InvalidOperationException("Aktivni dokument nije dostupan.");

                // Get first section
                Section firstSection = doc.Sections[1];
                
                // Get primary footer of the first section
                HeaderFooter footer = firstSection.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                
                // Ensure footer is not linked to previous
                footer.LinkToPrevious = false;
                
                // Get the whole footer range
                Range footerRange = footer.Range;
                
                // Check if footer already has this note - check for unique identifier (*)
                string footerText = footerRange.Text;
                // Any asterisk in the footer counts as the existing note, including one that
                // belongs to other footer text, and in that case nothing is added.
                if (footerText.Contains("*"))
                {
                    // Note already exists, don't add it again
                    return;
                }
                
                // If footer already has content, add a new paragraph before the note
                // Otherwise, just collapse to start
                if (!string.IsNullOrWhiteSpace(footerText.Trim()))
                {
                    // Footer has existing content, collapse to end and add new paragraph
                    object direction = WdCollapseDirection.wdCollapseEnd;
                    footerRange.Collapse(ref direction);
                    // The empty range after the first collapse is extended by InsertParagraphAfter
                    // to cover the new mark. The second collapse then places the insertion point
                    // past it, on the new line.
                    footerRange.InsertParagraphAfter();
                    
                    // Collapse again to position after new paragraph
                    direction = WdCollapseDirection.wdCollapseEnd;
                    footerRange.Collapse(ref direction);
                }
                else
                {
                    // Footer is empty, just collapse to start
                    object direction = WdCollapseDirection.wdCollapseStart;
                    footerRange.Collapse(ref direction);
                }
                
                // Set text (starts with the unique identifier used for checking if note exists)
                string noteText = "* Лични подаци у овом документу су очитани директно са личне карте помоћу читача картица.";
                
                // Setting Text makes footerRange span the inserted note, so the font and alignment
                // below apply only to the note.
                footerRange.Text = noteText;
                footerRange.Font.Name = "Calibri";
                footerRange.Font.Size = 5;
                // Word interop takes Italic as an int flag, so 1 means on.
                footerRange.Font.Italic = 1; // Italic = true
                footerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Greška pri dodavanju napomene u footer: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Dobija naslov Content Control na osnovu taga
        /// </summary>
        private string GetTitleFromTag(string tag)
        {
            // Titles and placeholders are keyed only by the base tag. A tag passed in with a
            // "_P{n}" suffix falls back to the tag itself as its title.
            switch (tag)
            {
                case "CELIK_IME":
                    return "Ime";
                case "CELIK_PREZIME":
                    return "Prezime";
                case "CELIK_IME_RODITELJA":
                    return "Ime roditelja";
                case "CELIK_JMBG":
                    return "JMBG";
                case "CELIK_DATUM_RODJENJA":
                    return "Datum rođenja";
                case "CELIK_MESTO_RODJENJA":
                    return "Mesto rođenja";
                case "CELIK_POL":
                    return "Pol";
                case "CELIK_PREBIVALISTE":
                    return "Prebivalište";
                case "CELIK_DATUM_PROMENE_ADRESE":
                    return "Datum promene adrese";
                case "CELIK_DOKUMENT_IZDAJE":
                    return "Dokument izdaje";
                case "CELIK_BROJ_DOKUMENTA":
                    return "Broj dokumenta";
                case "CELIK_DATUM_IZDAVANJA":
                    return "Datum izdavanja";
                case "CELIK_VAZI_DO":
                    return "Važi do";
                case "CELIK_DATUM_CITANJA":
                    return "Datum očitavanja";
                default:
                    return tag; // Fallback to tag name
            }
        }

        /// <summary>
        /// Dobija placeholder tekst na osnovu taga
        /// </summary>
        private string GetPlaceholderFromTag(string tag)
        {
            switch (tag)
            {
                case "CELIK_IME":
                    return "[IME]";
                case "CELIK_PREZIME":
                    return "[PREZIME]";
                case "CELIK_IME_RODITELJA":
                    return "[IME JEDNOG RODITELJA]";
                case "CELIK_JMBG":
                    return "[JMBG]";
                case "CELIK_DATUM_RODJENJA":
                    return "[DATUM ROĐENJA]";
                case "CELIK_MESTO_RODJENJA":
                    return "[MESTO ROĐENJA]";
                case "CELIK_POL":
                    return "[POL]";
                case "CELIK_PREBIVALISTE":
                    return "[ADRESA PREBIVALIŠTA]";
                case "CELIK_DATUM_PROMENE_ADRESE":
                    return "[DATUM PROMENE ADRESE]";
                case "CELIK_DOKUMENT_IZDAJE":
                    return "[DOKUMENT IZDAJE]";
                case "CELIK_BROJ_DOKUMENTA":
                    return "[BROJ DOKUMENTA]";
                case "CELIK_DATUM_IZDAVANJA":
                    return "[DATUM IZDAVANJA]";
                case "CELIK_VAZI_DO":
                    return "[VAŽI DO]";
                case "CELIK_DATUM_CITANJA":
                    return "[DATUM OČITAVANJA]";
                default:
                    return "[POLJE]";
            }
        }

        /// <summary>
        /// Dobija vrednost iz CardData na osnovu taga
        /// </summary>
        private string GetValueForTag(string tag, CardData cardData)
        {
            switch (tag)
            {
                case "CELIK_IME":
                    // An empty string is mapped to null so that FillDocument leaves the
                    // placeholder in place rather than blanking the field.
                    return !string.IsNullOrEmpty(cardData.Ime) ? cardData.Ime : null;
                case "CELIK_PREZIME":
                    return !string.IsNullOrEmpty(cardData.Prezime) ? cardData.Prezime : null;
                case "CELIK_IME_RODITELJA":
                    return !string.IsNullOrEmpty(cardData.ImeRoditelja) ? cardData.ImeRoditelja : null;
                case "CELIK_JMBG":
                    return !string.IsNullOrEmpty(cardData.Jmbg) ? cardData.Jmbg : null;
                case "CELIK_DATUM_RODJENJA":
                    return !string.IsNullOrEmpty(cardData.DatumRodjenja) ? cardData.DatumRodjenja : null;
                case "CELIK_MESTO_RODJENJA":
                    return !string.IsNullOrEmpty(cardData.MestoRodjenja) ? cardData.MestoRodjenja : null;
                case "CELIK_POL":
                    return !string.IsNullOrEmpty(cardData.Pol) ? cardData.Pol : null;
                case "CELIK_PREBIVALISTE":
                    return !string.IsNullOrEmpty(cardData.Prebivaliste) ? cardData.Prebivaliste : null;
                case "CELIK_DATUM_PROMENE_ADRESE":
                    return !string.IsNullOrEmpty(cardData.DatumPromeneAdrese) ? cardData.DatumPromeneAdrese : null;
                case "CELIK_DOKUMENT_IZDAJE":
                    return !string.IsNullOrEmpty(cardData.DokumentIzdaje) ? cardData.DokumentIzdaje : null;
                case "CELIK_BROJ_DOKUMENTA":
                    return !string.IsNullOrEmpty(cardData.BrojDokumenta) ? cardData.BrojDokumenta : null;
                case "CELIK_DATUM_IZDAVANJA":
                    return !string.IsNullOrEmpty(cardData.DatumIzdavanja) ? cardData.DatumIzdavanja : null;
                case "CELIK_VAZI_DO":
                    return !string.IsNullOrEmpty(cardData.VaziDo) ? cardData.VaziDo : null;
                case "CELIK_DATUM_CITANJA":
                    // This is the only field that is never null and always gets filled, because
                    // DatumCitanja is formatted without an empty check. The output looks like
                    // "05.03.2024. 14:07:09", with 24-hour time and the formatting culture's
                    // separators.
                    return cardData.DatumCitanja.ToString("dd.MM.yyyy. HH:mm:ss");
                default:
                    return null;
            }
        }
    }
}
