/*
 * Tests the WL value wrappers. It covers how each wrapper converts from text, numbers, booleans,
 * dates and other wrappers, and the operators that mix them. It also covers comparisons, text
 * matching, cloning, and the CErreurWL codes raised for bad input or unsupported operations. Dates
 * and numbers convert through counts of milliseconds.
 */
using System;
using Xunit;

namespace WL.Tests
{
    public class ValueTests
    {
        static readonly DateTime s_dt = new DateTime(2024, 3, 5, 14, 7, 59, 123);

        [Fact]
        public void WrappersTakeTheirTypeFromEachSource()
        {
            Assert.Equal(12, new WDEntier("12").getInt());
            Assert.Equal(5L, new WDEntier(5L).getLong());
            // A double is truncated, so 3.9 gives 3; true gives 1, and as text it gives "1".
            Assert.Equal(3, new WDEntier(3.9).getInt());
            Assert.Equal(1, new WDEntier(true).getInt());
            Assert.Equal(2.5, new WDReel("2.5").getDouble());
            Assert.Equal("2.5", new WDChaine(2.5).getString());
            Assert.Equal("1", new WDChaine(true).ToString());
            Assert.True(new WDBooleen("1").getBoolean());
            Assert.False(new WDBooleen(0).getBoolean());
            // Dates print as eight digits of year, month and day, and times as four digits of
            // hours and minutes. Date-times add seconds and milliseconds for seventeen digits.
            Assert.Equal("20240305", new WDDate(s_dt).getString());
            Assert.Equal("1407", new WDHeure(s_dt).getString());
            Assert.Equal("20240305140759123", new WDDateHeure(s_dt).getString());
            Assert.Equal("20240305", new WDChaine(new WDDate(s_dt)).getString());
            Assert.Equal(1.25, new WDMonetaire(1.25).getDouble());
            Assert.Equal(7, new WDEntier(new WDChaine("7")).getInt());
            Assert.Equal(7, (int)(WDEntier)7);
            Assert.Equal("x", (string)(WDChaine)"x");
            Assert.Equal(0.5, (double)(WDReel)0.5);
            Assert.True((bool)(WDBooleen)true);
        }

        [Fact]
        public void NumbersAndDatesConvertByMillisecondsFrom1970()
        {
            // Default values sit at zero milliseconds. 90000000 ms is 25 hours, one day and one
            // hour past zero, and one day is 86400000 ms.
            Assert.Equal("19700101", new WDDate().getString());
            Assert.Equal("0000", new WDHeure().getString());
            Assert.Equal("19700102010000000", new WDDateHeure(90000000L).getString());
            Assert.Equal(86400000L, new WDDate("19700102").getLong());
        }

