using System.Collections;
using System.Text;

// Rows in the layout that packData takes: 0 not sent, 1 Name, 2 Kana, 3 to 14 numbers and their
// types, 15 Memo, 16 Group, 17 Secret, 18 interval.
static class Rows
{
    static Rows()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    public static ArrayList Entry(string name, string kana, string memo, string group, int secret, params string[] numbersAndTypes)
    {
        ArrayList row = new ArrayList { 0, name, kana };
        for (int i = 0; i < 12; i++)
        {
            row.Add(i < numbersAndTypes.Length ? numbersAndTypes[i] : "");
        }
        row.Add(memo);
        row.Add(group);
        row.Add(secret);
        row.Add(0);
        return row;
    }

    // What parserData gives back for such a row: the group as an int, 0 for なし.
    public static object[] Parsed(ArrayList row)
    {
        object[] parsed = row.ToArray();
        parsed[16] = "なし".Equals(parsed[16]) ? 0 : int.Parse((string)parsed[16]);
        return parsed;
    }

    // 60 kanji (120 Shift-JIS bytes) and a 64-kanji memo (128 bytes): more than one packet holds.
    public static ArrayList LongJapaneseEntry()
    {
        return Entry(string.Concat(Enumerable.Repeat("山田太郎", 15)), "ﾔﾏﾀﾞ ﾀﾛｳ", new string('メ', 64), "3", 1,
            "0312345678", "HOME", "09011112222", "MOBILE", "100", "EXTENSION", "0120000000", "COMPANY", "0451234567", "OTHER", "*#p1", "HOME");
    }
}
