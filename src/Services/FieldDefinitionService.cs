using System;
using System.Collections.Generic;
using CelikWordAddin.Models;

namespace CelikWordAddin.Services
{
    /// <summary>
    /// Servis za upravljanje definicijama polja lične karte.
    /// </summary>
    public class FieldDefinitionService
    {
        /// <summary>
        /// Lista svih definisanih polja lične karte.
        /// </summary>
        private static List<FieldDefinition> _allFields;

        /// <summary>
        /// Vraća sva polja organizovana po kategorijama.
        /// </summary>
        /// <returns>Lista polja za prikaz.</returns>
        public static List<FieldDefinition> GetAllFields()
        {
            // The list is built lazily on first call and then shared by every caller, so changes
            // made to the returned list or its items are seen by all later callers. The check is
            // not locked, so two threads calling at once can each build a separate list.
            if (_allFields == null)
            {
                _allFields = CreateFieldDefinitions();
            }
            return _allFields;
        }

        /// <summary>
        /// Vraća polje na osnovu taga.
        /// </summary>
        /// <param name="tag">Tag polja (npr. CELIK_IME)</param>
        /// <returns>Polje ili null ako ne postoji</returns>
        public static FieldDefinition GetFieldByTag(string tag)
        {
            // Tags are compared exactly and case-sensitively. The first match in list order is
            // returned, and null is returned if nothing matches.
            foreach (var field in GetAllFields())
            {
                if (field.Tag == tag)
                    return field;
            }
            return null;
        }

        /// <summary>
        /// Vraća listu svih kategorija u redosledu pojavljivanja.
        /// </summary>
        /// <returns>Lista kategorija</returns>
        public static List<string> GetCategories()
        {
            // A list is used instead of a set so categories keep the order in which they first
            // appear in the definitions. This order is what the field list groups by.
            var categories = new List<string>();
            foreach (var field in GetAllFields())
            {
                // Contains is a linear search, which is fine for the handful of categories defined
                // here.
                if (!categories.Contains(field.Category))
                    categories.Add(field.Category);
            }
            return categories;
        }

        /// <summary>
        /// Vraća polja koja pripadaju određenoj kategoriji.
        /// </summary>
        /// <param name="category">Naziv kategorije</param>
        /// <returns>Lista polja u kategoriji</returns>
        public static List<FieldDefinition> GetFieldsByCategory(string category)
        {
            var fields = new List<FieldDefinition>();
            foreach (var field in GetAllFields())
            {
                // Category names must match character for character, including the diacritics in
                // "LIČNI PODACI" and "PREBIVALIŠTE".
                if (field.Category == category)
                    fields.Add(field);
            }
            return fields;
        }

        #region Definicije Polja

        /// <summary>
        /// Kreira listu svih polja lične karte.
        /// </summary>
        /// <returns>Lista polja sa definicijama</returns>
        private static List<FieldDefinition> CreateFieldDefinitions()
        {
            // The order of entries decides both the display order and the category order. Each tag
            // should be unique, because lookup by tag returns only the first match.
            return new List<FieldDefinition>
            {
                // Lični podaci
                new FieldDefinition("Ime", "LIČNI PODACI", "CELIK_IME", "[IME]", "Ime vlasnika lične karte"),
                new FieldDefinition("Prezime", "LIČNI PODACI", "CELIK_PREZIME", "[PREZIME]", "Prezime vlasnika lične karte"),
                new FieldDefinition("Ime jednog roditelja", "LIČNI PODACI", "CELIK_IME_RODITELJA", "[IME JEDNOG RODITELJA]", "Ime jednog roditelja vlasnika lične karte"),
                new FieldDefinition("JMBG", "LIČNI PODACI", "CELIK_JMBG", "[JMBG]", "Jedinstveni matični broj građanina (13 cifara)"),
                new FieldDefinition("Datum rođenja", "LIČNI PODACI", "CELIK_DATUM_RODJENJA", "[DATUM ROĐENJA]", "Datum rođenja vlasnika lične karte"),
                new FieldDefinition("Mesto rođenja", "LIČNI PODACI", "CELIK_MESTO_RODJENJA", "[MESTO ROĐENJA]", "Mesto, opština i država rođenja"),
                new FieldDefinition("Pol", "LIČNI PODACI", "CELIK_POL", "[POL]", "Pol vlasnika lične karte (M ili Ž)"),

                // Prebivalište
                new FieldDefinition("Adresa prebivališta", "PREBIVALIŠTE", "CELIK_PREBIVALISTE", "[ADRESA PREBIVALIŠTA]", "Puna adresa prebivališta (mesto, opština, ulica)"),
                new FieldDefinition("Datum promene adrese", "PREBIVALIŠTE", "CELIK_DATUM_PROMENE_ADRESE", "[DATUM PROMENE ADRESE]", "Datum poslednje promene adrese prebivališta"),

                // Informacije o dokumentu
                new FieldDefinition("Organ izdavanja", "DOKUMENT", "CELIK_DOKUMENT_IZDAJE", "[ORGAN IZDAVANJA]", "Organ koji je izdao dokument (npr. MUP RS)"),
                new FieldDefinition("Broj dokumenta", "DOKUMENT", "CELIK_BROJ_DOKUMENTA", "[BROJ DOKUMENTA]", "Registarski broj lične karte"),
                new FieldDefinition("Datum izdavanja", "DOKUMENT", "CELIK_DATUM_IZDAVANJA", "[DATUM IZDAVANJA]", "Datum izdavanja lične karte"),
                new FieldDefinition("Važi do", "DOKUMENT", "CELIK_VAZI_DO", "[VAŽI DO]", "Datum do kada lična karta važi"),

                // Ostalo
                new FieldDefinition("Datum očitavanja", "OSTALO", "CELIK_DATUM_CITANJA", "[DATUM OČITAVANJA]", "Datum i vreme kada su podaci očitani sa lične karte")
            };
        }

        #endregion
    }
}
