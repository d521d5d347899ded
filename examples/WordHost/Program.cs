using System;
using CelikWordAddin;
using CelikWordAddin.Models;
using CelikWordAddin.Services;
using CelikWordAddin.Word;
using Microsoft.Office.Interop.Word;

namespace WordHost
{
    /// <summary>
    /// Primer: igra ulogu Word-a i korisnika koji klikće u dodatku.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Word otvara prazan dokument i pokreće dodatak.
            var application = new Application();
            Document document = application.Documents.Add();
            new ThisAddIn().Startup(application);

            try
            {
                // Korisnik kuca red teksta i ubacuje sva polja na mesto kursora.
                var fieldManager = new WordFieldManager();
                application.Selection.TypeText("Podaci sa lične karte:\r");
                foreach (FieldDefinition field in FieldDefinitionService.GetAllFields())
                {
                    application.Selection.TypeText($"{field.Name}: ");
                    fieldManager.InsertField(field.Tag, field.Placeholder);
                    application.Selection.TypeText("\r");
                }

                // Očitava karticu, čuva je kao osobu 1 i popunjava dokument iz keša.
                CardDataCache.Instance.SetCardData(1, new CelikReader().ReadCard());
                fieldManager.FillDocument(CardDataCache.Instance.GetCardData(1));
                fieldManager.AddCardReadFooterNote();
            }
            catch (InvalidOperationException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            HeaderFooter footer = document.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
            Console.WriteLine(document.Content.Text.Replace("\r", Environment.NewLine));
            Console.WriteLine("--- Podnožje ---");
            Console.WriteLine(footer.Range.Text.Replace("\r", Environment.NewLine));
            return 0;
        }
    }
}
