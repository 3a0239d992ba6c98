/*
 * Reads and replaces a serial-attached device's phone book over a line-based text protocol. Each
 * outgoing frame is first built as a string of chars: a length char, the marker text, header
 * chars, then items. endcodeData turns every char into three decimal digits, and the result is
 * wrapped in a "<...H>" line ending in CR LF. Incoming lines take the reverse path through
 * decodeData, which leaves the payload starting at index 5. readUserInfo sends a time update, then
 * feeds each reply to parserData and merges partial entries until checkEndSequence sees the end
 * bit. writeUserInfo sends two delete frames and then the packets packData builds from the same
 * 19-column row layout parserData produces, and both calls need openPort to have set up the shared
 * _serialPort first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace zetaEspIO
{
    /// <summary>
    /// Every method that talks to the device writes a line and then blocks on ReadLine for the
    /// reply, with no locking, so calls on one instance must not overlap.
    /// </summary>
    public class zetaespio
    {
        /// <summary>
        /// Set by openPort and null until then; readUserInfo and writeUserInfo use it without a
        /// check, so openPort must run before them.
        /// </summary>
        SerialPort _serialPort;

        /// <summary>
        /// English labels; index i lines up with typePhoneStringJP[i] and typePhoneValue[i], so the
        /// three arrays must keep the same order.
        /// </summary>
        private string[] typePhoneStringDefault = new string[] { "OTHER", "HOME", "EXTENSION", "MOBILE", "COMPANY"};
        /// <summary>
        /// Japanese labels, used in place of the English ones whenever isLanguageJP is true,
        /// including the type columns parserData fills.
        /// </summary>
        private string[] typePhoneStringJP = new string[] { "その他", "自宅", "内線", "携帯電話", "会社" };
        /// <summary>
        /// Subtype bytes 3 to 7 for the five labels; the sixth entry, 0, has no label in either
        /// string array.
        /// </summary>
        private byte[] typePhoneValue = new byte[] { 0x03, 0x04, 0x05, 0x06, 0x07 , 0x0};
        /// <summary>
        /// get all port on system
        /// </summary>
        /// <returns>array string</returns>
        public string[] ScanAllPort()
        {
            // Returns the port names the OS reports, with no check that a device answers on any of
            // them; checkABITDevice on a reply is what confirms that.
            return SerialPort.GetPortNames();
        }
        /// <summary>
        /// open port to ABIT device
        /// </summary>
        /// <param name="portName"></param>
        public void openPort(string portName)
        {
            // Only the baud rate is set; SerialPort's defaults (8 data bits, no parity, one stop
            // bit) apply to the rest.
            _serialPort = new SerialPort(portName, 115200);
            // ReadLine splits replies on CR LF and strips it, which is why decodeData only has to
            // drop the trailing '>'; outgoing frames carry their own CR LF because they go through
            // Write.
            _serialPort.NewLine = "\r\n";
            // Any ReadLine that waits more than 3 s throws TimeoutException, and neither
            // readUserInfo nor writeUserInfo catches it, so a silent device ends those calls with
            // that exception.
            _serialPort.ReadTimeout = 3000;
            _serialPort.WriteTimeout = 3000;
            _serialPort.Open();
        }
        public void closePort()
        {
            // Does nothing if openPort was never called or the port is already closed.
            if (_serialPort != null && _serialPort.IsOpen)
            {
                _serialPort.Close();
            }
        }
        /// <summary>
        /// read phone book from ABIT device; null when the reply is not from ABIT device
        /// </summary>
        /// <returns>rows in the packData layout</returns>
        public ArrayList readUserInfo()
        {
            // Each finished entry is one 19-slot ArrayList from parserData, possibly merged from
            // several packets.
            ArrayList rows = new ArrayList();
            ArrayList row = null;
            // Drops stale input, so the first ReadLine gets the reply to the time update written
            // next and not leftover bytes.
            _serialPort.DiscardInBuffer();
            // The reply read right after this write is both checked for the marker and parsed as
            // the first data packet.
            _serialPort.Write(updateTime(DateTime.Now.ToString("yyyyMMddHHmmss")));
            string line = _serialPort.ReadLine();
            // A reply of 20 chars or fewer, or one without the marker digits, makes the whole call
            // return null instead of an empty list.
            if (!checkABITDevice(line))
            {
                return null;
            }
            while (true)
            {
                // result[0] is the record, which is empty when the packet had no items, and
                // result[1] is the boxed tail bit.
                ArrayList result = parserData(line);
                ArrayList record = (ArrayList)result[0];
                // An entry may come in several packets: later parts fill the slots they carry.
                if (record.Count > 0)
                {
                    if (row == null)
                    {
                        // The first packet of an entry supplies slot 0 and all defaults; later
                        // packets cannot change slot 0 because the merge starts at 1.
                        row = record;
                    }
                    else
                    {
                        for (int i = 1; i < record.Count; i++)
                        {
                            // Empty strings keep the earlier value. The int slots 16 to 18 never
                            // equal "", so any later packet with a status item replaces them.
                            // Phone slots restart at 3 in every parserData call, so phones in a
                            // later packet overwrite slots 3 onward of the merged row.
                            if (!"".Equals(record[i]))
                            {
                                row[i] = record[i];
                            }
                        }
                    }
                    // A set tail bit closes the entry. An entry still open when the end bit
                    // arrives is not added to rows.
                    if ((int)result[1] == 1) //DataTailFlag
                    {
                        rows.Add(row);
                        row = null;
                    }
                }
                // Checked after parsing, so the items of the final packet are still merged and
                // stored.
                if (checkEndSequence(line))
                {
                    break;
                }
                line = _serialPort.ReadLine();
            }
            // Entries appear in the order their tail packets arrived.
            return rows;
        }
        /// <summary>
        /// replace phone book of ABIT device
        /// </summary>
        /// <param name="rows">rows in the packData layout</param>
        /// <returns>true when every reply is from ABIT device</returns>
        public bool writeUserInfo(ArrayList rows)
        {
            // All frames are built before anything is sent, so a packing error such as a non-int
            // in column 17 or 18 throws with nothing written to the port.
            List<string> lines = new List<string>();
            // The two delete frames go first and lines are written in list order, so the clearing
            // commands reach the device before any entry packet.
            lines.Add(deleteUserInfoCmd());
            lines.Add(deleteRegisterInfoExtCmd());
            lines.AddRange(packData(rows));
            bool replyOk = true;
            foreach (string line in lines)
            {
                // One Write and one ReadLine per frame, so the device must answer every line, each
                // data packet included, within the 3 s read timeout.
                _serialPort.Write(line);
                if (!checkABITDevice(_serialPort.ReadLine()))
                {
                    // A bad reply does not stop the loop: the remaining frames are still sent, and
                    // only the return value turns false.
                    replyOk = false;
                }
            }
            return replyOk;
        }
        /// <summary>
        /// check string data handsake ok
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool checkABITDevice(string data)
        {
            // The length must exceed 20 so that Substring(8, 12) stays in range, since 8 + 12 =
            // 20.
            if (data.Length > 20)
            {
                // Offset 8 skips the 5-char prefix and the three digits of the length char. The 12
                // digits then cover the next four encoded chars, where frames built here put the
                // marker text.
                string TargetSubstring = data.Substring(8 , 12);
                if ("065066073084".Equals(TargetSubstring))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// if language is japan return true , else return false
        /// </summary>
        /// <returns></returns>
        public bool isLanguageJP()
        {
            // Only the exact culture name "ja-JP" matches; the neutral "ja" culture and every
            // other culture get the English labels.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString().Equals("ja-JP"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// decode data from string to string (before send and after read)
        /// </summary>
        /// <param name="data"></param>
        /// <returns>string DecodeString</returns>
        public string decodeData(string data)
        {
            // Any input under 6 chars gives "", and callers that index into the result then throw
            // IndexOutOfRangeException.
            if (data.Length < 6)
            {
                return "";
            }
            // Drops the 5-char prefix and the last char. For a line ending in "H>" with CR LF
            // already removed, what is left is the digits plus the trailing 'H'.
            string DecodeString = data.Substring(5, data.Length - 6);
            List<char> decodeByteData=new List<char>();
            string strData;
            // Integer division ignores that trailing 'H': 12 digits plus 'H' has length 13, and 13
            // / 3 = 4 chars are read. Each three-digit group becomes one char, so "012" gives char
            // 12.
            for (int i=0;i< DecodeString.Length/3;i++)
            {
                decodeByteData.Add((char)Int32.Parse(DecodeString.Substring(i * 3, 3)));
            }
            strData = string.Join("",decodeByteData.ToArray());
            // Adds back a 5-char prefix so the first payload char sits at index 5, the offset
            // checkEndSequence and parserData start from; the prefix text itself is never read.
            strData = "<1:1:" + strData + "h>";
            return strData;
        }
        /// <summary>
        /// encode data from string to string
        /// </summary>
        /// <param name="data"></param>
        /// <returns>string EncodeString</returns>
        public string endcodeData(string data)
        {
            // Built by repeated concatenation, one three-digit group per input char.
            string EncodeString = "";
            for (int i=0;i< data.Length;i++)
            {
                // Zero-pads to three digits, so char 0x0C becomes "012" and 0x00 becomes "000".
                // The frames built in this class hold only chars 0 to 255, so every char fits in
                // three digits.
                EncodeString += string.Format("{0:000}", (int)data[i]);
            }
            return EncodeString;
        }
        /// <summary>
        /// check return last packet
        /// </summary>
        /// <param name="data"></param>
        /// <returns>boolean</returns>
        public bool checkEndSequence(string data)
        {
            // In the decoded text the size char is at index 5, the marker at 6 to 9, three header
            // chars at 10 to 12 and the flag char at 13.
            data= decodeData(data);
            int index = 5;
            // Bit 0 of the flag char is the PacketEndFlag, which packData sets only on the last
            // packet of the last row.
            if ((data[index + 8] & 0x01) == 1)
            {
                return true;
            }
            return false;
        }
        public string deleteUserInfoCmd()
        {
            string CmdString = "";
            // The length char counts the 12 chars after it: four marker chars, four header bytes
            // and four command bytes.
            CmdString += (char)(0x0C);
            CmdString += "ABIT";
            CmdString += (char)(0x10);
            CmdString += (char)(0x00);
            CmdString += (char)(0x08);
            CmdString += (char)(0x07);
            CmdString += (char)(0x20);
            // This is the only byte that differs from deleteRegisterInfoExtCmd, which puts 0x03
            // here.
            CmdString += (char)(0x02);
            CmdString += (char)(0x01);
            CmdString += (char)(0x01);
            CmdString = endcodeData(CmdString);
            // Sent with Write, so the CR LF has to be part of the string.
            CmdString = "<3:4:" + CmdString + "H>\r\n";
            return CmdString;
        }
        public string deleteRegisterInfoExtCmd()
        {
            string CmdString = "";
            CmdString += (char)(0x0C);
            CmdString += "ABIT";
            CmdString += (char)(0x10);
            CmdString += (char)(0x00);
            CmdString += (char)(0x08);
            CmdString += (char)(0x07);
            CmdString += (char)(0x20);
            // Differs from deleteUserInfoCmd only in this byte.
            CmdString += (char)(0x03);
            CmdString += (char)(0x01);
            CmdString += (char)(0x01);
            CmdString = endcodeData(CmdString);
            CmdString = "<3:4:" + CmdString + "H>\r\n";
            return CmdString;
        }
        public byte convertTypeStringtoByte(string type)
        {
            // Fallback subtype when no label matches, including for an empty type string.
            byte TypeByte = 3;
            string[] typePhoneString;
            if (isLanguageJP())
            {
                typePhoneString = typePhoneStringJP;
                // Skipped for "" and for labels already in the Japanese list. For any other label,
                // IndexOf on the English list gives its position, or -1 when it is not there.
                if (!type.Equals("") && Array.IndexOf(typePhoneStringJP, type) < 0)
                {
                    // In Japanese UI an English label is mapped to its Japanese equivalent first and
                    // a Japanese one, as parserData gives, is kept; an unknown label throws.
                    type = typePhoneStringJP[Array.IndexOf(typePhoneStringDefault, type)];
                }
            }
            else
            {
                // No mapping happens outside the Japanese UI, so a Japanese label read earlier
                // under a Japanese UI matches nothing here and falls back to 3.
                typePhoneString = typePhoneStringDefault;
            }

            // Compares against all five labels without breaking; since the labels are distinct, at
            // most one matches.
            for (int i = 0; i < typePhoneString.Length; i++)
            {
                if (typePhoneString[i].Equals(type))
                {
                    TypeByte = typePhoneValue[i];
                }
            }
            return TypeByte;
        }
        public string convertInttoTypeString(int type)
        {
            string typeString = "";
            string[] typePhoneString;
            if (isLanguageJP())
            {
                typePhoneString = typePhoneStringJP;
            }
            else
            {
                typePhoneString = typePhoneStringDefault;
            }

            // Loops over all six values. parserData passes only 3 to 7, which match the first five
            // entries and so stay within the five labels.
            for (int i = 0; i < typePhoneValue.Length; i++)
            {
                if (typePhoneValue[i]==type)
                {
                    return typePhoneString[i];
                }
            }
            // Returned for any value not found in the table.
            return typeString;
        }
        /// <summary>
        /// set time ABIT
        /// </summary>
        /// <param name="time">yyyyMMddhhmmss</param>
        /// <returns></returns>
        public string updateTime(string time)
        {
            List<byte> packData = new List<byte>();
            // The item is 0x20, 0x01, a length byte, then the digits of the time.
            byte date = 0x20;
            byte deviceInfo = 0x01;

            packData.Add(date);
            packData.Add(deviceInfo);
            // For the 14-char "yyyyMMddHHmmss" string that readUserInfo passes, this byte is 14.
            packData.Add((byte)time.Length);
            // Each digit is one byte in single-byte encodings, so the length byte added before them
            // matches the bytes added.
            foreach (byte b in System.Text.Encoding.Default.GetBytes(time))
            {
                packData.Add(b);
            }
            string dataString = "";
            // The length char counts everything after it: 4 marker chars, 4 header chars and the
            // item. With 14 digits the item is 2 + 1 + 14 = 17 bytes, so this char is 25.
            dataString += (char)(packData.Count + 8);
            dataString += "ABIT";
            dataString += (char)(0x10);
            dataString += (char)(0x00);
            dataString += (char)(0x08);
            dataString += (char)(0x07);
            // For a 14-digit time every item byte is below 0x80, so an ASCII-compatible default
            // encoding turns each byte back into exactly one char before endcodeData.
            dataString += System.Text.Encoding.Default.GetString(packData.ToArray());
            dataString = endcodeData(dataString);
            dataString = "<1:4:" + dataString + "H>\r\n";
            return dataString;
        }
        /// <summary>
        /// packdata
        /// </summary>
        /// <param name="rowDatas"></param>
        /// <returns></returns>
        public string[] packData(ArrayList rowDatas)
        {
            // Collects the finished lines of all rows in order. packetCount counts packets across
            // all rows and drives DataNum.
            ArrayList packDatas = new ArrayList();
            string[] sendingData ;

            int packetCount = 0;
            for (int i = 0; i < rowDatas.Count; i++)
            {
                // Rows use the layout parserData builds: 1 name, 2 kana, odd columns 3 to 13 phone
                // numbers with their type labels in 4 to 14, 15 memo, 16 group, 17 secret flag, 18
                // schedule. Column 0 is never read.
                ArrayList rowData = (ArrayList)rowDatas[i];
                ArrayList records = new ArrayList();
                // All phone items of a row are gathered here and added to records as one unit at
                // column 13, so they always travel in the same packet.
                List<byte> phoneRecord = new List<byte>();
                for (int j = 1; j < rowData.Count; j++)
                {
                    List<byte> record = new List<byte>();
                    string dataString = rowData[j].ToString();
                    // Name, kana and memo hold at most 244 Shift-JIS bytes, what one packet carries
                    // (244 + 3 + 8 = 255 fits the length bytes); longer text is cut by whole chars.
                    while ((j < 3 || j == 15) && System.Text.Encoding.GetEncoding("shift-jis").GetByteCount(dataString) > 244)
                    {
                        dataString = dataString.Substring(0, dataString.Length - 1);
                    }

                    byte dataType = 0x00;
                    byte dataSubType = 0x00;
                    string newData = "";
                    switch (j)
                    {
                        // These columns hold a type label, the secret flag or the schedule.
                        // Another case reads them through j + 1 or j + 2, so they produce no item
                        // of their own.
                        case 4:
                        case 6:
                        case 8:
                        case 10:
                        case 12:
                        case 14:
                        case 17:
                        case 18:
                            continue;
                        default:
                            break;

                        case 1:
                            {
                                dataType = 0x01;
                                dataSubType = 0x01;
                                newData = "";
                                // Each Shift-JIS byte is stored as one char of the same value, so
                                // the later (byte)c cast writes the exact bytes.
                                foreach (byte b in System.Text.Encoding.GetEncoding("shift-jis").GetBytes(dataString))
                                {
                                    newData += System.Convert.ToChar(b);
                                }
                                dataString = newData;
                                break;
                            }
                        case 2:
                            {
                                dataType = 0x01;
                                dataSubType = 0x02;
                                newData = "";
                                foreach (byte b in System.Text.Encoding.GetEncoding("shift-jis").GetBytes(dataString))
                                {
                                    newData += System.Convert.ToChar(b);
                                }
                                dataString = newData;
                                break;
                            }
                        case 3:
                            {
                                dataType = 0x01;
                                // The subtype carries the phone type, taken from the label in the
                                // next column through convertTypeStringtoByte.
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                // A zero char leads every phone item; parserData skips item char 0
                                // when reading a phone back.
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 5:
                            {
                                dataType = 0x01;
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 7:
                            {
                                dataType = 0x01;
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 9:
                            {
                                dataType = 0x01;
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 11:
                            {
                                dataType = 0x01;
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 13:
                            {
                                dataType = 0x01;
                                dataSubType = convertTypeStringtoByte(rowData[j + 1].ToString());
                                dataString = '\0' + dataString;//add first byte zero
                                break;
                            }
                        case 15:
                            {
                                dataType = 0x01;
                                dataSubType = 0x08;
                                newData = "";
                                foreach (byte b in System.Text.Encoding.GetEncoding("shift-jis").GetBytes(dataString))
                                {
                                    newData += System.Convert.ToChar(b);
                                }
                                dataString = newData;
                                break;
                            }
                        case 16:
                            {
                                dataType = 0x00;
                                dataSubType = 0x01;
                                newData = "";
                                // The secret flag is read from column j+1 and the schedule from
                                // column j+2; both must be boxed ints or the cast throws. Columns
                                // 17 and 18 are skipped in the loop for this reason.
                                int secret = (int)rowData[j + 1];
                                int group;
                                // The literal "なし" gives group 0. Any other text must parse as an
                                // int or Int32.Parse throws; an int group from parserData works
                                // because ToString gives its digits.
                                if ("なし".Equals(dataString))
                                {
                                    group = 0;
                                }
                                else
                                {
                                     group = Int32.Parse(dataString);
                                }
                                int schedule = (int)rowData[j + 2];
                                // Layout: secret in bit 7 and above, group in bits 2 to 6 (masked
                                // to five bits), schedule in bits 0 to 1. For example secret 1,
                                // group 3, schedule 2 gives 128 | 12 | 2 = 142. parserData and readGroup
                                // split it back the same way.
                                secret <<= 7;
                                secret |= ((group<<2)&0x7C);
                                secret |= schedule;
                                // Only secret 0 or 1 and schedule 0 to 3 keep the three fields
                                // apart, because the later (byte) cast keeps just the low 8 bits
                                // of this char.
                                newData += (char)secret;
                                dataString = newData;
                                break;
                            }
                    }
                    // Name, kana and memo become their own record only when non-empty. Column 16
                    // is the only column above 15 that reaches here, and its status item is always
                    // one char long.
                    if ((dataString.Length > 0 && (j < 3 || j == 15))
                        || (j > 15 && dataString.Length > 0))
                    {
                        //add to data last 3 record
                        record.Add(dataType);
                        record.Add(dataSubType);
                        record.Add((byte)dataString.Length);
                        foreach (char c in dataString)
                        {
                            record.Add((byte)c);
                        }
                        records.Add(record);
                    }
                    else if (dataString.Length > 1 && j > 2 && j < 14)
                    {
                        //TEL data zone
                        phoneRecord.Add(dataType);
                        phoneRecord.Add(dataSubType);
                        // Console output for each phone added; it has no effect on the packet.
                        Console.WriteLine("lsb added: " + dataSubType.ToString());
                        phoneRecord.Add((byte)dataString.Length);
                        foreach (char c in dataString)
                        {
                            phoneRecord.Add((byte)c);
                        }
                    }
                    // Runs for column 13 even when no phone was added, so records can hold an
                    // empty list that occupies or joins a packet slot without adding bytes.
                    if (j == 13)
                    {
                        //add phone zone to records
                        records.Add(phoneRecord);
                    }
                }

                // When records are joined the body stays below 247 bytes. A record placed into an
                // empty slot is taken whole, so a 244-byte name plus its 3 header bytes gives a
                // 247-byte body.
                int maxPacketLength = 247; //max packet length can set 
                // At most four packets per row. Each record goes into the first slot that is empty
                // or still has room, and a record that fits none of the four is not placed.
                List<byte>[] packetData = new List<byte>[4];//fix packet(data unit is 4)  4 * 247 bytes

                foreach (List<byte> record in records)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        if (packetData[k] == null)
                        {
                            // The record list itself becomes the packet buffer, and later records
                            // are appended into it.
                            packetData[k] = record;
                            break;
                        }
                        else if (packetData[k].Count + record.Count < maxPacketLength)
                        {
                            packetData[k].AddRange(record);
                            break;
                        }
                    }
                }
                // records is reused to hold the filled packets, in slot order.
                records.Clear();
                foreach (List<byte> r in packetData)
                {
                    if (r != null)
                    {
                        records.Add(r);
                        packetCount++;
                    }
                }
                for (int u = 0; u < records.Count; u++)
                {
                    string packetLine = "";
                    // The length char is the body size plus 8: four marker chars, three header
                    // chars and the flag char that follows.
                    packetLine += (char)((records[u] as List<byte>).Count + 8);
                    packetLine += "ABIT";
                    packetLine += (char)(0x10);
                    packetLine += (char)(0x00);
                    packetLine += (char)(0x08);

                    char DataNum = '0';
                    char DataTailFlag = '0';
                    char PacketEndFlag = '0';
                    // DataNum alternates from packet to packet across all rows, because packetCount
                    // counts every packet built so far. The first packet of the whole call gets 1, the
                    // second gets 0, and so on.
                    if (((packetCount - records.Count + u + 1) % 2) == 0)
                    {
                        DataNum = '0';
                    }
                    else
                    {
                        DataNum = '1';
                    }
                    // DataTailFlag marks the last packet of this row; readUserInfo uses it to
                    // close an entry.
                    if (u == records.Count - 1)
                    {
                        DataTailFlag = '1';
                    }
                    else
                    {
                        DataTailFlag = '0';
                    }
                    // Set only on the final packet of the final row; checkEndSequence reads it to
                    // stop reading.
                    if (u == records.Count - 1 && (i == (rowDatas.Count - 1)))
                    {
                        PacketEndFlag = '1';
                    }
                    else
                    {
                        PacketEndFlag = '0';
                    }
                    // The three flags form a binary string, with DataNum as bit 2, DataTailFlag as
                    // bit 1 and PacketEndFlag as bit 0. For example "110" gives 6, a tail packet
                    // that is not the end.
                    char PacketFlag = (char)Convert.ToInt32(DataNum.ToString() + DataTailFlag.ToString() + PacketEndFlag.ToString(), 2);

                    packetLine += PacketFlag;
                    foreach (byte b in records[u] as List<byte>)
                    {
                        packetLine += (char)b;
                    }
                    // The whole frame, length char included, is turned into digits.
                    packetLine = endcodeData(packetLine);
                    packetLine = "<1:1:" + packetLine + "H>\r\n";
                    packDatas.Add(packetLine);
                }
            }
            // An empty rowDatas gives an empty array, and writeUserInfo then sends only the two
            // delete frames.
            sendingData = packDatas.ToArray(typeof(string)) as string[];
            return sendingData;
        }
        /// <summary>
        /// parser data from ABIT device
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ArrayList parserData(string data)
        {
            // decodeData puts a prefix back, so the size char lands at index 5.
            data = decodeData(data);
            int index = 5;
            // The size byte counts the payload plus 8 header bytes, so once the 8 are taken off
            // below dataSize is the number of item bytes.
            int dataSize = data[index];
            // Bit 1 of the flag byte.
            int dataTailFlag = data[index + 8] >> 1 & 1;
            // Items start after the size char, four marker chars, three header chars and the flag
            // char: 5 + 9 = 14.
            int indexData = index + 9;
            dataSize -= 8; // minus command+length+info
            // Slot 0 is an int 0 and the other slots are empty strings. Slots this packet does not
            // carry stay "", so the merge in readUserInfo skips them.
            ArrayList record = new ArrayList() { 0, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            // Phones fill slots 3/4, 5/6 and so on in the order they arrive, not by subtype; six
            // phones fill slots 3 to 14.
            int userNum = 3;//for index data offset
            if (dataSize == 0) //num =0
            {
                // A packet with no items returns an empty list, and readUserInfo skips it together
                // with its tail flag.
                record.Clear();
            }
            while (dataSize > 0)
            {
                // Only the low four bits of the type and subtype bytes are used.
                int numberType = data[indexData] & 0xf;
                int subnumberType = data[indexData + 1] & 0xf;
                // Each item is a type byte, a subtype byte, a length byte, then that many bytes,
                // read one decoded char per byte.
                int itemLength = data[indexData + 2];
                string itemData = "";
                for (int i = 0; i < itemLength; i++)
                {
                    itemData += (char)data[indexData + 3 + i];
                }
                string record_String = "";
                switch (numberType)
                {
                    case 0:
                        {
                            switch (subnumberType) //status zone
                            {
                                case 1:
                                    {
                                        // These are the same bit fields packData writes in case
                                        // 16: bits 2 to 6 are the group, bit 7 is the secret flag,
                                        // bits 0 to 1 are the interval.
                                        record[16] = (itemData[0] >> 2) & 0x1F;
                                        record[17] = itemData[0] >> 7;  //secret
                                        record[18] = itemData[0] & 3;//interval
                                        break;
                                    }
                                case 2:
                                    {
                                        // Date items are recognised but only logged; nothing is
                                        // stored in the record.
                                        Console.WriteLine("update date");
                                        break;
                                    }
                                case 3:
                                    {
                                        Console.WriteLine("create date");
                                        break;
                                    }
                                case 4:
                                    {
                                        Console.WriteLine("call last date");
                                        break;
                                    }
                                case 5:
                                    {
                                        Console.WriteLine("listen last date");
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            break;
                        }
                    case 1:
                        {
                            switch (subnumberType)
                            {
                                case 1:
                                    {//name zone
                                        List<byte> textToByte = new List<byte>();
                                        for (int i = 0; i< itemData.Length; i++)
                                        {
                                            textToByte.Add((byte)itemData[i]);
                                        }
                                        // Turns the chars back into bytes and decodes them as
                                        // Shift-JIS, the reverse of the name step in packData.
                                        record_String = System.Text.Encoding.GetEncoding("shift-jis").GetString(textToByte.ToArray());
                                        record[1] = record_String;
                                        break;
                                    }
                                case 2:
                                    {

                                        //kana zone
                                        List<byte> textToByte = new List<byte>();
                                        for (int i = 0; i < itemData.Length; i++)
                                        {
                                            textToByte.Add((byte)itemData[i]);
                                        }
                                        record_String = System.Text.Encoding.GetEncoding("shift-jis").GetString(textToByte.ToArray());
                                        record[2] = record_String;
                                        break;
                                    }
                                case 3: //phoneOTHER
                                case 4: //phoneHOME
                                case 5: //phoneEXTENSION
                                case 6: //phoneMOBILE
                                case 7: //phoneCOMPANY
                                    {
                                        // Starts at 1 to drop the leading zero char that packData
                                        // writes before each number.
                                        for (int i = 1; i < itemData.Length; i++)
                                        {
                                            record_String += itemData[i];
                                        }
                                        record[userNum] = record_String;
                                        // The label is in the current UI language;
                                        // convertTypeStringtoByte maps it back to the same subtype
                                        // as long as the culture has not changed.
                                        record[userNum + 1] = convertInttoTypeString(subnumberType);
                                        userNum += 2;
                                        break;
                                    }
                                case 8:
                                    {
                                        List<byte> textToByte = new List<byte>();
                                        for (int i = 0; i < itemData.Length; i++)
                                        {
                                            textToByte.Add((byte)itemData[i]);
                                        }
                                        record_String = System.Text.Encoding.GetEncoding("shift-jis").GetString(textToByte.ToArray());
                                        //memo zone
                                        record[15] = record_String;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            break;
                        }
                    case 2:
                        {
                            // Items of type 2 are only logged to the console.
                            switch (subnumberType)
                            {
                                case 1:
                                    {
                                        //Category No
                                        Console.WriteLine("Category No");
                                        break;
                                    }
                                case 2:
                                    {
                                        //Category Name
                                        Console.WriteLine("Category Name");
                                        break;
                                    }
                                case 3:
                                    {
                                        //Item No
                                        Console.WriteLine("Item No");
                                        break;
                                    }
                                case 4:
                                    {
                                        //Item name
                                        Console.WriteLine("Item name");
                                        break;
                                    }
                                case 5:
                                    {
                                        //Value setting
                                        Console.WriteLine("Value setting");
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            break;
                        }
                    // Only logged; subtypes outside 1 to 4 pass without output.
                    case 3:
                        {
                            switch (subnumberType)
                            {
                                case 1:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                                case 2:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                                case 3:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                                case 4:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                            }

                            break;
                        }
                    case 16:
                        {
                            switch (subnumberType)
                            {
                                case 1:
                                    {
                                        Console.WriteLine("Update time");
                                        break;
                                    }
                                case 2:
                                    {
                                        Console.WriteLine("Delete user");
                                        break;
                                    }
                                case 3:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                                case 4:
                                    {
                                        Console.WriteLine("T.B.D");
                                        break;
                                    }
                            }

                            break;
                        }
                }



                // Moves past the 3 header bytes and the item. The loop depends on the size char
                // matching the items exactly, and data past the decoded text throws.
                dataSize = dataSize - (3 + itemLength);
                indexData = indexData + (3 + itemLength);
            }
            // Index 0 is the record; index 1 is the tail bit as a boxed int.
            return new ArrayList() { record, dataTailFlag };//return 
        }
    /// <summary>
    /// start input data from after data Length
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private string readKana(string data)
    {
        string strData = "";
        // Turns each group of three decimal digits into one char, like decodeData but with no
        // prefix to strip. Leftover digits short of a full group are ignored.
        for (int i = 0; i < (data.Length / 3); i++)
        {
            strData += (char)Int32.Parse(data.Substring(i * 3, 3));
        }
        return strData;
    }
    private string readName(string data)
    {
        return readShiftjisText(data);
    }
    private string readPhoneNumber(string data)
    {
        // Returns its input unchanged.
        return data;
    }
    private string readMemo(string data)
    {
        return readShiftjisText(data);
    }
    private int[] readGroup(string data)
    {
        List<int> record = new List<int>();
        int secret = 0;
        int group = 0;
        int interval = 0;

        // Splits one status char into secret (bit 7), group (bits 2 to 6) and interval (bits 0 to
        // 1). For 142 this gives 1, 3 and 2.
        secret = (data[0] >> 7);
        group = ((data[0] & 0x7F) >> 2);
        interval = data[0] & 3;
        record.Add(secret);
        record.Add(group);
        record.Add(interval);
        return record.ToArray();
    }

    private string readUpdateCreatDateLastTime(string data)
    {
        // Returns an empty string for any input.
        return "";
    }
    private string readShiftjisText(string data)
    {
        List<byte> encodeShift = new List<byte>();
        // Each three-digit group becomes one byte, and the bytes are then decoded together as
        // Shift-JIS.
        for (int i = 0; i < data.Length / 3; i++)
        {
            encodeShift.Add((byte)Int32.Parse(data.Substring(i * 3, 3)));
        }
        return System.Text.Encoding.GetEncoding("shift-jis").GetString(encodeShift.ToArray());
    }

    /// <summary>
    /// Returns three times the Shift-JIS byte count of str. Each byte becomes a char, endcodeData
    /// writes three ASCII digits per char, and each digit is one Shift-JIS byte, so a string of 2
    /// Shift-JIS bytes gives 6.
    /// </summary>
    public int str2byteCount_enc( string str)
    {
            string code = "";
            foreach (byte b in System.Text.Encoding.GetEncoding("shift-jis").GetBytes(str))
            {
                code += System.Convert.ToChar(b);
            }
            return System.Text.Encoding.GetEncoding("shift-jis").GetByteCount(endcodeData(code));
    }

}
}
