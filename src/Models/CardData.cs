using System;

namespace CelikWordAddin.Models
{
    /// <summary>
    /// Model koji čuva podatke sa lične karte.
    /// Svojstva se popunjavaju iz CelikAPI.
    /// </summary>
    public class CardData
    {
        // Lični podaci
        public string Prezime { get; set; } = "";
        /// <summary>
        /// Text fields start as empty strings, so placeholders can be filled without null checks
        /// even when a value was never set.
        /// </summary>
        public string Ime { get; set; } = "";
        public string ImeRoditelja { get; set; } = "";
        public string DatumRodjenja { get; set; } = "";
        public string MestoRodjenja { get; set; } = "";
        /// <summary>
        /// This holds the already formatted address from FormatResidence, not the raw card fields.
        /// </summary>
        public string Prebivaliste { get; set; } = "";
        public string DatumPromeneAdrese { get; set; } = "";
        
        // JMBG
        public string Jmbg { get; set; } = "";
        
        // Pol
        public string Pol { get; set; } = "";

        // Informacije o dokumentu
        public string DokumentIzdaje { get; set; } = "";
        /// <summary>
        /// Dates are kept as the strings read from the card, with no parsing.
        /// </summary>
        public string BrojDokumenta { get; set; } = "";
        public string DatumIzdavanja { get; set; } = "";
        public string VaziDo { get; set; } = "";

        // Foto
        public byte[] FotografijaBytes { get; set; }

        // Vreme čitanja
        public DateTime DatumCitanja { get; set; } = DateTime.Now;
    }
}
