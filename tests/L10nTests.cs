using System.Collections.Generic;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The in-game translation table filled from the "dictionary" of language/get_language_data or
    /// localize/dictionary.
    /// </summary>
    [TestFixture]
    public class L10nTests
    {
        [TearDown]
        public void Reset()
        {
            L10n.Initialize(new Dictionary<string, object>());
        }

        // Unknown keys (and an empty table, e.g. "dictionary":{}) show the Japanese key itself;
        // values are kept as text; Format translates the pattern first, then fills it; a new
        // dictionary replaces the old one.
        [Test]
        public void Lookup_FallsBackToKey_FormatTranslatesPattern()
        {
            L10n.Initialize(new Dictionary<string, object>());
            Assert.AreEqual("こ", L10n.Get("こ"));

            L10n.Initialize(TestData.Json(@"{""こ"":""pcs"",""枚"":""medals"",""{0}を{1}個"":""{1} x {0}"",""max"":15}"));
            Assert.AreEqual("pcs", L10n.Get("こ"));
            Assert.AreEqual("15", L10n.Get("max"));
            Assert.AreEqual("未翻訳", L10n.Get("未翻訳"));
            Assert.AreEqual("3 x bag", L10n.Format("{0}を{1}個", "bag", 3));
            Assert.AreEqual("medals", ItemType.UnitKindStr(ItemType.Kind.Medal));
            Assert.AreEqual("pt", ItemType.UnitKindStr((int)ItemType.Kind.Tension));

            L10n.Initialize(TestData.Json(@"{""枚"":""monedas""}"));
            Assert.AreEqual("こ", L10n.Get("こ"));
            Assert.AreEqual("monedas", L10n.Get("枚"));
        }
    }
}
