namespace CelikWordAddin.Models
{
    /// <summary>
    /// Model koji predstavlja definiciju polja lične karte za modal.
    /// </summary>
    public class FieldDefinition
    {
        /// <summary>
        /// Naziv polja za prikaz (npr. "Ime", "Prezime").
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Kategorija koja grupiše polja (npr. "LIČNI PODACI").
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Tag za oznaku u Word dokumentu (npr. "CELIK_IME").
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Placeholder u uglastim zagradama kojim se označava vrednost (npr. "[IME]").
        /// </summary>
        public string Placeholder { get; set; }

        /// <summary>
        /// Opis polja koji se prikazuje korisniku.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Konstruktor za kreiranje definicije polja.
        /// </summary>
        public FieldDefinition()
        {
            Name = "";
            Category = "";
            Tag = "";
            Placeholder = "";
            Description = "";
        }

        /// <summary>
        /// Konstruktor sa parametrima.
        /// </summary>
        public FieldDefinition(string name, string category, string tag, string placeholder, string description)
        {
            // Values are stored as passed, so null arguments stay null, unlike the parameterless
            // constructor which sets empty strings.
            Name = name;
            Category = category;
            Tag = tag;
            Placeholder = placeholder;
            Description = description;
        }
    }
}
