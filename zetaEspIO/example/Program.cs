// zetaespio's example: writes the entries given to the device's phone book, then reads it back.
// dotnet run --project zetaEspIO/example -- PORT [entry ...], each entry "Name,Kana,Number,Type"
using System;
using System.Collections;
using System.Text;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
zetaEspIO.zetaespio zeta = new zetaEspIO.zetaespio();
zeta.openPort(args[0]);
if (args.Length > 1)
{
    ArrayList rows = new ArrayList();
    for (int i = 1; i < args.Length; i++)
    {
        string[] entry = args[i].Split(',');
        rows.Add(new ArrayList { 0, entry[0], entry[1], entry[2], entry[3], "", "", "", "", "", "", "", "", "", "", "", "なし", 0, 0 });
    }
    Console.WriteLine(zeta.writeUserInfo(rows) ? "written" : "not the phone-book device");
}
ArrayList phoneBook = zeta.readUserInfo();
if (phoneBook == null)
{
    Console.WriteLine("not the phone-book device");
}
else
{
    foreach (ArrayList row in phoneBook)
    {
        Console.WriteLine(string.Join(",", row.ToArray()));
    }
}
zeta.closePort();
