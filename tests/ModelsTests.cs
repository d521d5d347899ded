/*
 * Checks the four person slots of the shared CardDataCache and the category, category-filter and
 * tag lookups of FieldDefinitionService.
 */
using System;
using System.Linq;
using CelikWordAddin.Models;
using CelikWordAddin.Services;
using Xunit;

namespace CelikWordAddin.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void CardDataCache_KeepsCardsOfPersonsOneToFour()
        {
            CardDataCache cache = CardDataCache.Instance;
            // Instance is one object for the whole process, so it is cleared first and the test
            // does not depend on what other tests stored.
            cache.Clear();
            var card = new CardData { Ime = "Петар" };

            cache.SetCardData(1, card);
            cache.SetCardData(4, new CardData());
            Assert.Same(card, cache.GetCardData(1));
            Assert.True(cache.HasCardData(4));
            Assert.Null(cache.GetCardData(2));

            cache.ClearCardData(1);
            Assert.False(cache.HasCardData(1));
            Assert.True(cache.HasCardData(4));
            cache.Clear();
            Assert.False(cache.HasCardData(4));

            // Only slots 1 to 4 are valid; 0 and 5 must give ArgumentException on both set and
            // get.
            Assert.Throws<ArgumentException>(() => cache.SetCardData(0, card));
            Assert.Throws<ArgumentException>(() => cache.GetCardData(5));
        }

        [Fact]
        public void FieldDefinitionService_GroupsFieldsByCategoryAndTag()
        {
            // Categories must come in this order, and an unknown tag must give null, not throw.
            Assert.Equal(new[] { "LIČNI PODACI", "PREBIVALIŠTE", "DOKUMENT", "OSTALO" }, FieldDefinitionService.GetCategories());
            Assert.Equal(new[] { "CELIK_PREBIVALISTE", "CELIK_DATUM_PROMENE_ADRESE" },
                FieldDefinitionService.GetFieldsByCategory("PREBIVALIŠTE").Select(field => field.Tag));
            Assert.Equal("[JMBG]", FieldDefinitionService.GetFieldByTag("CELIK_JMBG").Placeholder);
            Assert.Null(FieldDefinitionService.GetFieldByTag("CELIK_NEPOSTOJI"));
        }
    }
}
