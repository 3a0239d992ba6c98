/*
 * Shows the phone book in a table bound to one shared collection of UserInfo entries, and moves
 * that collection to and from the serial device through zetaespio and to and from CSV files.
 * Reading from the device or importing a CSV replaces the whole collection. Writing and exporting
 * send every entry, whatever the search box shows. Add and Edit point editedUser at an entry and
 * copy it into the static fields, then open EditPhoneBook as a modal dialog; UpdateAfterEdited
 * copies those fields back into that same entry. While the search box holds text, the table shows
 * a filtered copy instead of the collection itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using CsvHelper;

namespace Zeta_user_wpf
{
    /// <summary>
    /// MainWindow.xaml: the phone book table, its detail panel, and the device and CSV buttons.
    /// </summary>
    public partial class MainWindow : Window
    {
        // The entry open in EditPhoneBook; never null, "" when empty.
        public static string _kana = "", _name = "", _group = "", _memo = "";
        public static int _secret = 0;
        public static string _type1 = "", _type2 = "", _type3 = "", _type4 = "", _type5 = "", _type6 = "";
        public static string _num1 = "", _num2 = "", _num3 = "", _num4 = "", _num5 = "", _num6 = "";

        /// <summary>
        /// Set to true by Add_Click before the editor opens.
        /// </summary>
        public static bool addMode = false;
        /// <summary>
        /// True while the search box holds text; refreshAnyTable uses it to pick the full or the
        /// filtered table.
        /// </summary>
        public static bool searchMode = false;

        /// <summary>
        /// One connection shared by the whole program: Connect_Click closes and reopens it, and
        /// MainWindow_Closed closes it.
        /// </summary>
        public static zetaEspIO.zetaespio zeta = new zetaEspIO.zetaespio();
        /// <summary>
        /// Connect_Click opens the port with this name once SelectPort raises its OK event.
        /// </summary>
        public static string port = "";
        /// <summary>
        /// Computed once, when the class is first used; showMessage compares it with "Japanese".
        /// </summary>
        public static string currentLang = zeta.isLanguageJP() ? "Japanese" : "English";

        // Same order in both lists: a type is mapped to the other language by its index.
        public static List<string> TypePhoneEng = new List<string> { "OTHER", "HOME", "EXTENSION", "MOBILE", "COMPANY" };
        /// <summary>
        /// For example, "携帯電話" sits at index 3 here, and index 3 of TypePhoneEng is "MOBILE".
        /// </summary>
        public static List<string> TypePhoneJap = new List<string> { "その他", "自宅", "内線", "携帯電話", "会社" };

        /// <summary>
        /// Static so that the static UpdateAfterEdited and editedUser refer to the same entries the
        /// table shows.
        /// </summary>
        private static ObservableCollection<UserInfo> users = new ObservableCollection<UserInfo>();
        // The entry that Add created or Edit opened; UpdateAfterEdited writes into it.
        private static UserInfo editedUser;

        public MainWindow()
        {
            InitializeComponent();
            // With no search, the table shows the collection itself, so Add and Delete appear in
            // it directly.
            phoneBook.ItemsSource = users;
        }

        /// <summary>
        /// Any value of currentLang other than "Japanese" shows the English text.
        /// </summary>
        private static void showMessage(string japanese, string english)
        {
            MessageBox.Show(currentLang.Equals("Japanese") ? japanese : english);
        }

        /// <summary>
        /// editedUser must already be set by Add_Click or Edit_Click; otherwise this throws a
        /// NullReferenceException. The entry is changed in place, so it stays at the same position
        /// in users and in any filtered list.
        /// </summary>
        public static void UpdateAfterEdited()
        {
            editedUser.Kana = _kana;
            editedUser.Name = _name;
            editedUser.PhoneNo1 = _num1;
            editedUser.Type1 = _type1;
            editedUser.PhoneNo2 = _num2;
            editedUser.Type2 = _type2;
            editedUser.PhoneNo3 = _num3;
            editedUser.Type3 = _type3;
            editedUser.PhoneNo4 = _num4;
            editedUser.Type4 = _type4;
            editedUser.PhoneNo5 = _num5;
            editedUser.Type5 = _type5;
            editedUser.PhoneNo6 = _num6;
            editedUser.Type6 = _type6;
            editedUser.Memo = _memo;
            editedUser.Group = _group;
            editedUser.Secret = _secret;
        }

        public void refreshTable()
        {
            phoneBook.ItemsSource = users;
            // Items.Refresh rebuilds the rows, so fields changed in place by UpdateAfterEdited
            // show up.
            phoneBook.Items.Refresh();
        }

        /// <summary>
        /// Builds a list of matches, not a live view: entries added to users later stay hidden
        /// until the next refresh. Contains is an ordinal, case-sensitive substring test over Kana,
        /// Name and the six numbers; Memo and Group are not searched, and null fields are skipped.
        /// For example, the text "090" matches an entry whose PhoneNo2 is "09011112222".
        /// </summary>
        public void refreshSearchTable()
        {
            string text = searchBox.Text;
            phoneBook.ItemsSource = users.Where(u => new[] { u.Kana, u.Name, u.PhoneNo1, u.PhoneNo2, u.PhoneNo3, u.PhoneNo4, u.PhoneNo5, u.PhoneNo6 }
                .Any(field => field != null && field.Contains(text))).ToList();
        }

        private void refreshAnyTable()
        {
            if (searchMode == false)
            {
                refreshTable();
            }
            else
            {
                refreshSearchTable();
            }
        }

        public void clearRightSide()
        {
            // Called after the table's contents change, so the panel does not keep showing an
            // entry that was removed or filtered out.
            phoneBook.SelectedItem = null;
            detailPanel.DataContext = null;
        }

        public void deleteCreatedRowWhenAddFunctionDisabled()
        {
            // Removes the entry that Add_Click put in users. Remove returns false and changes
            // nothing if that entry is no longer there.
            users.Remove(editedUser);
        }

        private void PhoneBook_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When nothing is selected, SelectedItem is null and the panel is emptied.
            detailPanel.DataContext = phoneBook.SelectedItem;
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box leaves search mode, and the full collection is shown again.
            searchMode = searchBox.Text != "";
            refreshAnyTable();
            clearRightSide();
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            // Only the OK event sets this flag, so closing the dialog any other way cancels the
            // connection.
            bool portChosen = false;
            SelectPort selectPort = new SelectPort();
            selectPort.clickOkEvent += () => { portChosen = true; };
            selectPort.ShowDialog();
            if (portChosen == false)
            {
                return;
            }
            try
            {
                // The port is closed before it is opened, so a second Connect can switch to
                // another port. Any failure of closePort or openPort shows the same message.
                zeta.closePort();
                zeta.openPort(port);
            }
            catch (Exception)
            {
                showMessage("ポート「" + port + "」を開けません", "The port \"" + port + "\" could not be opened");
                return;
            }
            // A successful connection loads the phone book from the device right away.
            Read_Click(sender, e);
        }

        private void Read_Click(object sender, RoutedEventArgs e)
        {
            ArrayList rows;
            try
            {
                // TimeoutException is caught first because the general catch below would also take
                // it. Any other failure is taken to mean that no port is open.
                rows = zeta.readUserInfo();
            }
            catch (TimeoutException)
            {
                showMessage("機器から応答がありません", "The device does not answer");
                return;
            }
            catch (Exception)
            {
                showMessage("ポートに接続してください", "Please connect to a port");
                return;
            }
            // A null result means the device answered but is not the phone book device; in that
            // case the table is left as it was.
            if (rows == null)
            {
                showMessage("電話帳の機器ではありません", "This is not the phone book device");
                return;
            }

            // Rows use columns 1 Name, 2 Kana, 3 to 14 number/type pairs, 15 Memo, 16 Group and 17
            // Secret; column 0 is not read. A group of 0 is shown as "なし". A Secret that is not an
            // int becomes 0.
            users.Clear();
            foreach (ArrayList row in rows)
            {
                UserInfo user = new UserInfo();
                user.Name = row[1].ToString();
                user.Kana = row[2].ToString();
                user.PhoneNo1 = row[3].ToString();
                user.Type1 = typeToEnglish(row[4].ToString());
                user.PhoneNo2 = row[5].ToString();
                user.Type2 = typeToEnglish(row[6].ToString());
                user.PhoneNo3 = row[7].ToString();
                user.Type3 = typeToEnglish(row[8].ToString());
                user.PhoneNo4 = row[9].ToString();
                user.Type4 = typeToEnglish(row[10].ToString());
                user.PhoneNo5 = row[11].ToString();
                user.Type5 = typeToEnglish(row[12].ToString());
                user.PhoneNo6 = row[13].ToString();
                user.Type6 = typeToEnglish(row[14].ToString());
                user.Memo = row[15].ToString();
                user.Group = "0".Equals(row[16].ToString()) ? "なし" : row[16].ToString();
                user.Secret = row[17] is int ? (int)row[17] : 0;
                users.Add(user);
            }
            refreshAnyTable();
            clearRightSide();
        }

        // parserData gives Japanese labels in a Japanese UI; entries keep the English type.
        private static string typeToEnglish(string type)
        {
            int index = TypePhoneJap.IndexOf(type);
            return index < 0 ? type : TypePhoneEng[index];
        }

        private void Write_Click(object sender, RoutedEventArgs e)
        {
            // Each row uses the same column layout that Read_Click parses, with a 0 added before
            // the name and after Secret. Null fields are sent as "", and an empty group is sent as
            // "なし".
            ArrayList rows = new ArrayList();
            foreach (UserInfo user in users)
            {
                rows.Add(new ArrayList
                {
                    0, user.Name ?? "", user.Kana ?? "",
                    user.PhoneNo1 ?? "", user.Type1 ?? "", user.PhoneNo2 ?? "", user.Type2 ?? "",
                    user.PhoneNo3 ?? "", user.Type3 ?? "", user.PhoneNo4 ?? "", user.Type4 ?? "",
                    user.PhoneNo5 ?? "", user.Type5 ?? "", user.PhoneNo6 ?? "", user.Type6 ?? "",
                    user.Memo ?? "", string.IsNullOrEmpty(user.Group) ? "なし" : user.Group, user.Secret, 0
                });
            }
            bool written;
            try
            {
                written = zeta.writeUserInfo(rows);
            }
            catch (TimeoutException)
            {
                showMessage("機器から応答がありません", "The device does not answer");
                return;
            }
            catch (Exception)
            {
                showMessage("ポートに接続してください", "Please connect to a port");
                return;
            }
            // false means the device replied but is not the phone book device.
            if (written)
            {
                showMessage("書き込みました", "Written to the device");
            }
            else
            {
                showMessage("電話帳の機器ではありません", "This is not the phone book device");
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            addMode = true;
            // The new entry is added to the table before the editor opens;
            // deleteCreatedRowWhenAddFunctionDisabled removes it again.
            editedUser = new UserInfo();
            users.Add(editedUser);
            _kana = ""; _name = ""; _memo = ""; _group = "なし"; _secret = 0;
            _type1 = ""; _type2 = ""; _type3 = ""; _type4 = ""; _type5 = ""; _type6 = "";
            _num1 = ""; _num2 = ""; _num3 = ""; _num4 = ""; _num5 = ""; _num6 = "";
            new EditPhoneBook().ShowDialog();
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // In search mode the filtered list holds the same objects as users, so an edit made
            // here changes the stored entry.
            UserInfo user = phoneBook.SelectedItem as UserInfo;
            if (user == null)
            {
                showMessage("編集するユーザーを選択してください", "Please select a user to edit");
                return;
            }
            editedUser = user;
            // Null fields are copied as "", which keeps the static fields non-null.
            _kana = user.Kana ?? ""; _name = user.Name ?? ""; _memo = user.Memo ?? ""; _group = user.Group ?? ""; _secret = user.Secret;
            _type1 = user.Type1 ?? ""; _type2 = user.Type2 ?? ""; _type3 = user.Type3 ?? "";
            _type4 = user.Type4 ?? ""; _type5 = user.Type5 ?? ""; _type6 = user.Type6 ?? "";
            _num1 = user.PhoneNo1 ?? ""; _num2 = user.PhoneNo2 ?? ""; _num3 = user.PhoneNo3 ?? "";
            _num4 = user.PhoneNo4 ?? ""; _num5 = user.PhoneNo5 ?? ""; _num6 = user.PhoneNo6 ?? "";
            new EditPhoneBook().ShowDialog();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // ToList takes a snapshot first, because removing items while enumerating an
            // ObservableCollection throws. Deletion follows the check boxes, not the selected row.
            foreach (UserInfo user in users.Where(u => u.isChecked).ToList())
            {
                users.Remove(user);
            }
            refreshAnyTable();
            clearRightSide();
        }

        private void ImportCsv_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "CSV (*.csv)|*.csv";
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            List<UserInfo> records;
            try
            {
                // GetRecords reads lazily, so ToList must run inside the using blocks, before the
                // file is closed.
                using (StreamReader reader = new StreamReader(dialog.FileName))
                using (CsvReader csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    csv.Context.RegisterClassMap<UserInfoMap>();
                    records = csv.GetRecords<UserInfo>().ToList();
                }
            }
            catch (Exception)
            {
                showMessage("CSVファイルを読み込めません", "The CSV file could not be read");
                return;
            }
            // The table is cleared only after the whole file has been read, so a failed import
            // leaves it unchanged.
            users.Clear();
            foreach (UserInfo user in records)
            {
                users.Add(user);
            }
            refreshAnyTable();
            clearRightSide();
        }

        private void ExportCsv_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV (*.csv)|*.csv";
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            using (CsvWriter csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
            {
                csv.Context.RegisterClassMap<UserInfoMap>();
                // Writes the full collection, not the filtered search view, with the column layout
                // set by UserInfoMap.
                csv.WriteRecords(users);
            }
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            new Window1().ShowDialog();
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            // Releases the serial port when the main window closes.
            zeta.closePort();
        }
    }
}
