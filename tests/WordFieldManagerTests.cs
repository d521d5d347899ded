using System;
using System.Linq;
using CelikWordAddin;
using CelikWordAddin.Models;
using CelikWordAddin.Word;
using Microsoft.Office.Interop.Word;
using Xunit;

// Globals.ThisAddIn, CardDataCache.Instance and CELIK_CARD are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CelikWordAddin.Tests
{
    public class WordFieldManagerTests
    {
        /// <summary>
        /// Each test gets its own Application, but Startup overwrites the static Globals.ThisAddIn
        /// every time.
        /// </summary>
        private readonly Application _application = new Application();
        private readonly WordFieldManager _manager = new WordFieldManager();
        private readonly CardData _card = new CardData { Ime = "Петар", Prezime = "Петровић" };

        /// <summary>
        /// Word starts the add-in with a blank document open and the two fields typed in.
        /// </summary>
        private Document OpenDocumentWithFields()
        {
            Document document = _application.Documents.Add();
            // Documents.Add has just made the new document active, so Application.Selection, which
            // is null until then, now types into it.
            new ThisAddIn().Startup(_application);
            _application.Selection.TypeText("Ime: ");
            _manager.InsertField("CELIK_IME", "[IME]");
            _application.Selection.TypeText("Prezime: ");
            _manager.InsertField("CELIK_PREZIME", "[PREZIME]");
            return document;
        }

        private static HeaderFooter Footer(Document document)
        {
            return document.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
        }

        [Fact]
        public void InsertField_WrapsPlaceholderInTaggedControlAtCursor()
        {
            Document document = OpenDocumentWithFields();

            // Control boundaries take a position in the stub text but are removed from Text, so
            // only the visible words are compared. The test expects a space after each
            // placeholder.
            Assert.Equal("Ime: [IME] Prezime: [PREZIME] ", document.Content.Text);
            var controls = document.ContentControls.Cast<ContentControl>().ToList();
            Assert.Equal(new[] { "CELIK_IME", "CELIK_PREZIME" }, controls.Select(cc => cc.Tag));
            Assert.Equal(new[] { "Ime", "Prezime" }, controls.Select(cc => cc.Title));
            Assert.Equal(new[] { "[IME]", "[PREZIME]" }, controls.Select(cc => cc.Range.Text));
        }

        [Fact]
        public void FillDocument_FillsClearsAndConvertsTransliterated()
        {
            Document document = OpenDocumentWithFields();

            // FillDocument returns how many controls it filled. With false the controls stay, so
            // ClearDocumentFields can put the placeholders back. With true and ToLatin the values
            // are converted ("Петар" becomes "Petar") and no control is left.
            Assert.Equal(2, _manager.FillDocument(_card, false));
            Assert.Equal("Ime: Петар Prezime: Петровић ", document.Content.Text);
            Assert.Equal(2, _manager.ClearDocumentFields());
            Assert.Equal("Ime: [IME] Prezime: [PREZIME] ", document.Content.Text);

            Assert.Equal(2, _manager.FillDocument(_card, true, WordFieldManager.TransliterationMode.ToLatin));
            Assert.Equal("Ime: Petar Prezime: Petrović ", document.Content.Text);
            Assert.Equal(0, document.ContentControls.Count);
        }

        [Fact]
        public void FillDocument_FillsOnlyControlsOfThatPerson()
        {
            Document document = _application.Documents.Add();
            new ThisAddIn().Startup(_application);
            _manager.InsertField("CELIK_IME_P2", "[IME]");
            _manager.InsertField("CELIK_IME_P12", "[IME]");
            _manager.InsertField("CELIK_IME", "[IME]");

            // The _P2 suffix selects person 2, so only the first control is filled. The call
            // without personNumber then fills only the unsuffixed control. The person-1 call must
            // fill nothing, because that control already holds "Ана" and CELIK_IME_P12 matches
            // neither person.
            Assert.Equal(1, _manager.FillDocument(_card, false, personNumber: 2));
            Assert.Equal("Петар [IME] [IME] ", document.Content.Text);
            Assert.Equal(1, _manager.FillDocument(new CardData { Ime = "Ана" }, false));
            Assert.Equal("Петар [IME] Ана ", document.Content.Text);
            Assert.Equal(0, _manager.FillDocument(_card, false, personNumber: 1));
            // Clear counts and resets all three controls, whatever person they belong to,
            // including the one that was never filled.
            Assert.Equal(3, _manager.ClearDocumentFields());
            Assert.Equal("[IME] [IME] [IME] ", document.Content.Text);
        }

        [Fact]
        public void FillDocument_EmptyValueKeepsPlaceholderAndReadTimeIsAlwaysFilled()
        {
            Document document = _application.Documents.Add();
            new ThisAddIn().Startup(_application);
            _manager.InsertField("CELIK_JMBG", "[JMBG]");
            _manager.InsertField("CELIK_DATUM_CITANJA", "[DATUM OČITAVANJA]");
            _manager.InsertField("DRUGI", "[X]");

            // JMBG is empty, so its placeholder stays and is not counted. DRUGI is not a known
            // tag. Only the read time is filled: 5 March 2024 14:07:09 must appear as "05.03.2024.
            // 14:07:09".
            var card = new CardData { DatumCitanja = new DateTime(2024, 3, 5, 14, 7, 9) };
            Assert.Equal(1, _manager.FillDocument(card, false));
            Assert.Equal("[JMBG] 05.03.2024. 14:07:09 [X] ", document.Content.Text);
            // Clear is expected to count 2, the JMBG and read-time controls, and to leave the
            // control tagged DRUGI out.
            Assert.Equal(2, _manager.ClearDocumentFields());
            Assert.Throws<ArgumentNullException>(() => _manager.FillDocument(null));
        }

        [Fact]
        public void AddCardReadFooterNote_AddsNoteOnceAfterExistingText()
        {
            // The note must start with "* Лични подаци", and a second call must leave the footer
            // unchanged.
            Document empty = _application.Documents.Add();
            new ThisAddIn().Startup(_application);
            _manager.AddCardReadFooterNote();
            string note = Footer(empty).Range.Text;
            Assert.StartsWith("* Лични подаци", note);
            _manager.AddCardReadFooterNote();
            Assert.Equal(note, Footer(empty).Range.Text);

            Document numbered = _application.Documents.Add();
            // This document is opened after Startup. Add makes it active, so the manager works on
            // it without a new Startup. Existing footer text must stay, followed by a paragraph
            // mark and then the same note.
            Footer(numbered).Range.Text = "Strana 1";
            _manager.AddCardReadFooterNote();
            Assert.Equal("Strana 1\r" + note, Footer(numbered).Range.Text);
        }

        [Fact]
        public void WithoutDocument_JobsThrowInvalidOperation()
        {
            // No document is opened on this Application, so ActiveDocument and Selection are null
            // and every job must throw InvalidOperationException.
            new ThisAddIn().Startup(_application);

            var ex = Assert.Throws<InvalidOperationException>(() => _manager.InsertField("CELIK_IME", "[IME]"));
            Assert.Equal("Greška pri ubacivanju polja: Dokument ili selekcija nije dostupna.", ex.Message);
            Assert.Throws<InvalidOperationException>(() => _manager.FillDocument(_card));
            Assert.Throws<InvalidOperationException>(() => _manager.ClearDocumentFields());
            Assert.Throws<InvalidOperationException>(() => _manager.AddCardReadFooterNote());
        }
    }
}
