/*
 * Checks zetaespio's packet format without any port. packData turns rows into lines, parserData
 * decodes them back, checkABITDevice and checkEndSequence judge replies, and the command builders
 * are checked byte by byte through decodeData. The type conversions are tested under both an
 * English and a Japanese CurrentUICulture.
 */
using System.Collections;
using System.Globalization;
using zetaEspIO;
using Xunit;

public class ProtocolTests
{
    /// <summary>
    /// The same reply line that the PhoneDevice program sends.
    /// </summary>
    const string EmptyPacket = "<1:1:008065066073084016000008007H>";
    readonly zetaespio zeta = new zetaespio();

    /// <summary>
    /// Removes five characters from the front and two from the end of a decoded line, then turns
    /// each remaining char into its code; a 10-character line gives 3 values.
    /// </summary>
    static int[] Bytes(string decoded)
    {
        return decoded.Substring(5, decoded.Length - 7).Select(c => (int)c).ToArray();
    }

    [Fact]
    public void FullEntryTakesTwoPacketsWithTailAndEndFlags()
    {
        ArrayList row = Rows.LongJapaneseEntry();
        string[] lines = zeta.packData(new ArrayList { row });

        Assert.Equal(2, lines.Length);
        ArrayList first = zeta.parserData(lines[0].TrimEnd());
        ArrayList last = zeta.parserData(lines[1].TrimEnd());
        // Item 1 of a parsed packet is 0 for a packet that is not the last and 1 for the last one.
        Assert.Equal(0, first[1]);
        Assert.False(zeta.checkEndSequence(lines[0].TrimEnd()));
        Assert.Equal(1, last[1]);
        Assert.True(zeta.checkEndSequence(lines[1].TrimEnd()));

        // The memo no longer fits the first packet, so the second carries it alone.
        object[] expected = Rows.Parsed(row);
        object[] firstPart = ((ArrayList)first[0]).ToArray();
        // The memo is left out of the first packet, so the test copies it in from the second
        // packet before comparing the whole row.
        Assert.Equal("", firstPart[15]);
        firstPart[15] = ((ArrayList)last[0])[15];
        Assert.Equal(expected, firstPart);
    }

    [Fact]
    public void OneByteAndOverlongFieldsAreSent()
    {
        ArrayList row = Rows.Entry("A", "", "m", "なし", 0, "1", "OTHER");
        string[] lines = zeta.packData(new ArrayList { row });

        Assert.Single(lines);
        Assert.Equal(Rows.Parsed(row), ((ArrayList)zeta.parserData(lines[0].TrimEnd())[0]).ToArray());

        // A memo over the 244 bytes that one packet holds is cut after its last whole character.
        lines = zeta.packData(new ArrayList { Rows.Entry("A", "", "m" + new string('メ', 150), "なし", 0) });
        // 'メ' takes two Shift-JIS bytes: "m" plus 121 of them is 243 bytes, and one more would be
        // 245, over the 244 limit.
        Assert.Equal(2, lines.Length);
        Assert.Equal("m" + new string('メ', 121), ((ArrayList)zeta.parserData(lines[1].TrimEnd())[0])[15]);
    }

    [Fact]
    public void DeviceRepliesAreRecognised()
    {
        Assert.True(zeta.checkABITDevice(EmptyPacket));
        Assert.True(zeta.checkEndSequence(EmptyPacket));
        Assert.Empty((ArrayList)zeta.parserData(EmptyPacket)[0]);
        // Differs from EmptyPacket in one byte group only, and that is enough for it to be
        // rejected.
        Assert.False(zeta.checkABITDevice("<1:1:008065066073085016000008007H>"));
        Assert.False(zeta.checkABITDevice("OK"));
        Assert.False(zeta.checkABITDevice(""));
    }

    [Fact]
    public void CommandsDecodeToTheirItems()
    {
        string update = zeta.updateTime("20261214093000");
        Assert.StartsWith("<1:4:", update);
        Assert.EndsWith("H>\r\n", update);
        // A fixed header comes first, then the count 14 and the 14 characters of the time string.
        int[] expected = new[] { 25, 'A', 'B', 'I', 'T', 0x10, 0, 8, 7, 0x20, 0x01, 14 }
            .Concat("20261214093000".Select(c => (int)c)).ToArray();
        Assert.Equal(expected, Bytes(zeta.decodeData(update.TrimEnd())));

        string deleteUser = zeta.deleteUserInfoCmd();
        string deleteExt = zeta.deleteRegisterInfoExtCmd();
        Assert.StartsWith("<3:4:", deleteUser);
        // The two delete commands differ only at byte 10, 0x02 against 0x03, which is the byte the
        // PhoneDevice program reads as the subtype.
        Assert.Equal(new[] { 12, 'A', 'B', 'I', 'T', 0x10, 0, 8, 7, 0x20, 0x02, 1, 1 }, Bytes(zeta.decodeData(deleteUser.TrimEnd())));
        Assert.Equal(new[] { 12, 'A', 'B', 'I', 'T', 0x10, 0, 8, 7, 0x20, 0x03, 1, 1 }, Bytes(zeta.decodeData(deleteExt.TrimEnd())));
    }

    [Fact]
    public void TypesConvertInEnglishAndJapanese()
    {
        // The culture is restored in finally so that a failing assert does not change it for other
        // tests.
        CultureInfo before = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Assert.Equal(6, zeta.convertTypeStringtoByte("MOBILE"));
            // An empty type packs as 3, and in the other direction the unmapped value 9 gives "".
            Assert.Equal(3, zeta.convertTypeStringtoByte(""));
            Assert.Equal("COMPANY", zeta.convertInttoTypeString(7));
            Assert.Equal("", zeta.convertInttoTypeString(9));

            // In Japanese the row still carries English types; parserData gives Japanese labels.
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            Assert.Equal(5, zeta.convertTypeStringtoByte("EXTENSION"));
            Assert.Equal("携帯電話", zeta.convertInttoTypeString(6));
            string line = zeta.packData(new ArrayList { Rows.Entry("B", "", "", "なし", 0, "2", "HOME") })[0];
            ArrayList parsed = (ArrayList)zeta.parserData(line.TrimEnd())[0];
            Assert.Equal("自宅", parsed[4]);
            // A row read back in Japanese packs again as it came.
            Assert.Equal(line, zeta.packData(new ArrayList { parsed })[0]);
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
        }
    }
}
