// Stand-in for the phone-book device, not the device itself: on the serial port named by its one
// argument it answers each command line as ../shared/design.md says, keeping in memory the data
// lines written to it. dotnet run --project stubs/PhoneDevice -- PORT
using System;
using System.Collections.Generic;
using System.IO.Ports;

// An empty packet: length 8, "ABIT", 0x10 0x00 0x08, flags 7, no items.
const string EmptyPacket = "<1:1:008065066073084016000008007H>";

SerialPort port = new SerialPort(args[0], 115200);
port.NewLine = "\r\n";
port.Open();
List<string> phoneBook = new List<string>();
Console.WriteLine("device on " + args[0]);
while (true)
{
    string line = port.ReadLine();
    if (line.StartsWith("<1:4:"))
    {
        Console.WriteLine("updateTime: sending " + phoneBook.Count + " data lines");
        foreach (string stored in phoneBook.Count > 0 ? phoneBook : new List<string> { EmptyPacket })
        {
            port.WriteLine(stored);
        }
    }
    else if (line.StartsWith("<3:4:"))
    {
        // The command's subtype is packet byte 10, each byte being three digits after "<3:4:".
        string subtype = line.Substring(5 + 10 * 3, 3);
        if (subtype == "002")
        {
            phoneBook.Clear();
        }
        Console.WriteLine(subtype == "002" ? "deleteUserInfo: phone book emptied" : "deleteRegisterInfoExt");
        port.WriteLine(EmptyPacket);
    }
    else if (line.StartsWith("<1:1:"))
    {
        phoneBook.Add(line);
        Console.WriteLine("data line " + phoneBook.Count + " stored");
        port.WriteLine(EmptyPacket);
    }
    else
    {
        Console.WriteLine("ignored: " + line);
    }
}
