/*
 * Checks that SpSignatureInfo splits signature text into one signature per line and maps signature
 * modes to display text.
 */
using System.Linq;
using Xunit;

namespace Dao.Tests
{
    public class SpSignatureInfoTests
    {
        [Fact]
        public void SignaturesSplitOnSeparatorsOnePerLine()
        {
            // Commas, semicolons, full-width semicolons, line breaks and tabs split the text. The
            // space inside "C d" stays, empty pieces vanish, and null gives an empty string.
            Assert.Equal("A\nB\nC d\nE\nF", new SpSignatureInfo { Signatures = "A,B;；C d\r\n\tE,,F" }.Signatures);
            Assert.Equal("", new SpSignatureInfo { Signatures = null }.Signatures);
        }

        [Fact]
        public void SignatureModeText()
        {
            // Modes 0 to 3 each get their own text; 4 falls back to "--".
            Assert.Equal(new[] { "不校验签名", "校验后置签名", "校验前置签名", "混合校验签名", "--" },
                new[] { 0, 1, 2, 3, 4 }.Select(SpSignatureInfo.GetSignatureModeText));
        }
    }
}
