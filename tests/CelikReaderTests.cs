/*
 * Tests that CelikReader.ReadCard reads the card from a text file of key=value lines whose path is
 * in the CELIK_CARD environment variable. Each test writes its files into its own temporary
 * folder, points CELIK_CARD at them and checks the CardData fields that come back, including the
 * joined place and address fields and the portrait bytes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CelikWordAddin.Models;
using CelikWordAddin.Services;
using Xunit;

namespace CelikWordAddin.Tests
{
    public class CelikReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder, and
        /// Dispose deletes it with everything in it.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("celik").FullName;

        // Environment.SetEnvironmentVariable does not reach the native library's getenv on Linux.
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ReadCard_ReturnsEveryFieldOfTheCard()
        {
            // ReadCard must return these bytes unchanged in FotografijaBytes; the card file's
            // portrait key holds only the path of the file they are written to.
            byte[] portrait = { 0xFF, 0xD8, 0xFF, 0x00, 0x10, 0x0A, 0xFF, 0xD9 };
            string portraitPath = Path.Combine(_folder, "portrait.jpg");
            File.WriteAllBytes(portraitPath, portrait);
            string cardPath = Path.Combine(_folder, "card.txt");
            // Lines are joined with "\n" here, while the second test uses "\r\n", so both line
            // endings are covered.
            File.WriteAllText(cardPath, string.Join("\n",
                "docRegNo=001234567", "issuingDate=15.03.2021", "expiryDate=15.03.2031",
                "issuingAuthority=ПУ ЗА ГРАД БЕОГРАД", "personalNumber=0101990700001",
                "surname=Петровић", "givenName=Петар", "parentGivenName=Марко", "sex=М",
                "placeOfBirth=Ниш", "communityOfBirth=Медијана", "stateOfBirth=СРБИЈА", "dateOfBirth=01.01.1990",
                "place=Београд", "community=Врачар", "street=Његошева", "houseNumber=5", "houseLetter=А",
                "addressDate=10.06.2015", "portrait=" + portraitPath));
            // Overwrite 1 replaces any value an earlier test left, because the variable is
            // process-wide; the assembly attribute in WordFieldManagerTests.cs turns off parallel
            // runs for this reason.
            SetEnv("CELIK_CARD", cardPath, 1);

            CardData card = new CelikReader().ReadCard();

            Assert.Equal("Петар", card.Ime);
            Assert.Equal("Петровић", card.Prezime);
            Assert.Equal("Марко", card.ImeRoditelja);
            Assert.Equal("0101990700001", card.Jmbg);
            Assert.Equal("М", card.Pol);
            Assert.Equal("01.01.1990", card.DatumRodjenja);
            // Place of birth is expected as place, community and state joined with ", ". Residence
            // adds street and house number, with the house letter directly after the number ("5"
            // and "А" give "5А").
            Assert.Equal("Ниш, Медијана, СРБИЈА", card.MestoRodjenja);
            Assert.Equal("Београд, Врачар, Његошева 5А", card.Prebivaliste);
            Assert.Equal("10.06.2015", card.DatumPromeneAdrese);
            Assert.Equal("ПУ ЗА ГРАД БЕОГРАД", card.DokumentIzdaje);
            Assert.Equal("001234567", card.BrojDokumenta);
            Assert.Equal("15.03.2021", card.DatumIzdavanja);
            Assert.Equal("15.03.2031", card.VaziDo);
            Assert.Equal(portrait, card.FotografijaBytes);
        }

        [Fact]
        public void ReadCard_WithoutCardOrPortrait()
        {
            // The path names a file that does not exist, so the reader must fail with
            // InvalidOperationException and this exact message.
            SetEnv("CELIK_CARD", Path.Combine(_folder, "nema.txt"), 1);
            var ex = Assert.Throws<InvalidOperationException>(() => new CelikReader().ReadCard());
            Assert.Equal("Greška pri otvaranju kartice: Kartica nije prisutna", ex.Message);

            string cardPath = Path.Combine(_folder, "card.txt");
            File.WriteAllText(cardPath, "givenName=Ана\r\nsurname=Анић\r\n");
            SetEnv("CELIK_CARD", cardPath, 1);
            CardData card = new CelikReader().ReadCard();
            Assert.Equal("Ана", card.Ime);
            Assert.Equal("Анић", card.Prezime);
            // Keys missing from the file must not throw: residence comes back as an empty string
            // and the portrait as null.
            Assert.Equal("", card.Prebivaliste);
            Assert.Null(card.FotografijaBytes);
        }
    }
}
