using System;
using System.Text;

namespace CelikWordAddin.Services
{
    /// <summary>
    /// Transliteracija srpskog teksta iz ćirilice u latinicu (Gajica) i nazad.
    /// Znaci koji nisu slova srpske azbuke ili abecede ostaju nepromenjeni.
    /// </summary>
    public static class TransliterationService
    {
        /// <summary>
        /// Velika slova azbuke i njihov latinički par na istom indeksu.
        /// </summary>
        private const string Cyrillic = "АБВГДЂЕЖЗИЈКЛЉМНЊОПРСТЋУФХЦЧЏШ";

        private static readonly string[] Latin =
        {
            "A", "B", "V", "G", "D", "Đ", "E", "Ž", "Z", "I", "J", "K", "L", "Lj", "M",
            "N", "Nj", "O", "P", "R", "S", "T", "Ć", "U", "F", "H", "C", "Č", "Dž", "Š"
        };

        /// <summary>
        /// Prevodi ćirilicu u latinicu. Љ, Њ i Џ postaju Lj, Nj i Dž, a LJ, NJ i DŽ u reči
        /// napisanoj samo velikim slovima (npr. "ЉУБИЦА" daje "LJUBICA").
        /// </summary>
        public static string ToLatin(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                int index = Cyrillic.IndexOf(char.ToUpperInvariant(text[i]));
                if (index < 0)
                {
                    result.Append(text[i]);
                    continue;
                }

                string latin = Latin[index];
                if (char.IsLower(text[i]))
                    latin = latin.ToLowerInvariant();
                else if (latin.Length > 1 && IsUpperCaseWord(text, i))
                    latin = latin.ToUpperInvariant();
                result.Append(latin);
            }
            return result.ToString();
        }

        /// <summary>
        /// Prevodi latinicu u ćirilicu. Lj, Nj i Dž u bilo kom obliku slova postaju jedno slovo.
        /// </summary>
        public static string ToCyrillic(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                // Digraphs are tried before single letters, so "nj" is never read as "n" and "j".
                int length = 2;
                int index = IndexOfLatin(text, i, length);
                if (index < 0)
                    index = IndexOfLatin(text, i, --length);

                if (index < 0)
                {
                    result.Append(text[i]);
                    continue;
                }

                char cyrillic = Cyrillic[index];
                result.Append(char.IsLower(text[i]) ? char.ToLowerInvariant(cyrillic) : cyrillic);
                i += length - 1;
            }
            return result.ToString();
        }

        /// <summary>
        /// Indeks latiničkog slova (bez obzira na veličinu) koje počinje na poziciji, ili -1.
        /// </summary>
        private static int IndexOfLatin(string text, int position, int length)
        {
            if (position + length > text.Length)
                return -1;
            string letters = text.Substring(position, length);
            return Array.FindIndex(Latin, latin => string.Equals(latin, letters, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Da li je reč oko pozicije (bar dva slova) napisana samo velikim slovima.
        /// </summary>
        private static bool IsUpperCaseWord(string text, int position)
        {
            int start = position;
            while (start > 0 && char.IsLetter(text[start - 1]))
                start--;
            int end = position + 1;
            while (end < text.Length && char.IsLetter(text[end]))
                end++;

            for (int i = start; i < end; i++)
            {
                if (!char.IsUpper(text[i]))
                    return false;
            }
            return end - start > 1;
        }
    }
}
