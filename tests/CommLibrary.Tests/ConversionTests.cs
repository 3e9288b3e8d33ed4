/*
 * Tests for the CommMsg and StringFunction conversion helpers, each test a set of exact
 * input-output pairs that fix the formats, padding and edge cases those helpers must keep.
 */
using Xunit;

namespace CommLibrary.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void HexAndBinaryStrings()
        {
            // The default call separates bytes with spaces and has no trailing one, false drops
            // the separators, and true adds a space after every byte. "101" shows that leading
            // zero bits are dropped across the whole array, and "ABC" gives one byte because the
            // lone last digit is ignored.
            byte[] data = CommMsg.HexStrToBytes("0A1BFF");
            Assert.Equal(new byte[] { 0x0A, 0x1B, 0xFF }, data);
            Assert.Equal("0A 1B FF", CommMsg.Bytes2HexStr(data));
            Assert.Equal("0A1BFF", CommMsg.Bytes2HexStr(data, false));
            Assert.Equal("0A 1B FF ", CommMsg.Bytes2HexStr(data, true));
            Assert.Equal("101", CommMsg.Bytes2BinStr(new byte[] { 0x00, 0x05 }));
            Assert.Equal(new byte[] { 0xAB }, CommMsg.HexStrToBytes("ABC"));
        }

        [Fact]
        public void BcdAndBinDecimal()
        {
            // Bin2Dec reads each hex digit as a decimal digit, so 0x1234 gives 1234. The string
            // overload zero-pads to the given width, and 0x1A throws because A is not a decimal
            // digit.
            Assert.Equal(42, CommMsg.BCD2DEC(0x42));
            Assert.Equal(0x42, CommMsg.DEC2BCD(42));
            Assert.Equal(1234, CommMsg.Bin2Dec(0x1234));
            Assert.Equal("05", CommMsg.Bin2Dec(0x05, 2));
            Assert.Throws<System.FormatException>(() => CommMsg.Bin2Dec(0x1A));
        }

        [Fact]
        public void ByteArraysAndStrings()
        {
            // The byte arrays are read low byte first, so { 0x34, 0x12 } gives 0x1234.
            // ByteArrayToString stops at the first zero byte. StringToByteArray pads with 0xFF up
            // to the length and cuts anything longer.
            Assert.Equal(0x1234, CommMsg.ByteArrayToInt(new byte[] { 0x34, 0x12 }, 0, 2));
            Assert.Equal(7, CommMsg.ByteArrayToInt(new byte[] { 0x05, 0x07 }, 1, 1));
            Assert.Equal("AB", CommMsg.ByteArrayToString(new byte[] { 0x41, 0x42, 0, 0x43 }));
            Assert.Equal("AB", CommMsg.ByteArrayToString(new byte[] { 0x41, 0x42, 0x43 }, 2));
            Assert.Equal("BC", CommMsg.ByteArrayToString(new byte[] { 0x41, 0x42, 0x43 }, 1, 2));
            Assert.Equal(new byte[] { 0x41, 0x42 }, CommMsg.StringToByteArray("AB"));
            Assert.Equal(new byte[] { 0x41, 0x42, 0xFF, 0xFF }, CommMsg.StringToByteArray("AB", 4));
            Assert.Equal(new byte[] { 0x41, 0x42 }, CommMsg.StringToByteArray("ABCD", 2));

            // The two-argument FillMemory fills from index 0, while the three-argument form starts
            // at index 3. Index 2 stays 0, which shows that neither call spills over.
            byte[] mem = new byte[5];
            CommMsg.FillMemory(mem, 2, 7);
            CommMsg.FillMemory(mem, 3, 2, 9);
            Assert.Equal(new byte[] { 7, 7, 0, 9, 9 }, mem);
        }

        [Fact]
        public void PosCountsPatternMatchesAndStringEnds()
        {
            // Only a case-insensitive match gives 2 for "xABxab". RightString gives the whole
            // string when the count is more than its length.
            Assert.Equal(2, CommMsg.Pos("ab", "xABxab"));
            Assert.Equal(1, CommMsg.Pos("aa", "aaa"));
            StringFunction f = new StringFunction();
            Assert.Equal("ab", f.LeftString("abcd", 2));
            Assert.Equal("cd", f.RightString("abcd", 2));
            Assert.Equal("abcd", f.RightString("abcd", 9));
        }
    }
}
