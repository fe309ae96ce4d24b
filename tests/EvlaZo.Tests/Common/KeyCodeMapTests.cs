/*
 * Checks KeyCodeMap's mapping in both directions between key names and numeric codes. Keyboard
 * keys use Windows virtual-key values and mouse buttons use negative codes. The tests also cover
 * how "A + B" combination text becomes codes and which strings count as whole numbers.
 */
using EvlaZo.Common;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class KeyCodeMapTests
    {
        [Fact]
        public void KeyNameMapsToVirtualKeyCodeAndBack()
        {
            // Shortcut settings cast the code to Windows Forms Keys: "F7" must be Keys.F7 (118).
            Assert.Equal(118, KeyCodeMap.getKeyCode("F7"));
            // The reverse lookup must give the same spelling that getKeyCode accepted.
            Assert.Equal("F7", KeyCodeMap.getKey(118));
            Assert.True(KeyCodeMap.isValidKey(118));
        }

        [Fact]
        public void NameLookupIgnoresCaseAndSpaces()
        {
            // Macro scripts pass names through FirstCharToUpper, which gives "Page up".
            Assert.Equal(0x21, KeyCodeMap.getKeyCode(" Page up "));
        }

        [Fact]
        public void UnknownNameIsMinusOneAndUnknownCodeHasNoName()
        {
            Assert.Equal(-1, KeyCodeMap.getKeyCode("NoSuchKey"));
            Assert.Equal(-1, KeyCodeMap.getKeyCode(""));
            // 0x07 has no entry, so getKey gives null and isValidKey gives false, while unknown
            // names give -1.
            Assert.Null(KeyCodeMap.getKey(0x07));
            Assert.False(KeyCodeMap.isValidKey(0x07));
        }

        [Fact]
        public void MouseButtonsMapToTheNegativeMouseCodes()
        {
            Assert.Equal(-334, KeyCodeMap.getKeyCode("side1"));
            // side1 is -334 and Side12 is -345, eleven further down, so the side buttons count
            // downwards from -334.
            Assert.Equal("Side12", KeyCodeMap.getKey(-345));
            Assert.Equal(-333, KeyCodeMap.getKeyCode("R&m"));
            // Without an application the shown text is the language key; it still maps back.
            string right = KeyCodeMap.getKey(-333);
            Assert.Equal("tg.game.control.mouse.right", right);
            Assert.Equal(-333, KeyCodeMap.getKeyCode(right));
        }

        [Fact]
        public void CombinationTextBecomesItsCodes()
        {
            // Each part of the combination is looked up on its own and the codes are joined with "
            // + "; an unknown part becomes -1 instead of failing the whole text, and empty input
            // gives an empty string.
            Assert.Equal("17 + 65", KeyCodeMap.GetMixKeyOrSingleKeyNum("Ctrl + A"));
            Assert.Equal("65", KeyCodeMap.GetMixKeyOrSingleKeyNum("A"));
            Assert.Equal("17 + -1", KeyCodeMap.GetMixKeyOrSingleKeyNum("Ctrl + NoSuchKey"));
            Assert.Equal(string.Empty, KeyCodeMap.GetMixKeyOrSingleKeyNum(""));
        }

        [Fact]
        public void OnlyWholeNumbersAreValidIntegers()
        {
            // Surrounding spaces are allowed, but a decimal point or null is not.
            Assert.True(KeyCodeMap.isValidInteger(" 42 "));
            Assert.False(KeyCodeMap.isValidInteger("1.5"));
            Assert.False(KeyCodeMap.isValidInteger(null));
        }
    }
}