        [Fact]
        public void TextThatIsNoNumberRaises()
        {
            // Text that is no number raises with a nonzero code, and so does a four-digit date
            // text.
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDEntier("abc")).m_nCode);
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDChaine("abc").getInt()).m_nCode);
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDDate("2024")).m_nCode);
        }

        [Fact]
        public void ArithmeticKeepsTheLeftOperandsType()
        {
            // The result takes the left operand's type: string plus integer concatenates, and
            // integer 7 divided by "2" gives 3 where a real gives 3.5.
            WDObjet clSomme = new WDEntier("12").opPlus(new WDEntier(30));
            Assert.IsType<WDEntier>(clSomme);
            Assert.Equal(42, clSomme.getInt());
            Assert.Equal("ab5", new WDChaine("ab").opPlus(new WDEntier(5)).getString());
            Assert.Equal(12, new WDEntier(5).opPlus("7").getInt());
            Assert.Equal(3.5, new WDReel(7).opDiv("2").getDouble());
            Assert.Equal(3, new WDEntier(7).opDiv("2").getInt());
            Assert.Equal(-1, new WDEntier(2).opMoins(new WDEntier(3)).getInt());
            Assert.Equal(7.5, new WDReel(2.5).opMult("3").getDouble());
            Assert.Equal(1, new WDEntier(7).opMod("3").getInt());
            Assert.Equal("-5", new WDChaine("5").opMoinsUnaire().getString());
        }

        [Fact]
        public void IncrementAndDecrementChangeTheValueInPlace()
        {
            WDEntier clEntier = new WDEntier(3);
            Assert.Equal("3", clEntier.getString());
            // opInc returns the same object, changed in place, so chained calls go on working on
            // it: 4 decremented twice is 2.
            Assert.Same(clEntier, clEntier.opInc());
            Assert.Equal("4", clEntier.getString());
            Assert.Equal(2, clEntier.opDec().opDec().getInt());
        }

        [Fact]
        public void EngineErrorsRaise()
        {
            // Division by zero, modulo by zero, a non-number operand and overflow past
            // int.MaxValue all raise.
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDEntier(1).opDiv(new WDEntier(0))).m_nCode);
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDReel(1).opMod("0")).m_nCode);
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDEntier(1).opMoins("abc")).m_nCode);
            Assert.NotEqual(0, Assert.Throws<CErreurWL>(() => new WDEntier(int.MaxValue).opPlus("1")).m_nCode);
        }

        [Fact]
        public void ComparisonsConvertTheRightOperandToTheLeftsType()
        {
            WDEntier clDix = new WDEntier(10);
            // The right operand is converted to the left's type before comparing, so 10.7 taken as
            // an integer becomes 10 and 10 >= 10.7 holds.
            Assert.True(clDix.opSup("9"));
            Assert.True(clDix.opSupEgal(new WDReel(10.7)));
            Assert.True(clDix.opInf("11"));
            Assert.True(clDix.opInfEgal("10"));
            Assert.True(clDix.opEgal(new WDChaine("10")));
            Assert.True(clDix.opDiff("11"));
            // Text compares by character, so "10" sorts before "9" and capital "B" before "a".
            Assert.True(new WDChaine("10").opInf("9"));
            Assert.True(new WDChaine("B").opInf("a"));
            Assert.True(new WDDate(s_dt).opEgal(new WDDateHeure(s_dt)));
            // Equals also requires the same wrapper type, so integer 10 does not equal real 10
            // even though opEgal accepts other types.
            Assert.True(clDix.Equals(new WDEntier(10)));
            Assert.False(clDix.Equals(new WDReel(10)));
            Assert.True(new WDChaine("x").Equals("x"));
            // A right operand that cannot convert to the left's type raises.
            Assert.Throws<CErreurWL>(() => clDix.opEgal("x"));
        }

        [Fact]
        public void TextComparisons()
        {
            // Prefix matching is case-sensitive and also works on a number's text.
            Assert.True(new WDChaine("abcdef").opCommencePar("abc"));
            Assert.False(new WDChaine("abcdef").opCommencePar("ABC"));
            Assert.True(new WDEntier(123).opCommencePar("12"));
            // opEgalSouple ignores case and outer spaces but not inner punctuation.
            // opEgalTresSouple also drops the hyphen and inner space, so "a-b c" matches "ABC" but
            // not "abd".
            Assert.True(new WDChaine(" Abc ").opEgalSouple("abc"));
            Assert.False(new WDChaine("a-b c").opEgalSouple("ABC"));
            Assert.True(new WDChaine("a-b c").opEgalTresSouple("ABC"));
            Assert.False(new WDChaine("a-b c").opEgalTresSouple("abd"));
        }

        [Fact]
        public void ClonesAreIndependent()
        {
            WDEntier clSource = new WDEntier(5);
            WDValue clClone = clSource.pclGetCloneValue();
            Assert.IsType<WDEntier>(clClone);
            // The clone is a separate WDEntier: incrementing and setting it leave the source at 5.
            // Unary minus returns a new value instead of changing its operand.
            Assert.Equal("6", clClone.opInc().getString());
            clClone.setValeur("9");
            Assert.Equal(5, clSource.getInt());
            Assert.Equal("9", clClone.getString());
            Assert.Equal(-5, clSource.opMoinsUnaire().getInt());
            Assert.Equal(5, clSource.getInt());
        }

        [Fact]
        public void UnsupportedOperationsRaise200019()
        {
            // Unsupported operations raise 200019, and that includes opPlus with a raw int, even
            // though a numeric text is accepted.
            Assert.Equal(200019, Assert.Throws<CErreurWL>(() => new WDObjet().getInt()).m_nCode);
            Assert.Equal(200019, Assert.Throws<CErreurWL>(() => new WDObjet().pclGetClone()).m_nCode);
            Assert.Equal(200019, Assert.Throws<CErreurWL>(() => new WDClasse().opPlus("x")).m_nCode);
            Assert.Equal(200019, Assert.Throws<CErreurWL>(() => new WDEntier(1).opPlus(1)).m_nCode);
        }
    }
}
