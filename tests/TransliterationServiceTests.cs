/*
 * Checks both transliteration directions on the full alphabet, on the digraph letters and on text
 * that must pass through unchanged.
 */
using CelikWordAddin.Services;
using Xunit;

namespace CelikWordAddin.Tests
{
    public class TransliterationServiceTests
    {
        [Fact]
        public void ToLatin_MapsAllLettersAndDigraphsByCase()
        {
            Assert.Equal("ABVGDĐEŽZIJKLLJMNNJOPRSTĆUFHCČDŽŠ abvgdđežzijklljmnnjoprstćufhcčdžš",
                TransliterationService.ToLatin("АБВГДЂЕЖЗИЈКЛЉМНЊОПРСТЋУФХЦЧЏШ абвгдђежзијклљмнњопрстћуфхцчџш"));
            Assert.Equal("Ljubica, Njegoš i Džinović", TransliterationService.ToLatin("Љубица, Његош и Џиновић"));
            // "ЉУБИЦА" is a whole upper-case word, so Љ becomes "LJ". "Љ." and "Њ" are one-letter
            // words, and IsUpperCaseWord needs at least two letters, so they give "Lj" and "Nj".
            Assert.Equal("LJUBICA Lj. Nj", TransliterationService.ToLatin("ЉУБИЦА Љ. Њ"));
            Assert.Equal("Ulica 5A, br. 12/3 (Q-x)!", TransliterationService.ToLatin("Улица 5А, бр. 12/3 (Q-x)!"));
        }

        [Fact]
        public void ToCyrillic_MapsAllLettersAndDigraphsInAnyCase()
        {
            Assert.Equal("АБВГДЂЕЖЗИЈКЛЉМНЊОПРСТЋУФХЦЧЏШ абвгдђежзијклљмнњопрстћуфхцчџш",
                TransliterationService.ToCyrillic("ABVGDĐEŽZIJKLLJMNNJOPRSTĆUFHCČDŽŠ abvgdđežzijklljmnnjoprstćufhcčdžš"));
            Assert.Equal("Љубица, Његош и Џиновић ЉУБИЦА", TransliterationService.ToCyrillic("Ljubica, Njegoš i Džinović LJUBICA"));
            // Q, w, x and y are not in the Latin table, and neither are digits or punctuation, so
            // they are copied unchanged.
            Assert.Equal("Улица 5А, бр. 12/3 (Qwxy)!", TransliterationService.ToCyrillic("Ulica 5A, br. 12/3 (Qwxy)!"));
        }
    }
}
