/*
 * Edits one phone book entry held in MainWindow's static fields. On load it copies the kana, name,
 * group, secret flag, memo and up to six typed phone numbers into the form. It builds one combo
 * box, one text box and one remove button per number, in three parallel panels kept at matching
 * positions. Text-change handlers check the kana characters and the code page 932 byte lengths,
 * and write any error into a label. OK counts an empty label as a pass, writes the form back into
 * the statics, asks MainWindow to save and refresh, and closes. Cancel and the close handler
 * discard the edits and delete the row that was created for add mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace Zeta_user_wpf
{
    /// <summary>
    /// EditPhoneBook.xaml 的交互逻辑
    /// </summary>
    public partial class  EditPhoneBook : Window
    {
        /// <summary>
        /// Set by the byte-length checks on Name and Memo. OK_Clicked reads the message labels
        /// instead of these flags.
        /// </summary>
        private bool nameLimitReached = false;
        private bool memoLimitReached = false;
        /// <summary>
        /// Result of the last phone check run by OK_Clicked. It is true only when every number box
        /// held nothing but allowed characters.
        /// </summary>
        public bool regexTestPhone = false;
        public bool regexTestKana = true;
        //call notification manager.
        private void messageSuccessNoti(string message)
        {
            var notificationManager = new Notifications.Wpf.NotificationManager();
            notificationManager.Show(new Notifications.Wpf.NotificationContent
            {
                Message = message,
                Type = Notifications.Wpf.NotificationType.Success,
            });
            
        }

        private void messageFailNoti(string message)
        {
            var notificationManager = new Notifications.Wpf.NotificationManager();
            notificationManager.Show(new Notifications.Wpf.NotificationContent
            {
                Message = message,
                Type = Notifications.Wpf.NotificationType.Error,
            });

        }
        /* creating List of ComboBox, TextBox and Button for adding more.
         * and setter, getter function to get the selected combo box value.
        */

        List<ComboBox> listCboBox = new List<ComboBox>();
        List<TextBox> listTxtBox = new List<TextBox>();
        List<Button> listBtn = new List<Button>();

        /// <summary>
        /// Maps a phone slot from 1 to 6 onto MainWindow's matching _typeN static field. Any other
        /// slot number returns an empty string.
        /// </summary>
        public string getType(int i)
        {
            string getTypeStr = "";
            if(i == 1)
            {
                getTypeStr = MainWindow._type1;
            }
            else if(i == 2)
            {
                getTypeStr = MainWindow._type2;
            }
            else if(i == 3)
            {
                getTypeStr = MainWindow._type3;
            }
            else if (i == 4)
            {
                getTypeStr = MainWindow._type4;
            }
            else if (i == 5)
            {
                getTypeStr = MainWindow._type5;
            }
            else if (i == 6)
            {
                getTypeStr = MainWindow._type6;
            }
            return getTypeStr;
        }
        /// <summary>
        /// Writes into the MainWindow static type field for slots 1 to 6. Any other slot number is
        /// ignored.
        /// </summary>
        public void setType(int i, string str)
        {
            if(i == 1)
            {
                MainWindow._type1 = str;
            }
            else if (i == 2)
            {
                MainWindow._type2 = str;
            }

            else if (i == 3)
            {
                MainWindow._type3 = str;
            }

            else if (i == 4)
            {
                MainWindow._type4 = str;
            }
            else if (i == 5)
            {
                MainWindow._type5 = str;
            }

            else if (i == 6)
            {
                MainWindow._type6 = str;
            }
        }
        /// <summary>
        /// Same slot mapping as getType, but for the numbers held in MainWindow's _numN fields.
        /// </summary>
        public string getNum(int i)
        {
            string getNumStr = "";
            if (i == 1)
            {
                getNumStr = MainWindow._num1;
            }
            else if (i == 2)
            {
                getNumStr = MainWindow._num2;
            }
            else if (i == 3)
            {
                getNumStr = MainWindow._num3;
            }
            else if (i == 4)
            {
                getNumStr = MainWindow._num4;
            }
            else if (i == 5)
            {
                getNumStr = MainWindow._num5;
            }
            else if (i == 6)
            {
                getNumStr = MainWindow._num6;
            }
            return getNumStr;
        }
        /// <summary>
        /// Writes into the MainWindow static number field for slots 1 to 6. Any other slot number
        /// is ignored.
        /// </summary>
        public void setNum(int i, string str)
        {
            if (i == 1)
            {
                MainWindow._num1= str;
            }
            else if (i == 2)
            {
                MainWindow._num2 = str;
            }

            else if (i == 3)
            {
                MainWindow._num3 = str;
            }

            else if (i == 4)
            {
                MainWindow._num4 = str;
            }
            else if (i == 5)
            {
                MainWindow._num5 = str;
            }

            else if (i == 6)
            {
                MainWindow._num6 = str;
            }
        }

        zetaEspIO.zetaespio zeta = new zetaEspIO.zetaespio();
        /// <summary>
        /// Number of phone rows currently shown. Load and addCboBox keep it between 1 and 6, and it
        /// tracks the entry count of the three panels and the two lists.
        /// </summary>
        private int numberOfPhone = 1;

        /// <summary>
        /// The English and Japanese lists share one order, so an index into one names the same
        /// phone type in the other. Load relies on this when it selects a Japanese item by its
        /// English index.
        /// </summary>
        public List<string> cboListItem = new List<string>{"OTHER","HOME","EXTENSION","MOBILE","COMPANY"};
        public List<string> cboListItemJap = new List<string> { "その他", "自宅", "内線", "携帯電話", "会社" };

        /// <summary>
        /// Group choices: a first entry for no group, then groups 1 to 10.
        /// </summary>
        private string[] cboGroup = new string[11] { "なし", "1", "2", "3", "4", "5", "6", "7", "8", "9","10" };

        public EditPhoneBook()
        {
            InitializeComponent();            
        }

        //initialize UI
        private void EditPhoneBook_Load(object sender, RoutedEventArgs e)
        {
            // These lines yield the highest slot whose type is non-empty, not a count of slots in
            // use. With only _type3 set, three rows are shown and slots 1 and 2 come up blank.
            // With every type empty it stays at 1.
            if (MainWindow._type1 != ""){numberOfPhone = 1;}
            if (MainWindow._type2 != ""){numberOfPhone = 2;}
            if (MainWindow._type3 != ""){numberOfPhone = 3;}
            if (MainWindow._type4 != ""){numberOfPhone = 4;}
            if (MainWindow._type5 != ""){numberOfPhone = 5;}
            if (MainWindow._type6 != ""){numberOfPhone = 6;}
            // A new entry always starts with a single row, whatever the slot fields hold.
            if (MainWindow.addMode == true) numberOfPhone = 1;


            Kana.Text = MainWindow._kana ;
            Name.Text = MainWindow._name;
            Group.ItemsSource = cboGroup;
            Group.Text = MainWindow._group;
            // The secret flag is compared by its text form, so only a value that prints as "1"
            // checks the box. OK_Clicked writes it back as 1 or 0.
            Secret.IsChecked = "1".Equals(MainWindow._secret.ToString());
            Memo.Text = MainWindow._memo;

            // Each row i is filled from slot i + 1. Its combo box, text box and button are
            // appended at the same position in their panels, which removeItems depends on.
            if (numberOfPhone > 0)
            {
                for (int i = 0; i < numberOfPhone; i++)
                {
                    ComboBox cmbx = new ComboBox();
                    cmbx.Name = "cboBox" + i;
                    if (MainWindow.currentLang.Equals("Japanese"))
                    {

                        cmbx.ItemsSource = cboListItemJap;
                        // The stored English type is looked up in the English list, and that index
                        // is selected in the Japanese list. The lookup is case-sensitive, so a
                        // type not found as stored gives -1 and leaves the box unselected.
                        cmbx.SelectedIndex = cboListItem.IndexOf(getType(i + 1));
                    }
                    else
                    {
                        cmbx.ItemsSource = cboListItem;
                        // Stored types are upper-cased so that a lower-case value still matches an
                        // item in the English list.
                        cmbx.SelectedItem = getType(i + 1).ToUpper();
                    }
                    stackPanel.Children.Add(cmbx);
                    listCboBox.Add(cmbx);


                    TextBox txtbx = new TextBox();
                    txtbx.Name = "txtBox" + i;
                    txtbx.Text = "";
                    // Caps a phone number at 32 typed characters.
                    txtbx.MaxLength = 32;
                    txtbx.Text = getNum(i + 1);
                    txtbx.Height = 22;
                    stackPane2.Children.Add(txtbx);
                    listTxtBox.Add(txtbx);

                    Button newBtn = new Button();
                    newBtn.Name = "newBtn" + i;
                    setStyleForRemoveBtn(newBtn);
                    removePanel.Children.Add(newBtn);
                    
                    // The lambda captures this row's button, and removeItems looks up the button's
                    // position when it is clicked. Rows removed earlier therefore do not make it
                    // delete the wrong row.
                    newBtn.Click += (sender1, e1) => {removeItems(newBtn);};
                }
            }

        }
        //Validate input of Kana
        private void KanaValidate(object sender, TextChangedEventArgs e)
        {
            
            // Each match is one character, so the text is valid only when every character matches.
            // Allowed are half-width katakana with its voicing marks, Latin letters in either case
            // (IgnoreCase), digits, ASCII punctuation and space. For example, "ｱｲ1" gives 3
            // matches for length 3 and passes, while "あ" gives 0 matches for length 1 and fails.
            Regex regex = new Regex("[ｧ-ﾝﾞﾟa-z0-9!-/:-@[-`{-~ ]", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            MatchCollection matches = regex.Matches(Kana.Text);

            if (Kana.Text.Length != matches.Count)
            {
                regexKana.Foreground = Brushes.Red;
                if (MainWindow.currentLang == "Japanese")
                    regexKana.Content = "半角カナ、半角英数、半角記号で入力してください";
                else
                    regexKana.Content = "Only half width, low-cased number and symbol accepted";
            }
            else
            {
                // An empty label means the kana passed. OK_Clicked tests exactly this content
                // before saving.
                regexKana.Content = "";
            }

        }

        //Validate input of Name
        private void NameValidate(object sender, TextChangedEventArgs e)
        {
            int limit = 30;
            // Code page 932 counts half-width characters as 1 byte and full-width ones as 2. So
            // "山田" is 4 bytes, and 16 full-width characters (32 bytes) exceed the limit.
            if (System.Text.Encoding.GetEncoding(932).GetByteCount(Name.Text) > limit)
            {
                regexName.Content = "半角30文字まで";
                nameLimitReached = true;
            }
            else
            {
                nameLimitReached = false;
                regexName.Content = "";
            }
        }


        //Phone number validation function -> 0-9 * # P only
        private bool PhoneValidate(string number)
        {
            bool validate = false;
            // Matches single digits or single *, # or p/P characters. A string passes when the
            // match count equals its length. An empty string gives 0 matches and passes.
            Regex rgx = new Regex("[0-9]|[*#p]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            MatchCollection matches = rgx.Matches(number);
            

            if (number.Length != matches.Count)
            {
                validate = false;
            }
            else
            {
                validate = true;
            }
            return validate;
        }

        //Peventing user from typing unnecessary entries.
        //Only 0-9 allowed
        private void NumberValidate(object sender, TextCompositionEventArgs e)
        {
            // If the typed text holds any non-digit, the input is marked handled and so never
            // reaches the text box.
            Regex rgx = new Regex("[^0-9]+");
            e.Handled = rgx.IsMatch(e.Text);

        }
        //Validate number of characters for Memo
        private void MemoValidate(object sender, TextChangedEventArgs e)
        {
            int limit = 64;
            
            // Same byte counting as the Name check, with a 64-byte limit. The count is also
            // written to the console.
            if (System.Text.Encoding.GetEncoding(932).GetByteCount(Memo.Text) > limit)
            {
                regexMemo.Content = ("半角64文字まで");
                memoLimitReached = true;
            }
            else
            {
                memoLimitReached = false;
                regexMemo.Content = "";
            }
            Console.WriteLine(System.Text.Encoding.GetEncoding(932).GetByteCount(Memo.Text));

        }

        //ADD Button Implmentation: adding comboBox, TextBox, and corresponding remove function button.
        private void addCboBox(object sender, RoutedEventArgs e)
        {
            // i is the index of the last row now shown. Adding is allowed only while i is below 5,
            // so at most six rows exist. For example, with 6 rows i is 5 and nothing is added.
            int i = numberOfPhone - 1;
            if (i < 5)
            {
                numberOfPhone ++;
                //combobox
                ComboBox cmbx = new ComboBox();
                // The new row starts with the "other" type and an empty number, and its three
                // controls are appended to the same panel positions.
                cmbx.Name = "cboBox" + i;
                if (MainWindow.currentLang.Equals("Japanese"))
                {

                    cmbx.ItemsSource = cboListItemJap;
                    cmbx.SelectedItem = "その他";

                }
                else
                {
                    cmbx.ItemsSource = cboListItem;
                    cmbx.SelectedItem = "OTHER";
                }
                stackPanel.Children.Add(cmbx);
                listCboBox.Add(cmbx);

                //TextBox
                TextBox txtbx = new TextBox();
                txtbx.Name = "txtBox" + i;
                txtbx.Text = "";
                txtbx.MaxLength = 32;
                txtbx.Height = 22;
                stackPane2.Children.Add(txtbx);
                listTxtBox.Add(txtbx);

                //Button
                Button newBtn = new Button();
                newBtn.Name = "newBtn" + i;
                setStyleForRemoveBtn(newBtn);
                removePanel.Children.Add(newBtn);
                newBtn.Click += (sender1, e1) => { removeItems(newBtn); };
            }
        }
        private void setStyleForRemoveBtn(Button button)
        {
            // Both looks go through this window's resources by key. A missing key leaves the
            // button with a null style or background.
            button.Style = Resources["CircleFlatButtonStyle"] as Style;
            button.Background = Resources["RemoveButtonImageBrush"] as Brush;
            button.Height = 27;
            button.Width = 18;
        }
        /// <summary>
        /// Asks to confirm in the current language, then removes the row at the clicked button's
        /// position in removePanel. The same index is removed from both other panels and both
        /// lists. The last remaining row cannot be removed.
        /// </summary>
        private void removeItems(Button button)
        {
            MessageBoxButton buttons = MessageBoxButton.YesNo;

            if (MainWindow.currentLang.Equals("Japanese"))
            {
                if (MessageBox.Show("アイテムを削除しますか？", "削除", buttons) == MessageBoxResult.Yes)
                {
                    if (numberOfPhone > 1)
                    {
                        //Find which button to remove
                        int locationOfItemToDelete = 0;
                        int index1 = 0;


                        // The index is the button's position among removePanel's children, which
                        // matches its row in every parallel collection.
                        foreach (var btn in removePanel.Children)
                        {
                            if (btn == button)
                            {
                                locationOfItemToDelete = index1;
                            }
                            index1++;
                        }
                        removePanel.Children.RemoveAt(locationOfItemToDelete);
                        stackPanel.Children.RemoveAt(locationOfItemToDelete);
                        listCboBox.RemoveAt(locationOfItemToDelete);
                        stackPane2.Children.RemoveAt(locationOfItemToDelete);
                        listTxtBox.RemoveAt(locationOfItemToDelete);
                        numberOfPhone--;


                    }

                }
            }
            else
            {
                if (MessageBox.Show("Do you want to delete this item？", "Delete", buttons) == MessageBoxResult.Yes)
                {
                    if (numberOfPhone > 1)
                    {
                        //Find which button to remove
                        int locationOfItemToDelete = 0;
                        int index1 = 0;


                        foreach (var btn in removePanel.Children)
                        {
                            if (btn == button)
                            {
                                locationOfItemToDelete = index1;
                            }
                            index1++;
                        }
                        removePanel.Children.RemoveAt(locationOfItemToDelete);
                        stackPanel.Children.RemoveAt(locationOfItemToDelete);
                        listCboBox.RemoveAt(locationOfItemToDelete);
                        stackPane2.Children.RemoveAt(locationOfItemToDelete);
                        listTxtBox.RemoveAt(locationOfItemToDelete);
                        numberOfPhone--;


                    }

                }
            }
        }

        /// <summary>
        /// Validates all number boxes, then requires every message label to be empty, a name or
        /// kana to be present, and both name and memo to fit in 244 bytes. Only then does it copy
        /// the form into MainWindow's statics, save, refresh, notify and close. Any failed check
        /// leaves the window open.
        /// </summary>
        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            //CHECK OKAY TO UPDATE
            List<string> listOfPhoneValidity = new List<string>();
            foreach (var txtBox in listTxtBox)
            {
                // Stores each result as "True" or "False". A single "False" blocks saving.
                listOfPhoneValidity.Add((PhoneValidate(txtBox.Text)).ToString());
            }
            if (listOfPhoneValidity.Contains("False") == false)
            {
                regexTestPhone = true;
                regexPhone.Content = "";
            }
            else
            {
                regexTestPhone = false;
                if (MainWindow.currentLang == "Japanese")
                    regexPhone.Content = "0～9、*、#、Pで入力してください";
                else
                    regexPhone.Content = "Only「０～９、＊、＃、ｐ」 accepted";
            }

            // The labels double as pass/fail flags. Any message still shown from a text-change
            // check stops the save here.
            if (regexTestPhone == true && regexKana.Content.ToString() == "" && regexName.Content.ToString() == "" && regexMemo.Content.ToString() == "") {
                //If Name and Kana is empty
                if (Kana.Text.Length == 0 && Name.Text.Length == 0)
                {
                    if (MainWindow.currentLang.Equals("Japanese"))
                    {
                        MessageBox.Show("名前かカナを入力してください");
                    }
                    else
                    {
                        MessageBox.Show("Please fill in Name or Kana");
                    }
                    return;
                }
                //IF Memo or Name is too long return error message
                if (System.Text.Encoding.GetEncoding(932).GetByteCount(Name.Text) > 244 || System.Text.Encoding.GetEncoding(932).GetByteCount(Memo.Text) > 244)
                {
                    if(MainWindow.currentLang.Equals("Japanese"))
                        MessageBox.Show("半角244文字まで");
                    else
                        MessageBox.Show("Half width 244 byte only");

                    return;
                }

                // The contact fields are written before the phone slots, and the database update
                // further down reads all of them from MainWindow.
                MainWindow._kana = Kana.Text;
                MainWindow._name = Name.Text;
                MainWindow._group = Group.Text;
                MainWindow._secret = Secret.IsChecked == true ? 1 : 0;
                MainWindow._memo = Memo.Text;



                if (numberOfPhone > 0)
                {
                    

                    try
                    {
                        // All six slots are always written. Shown rows fill slots 1 to
                        // numberOfPhone, and the remaining slots are set to empty strings. With 2
                        // rows, slots 1 and 2 get the row data and slots 3 to 6 are cleared.
                        for (int i = 0; i < 6; i++)
                        {
                            if (i <= numberOfPhone - 1)
                            {

                                if (MainWindow.currentLang.Equals("Japanese"))
                                {
                                    // The selected Japanese label is mapped to its English type
                                    // through MainWindow's TypePhoneJap and TypePhoneEng, which
                                    // must list the types in the same order. A box with no
                                    // selection saves no type, as in English.
                                    setType(i + 1, listCboBox[i].SelectedItem == null ? "" : MainWindow.TypePhoneEng[MainWindow.TypePhoneJap.IndexOf(listCboBox[i].SelectedItem.ToString())]);

                                }
                                else
                                {
                                    // Convert.ToString turns a box with no selection into an empty
                                    // type.
                                    setType(i + 1, Convert.ToString(listCboBox[i].SelectedItem));
                                }

                                setNum(i + 1, listTxtBox[i].Text);

                            }
                            else if (i > numberOfPhone - 1)
                            {
                                setType(i + 1, "");
                                setNum(i + 1, "");
                            }
                        }

                    }
                    catch
                    {
                        ;
                    }

                }
                //UpdateDB;
                MainWindow.UpdateAfterEdited();
                //refresh windows

                if (MainWindow.searchMode == false)
                {

                    (Application.Current.MainWindow as MainWindow).refreshTable();
                }
                else
                {
                    (Application.Current.MainWindow as MainWindow).refreshSearchTable();
                }

                // The success notification appears only when adding a new entry, not when editing
                // one.
                if (MainWindow.addMode == true)
                {

                    if (MainWindow.currentLang.Equals("Japanese"))
                    {
                        messageSuccessNoti("新しいユーザーが追加されました");
                    }
                    else
                    {
                        messageSuccessNoti("New user added");

                    }

                }


                // Add mode is cleared before closing, so the close handler sees it as false and
                // deletes no row.
                MainWindow.addMode = false;
                (Application.Current.MainWindow as MainWindow).clearRightSide();
                this.Close();


            }//End of OK and regexKanaTest

        }

        //Cancel button event: Close the window and remove all content you filled in.
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //If newly created User Row while addMode == false, Delete it and return to the original state. ( When the add mode is false)
            if (MainWindow.addMode == true)
            {

                (Application.Current.MainWindow as MainWindow).deleteCreatedRowWhenAddFunctionDisabled();

                //set back to false
            }
            // Cancel discards the edits. In add mode it first removes the row created for the new
            // entry. It then refreshes whichever table is showing, either the full one or the
            // search results.
            MainWindow.addMode = false;
            if (MainWindow.searchMode == false)
            {
                (Application.Current.MainWindow as MainWindow).refreshTable();
            }
            else
            {
                (Application.Current.MainWindow as MainWindow).refreshSearchTable();
            }
            
            //Get back on track
            (Application.Current.MainWindow as MainWindow).clearRightSide();

            this.Close();
        }

        //IF the window is closed, it also calls the same function with Cancel button.
        private void close_clicked(object sender, EventArgs e)
        {
            // The row deletion runs only while addMode is still true. OK and Cancel both clear it
            // before they call Close.
            if (MainWindow.addMode == true)
            {
                (Application.Current.MainWindow as MainWindow).deleteCreatedRowWhenAddFunctionDisabled();
            }
            MainWindow.addMode = false;
            if (MainWindow.searchMode == false)
            {
                (Application.Current.MainWindow as MainWindow).refreshTable();
            }
            else
            {
                (Application.Current.MainWindow as MainWindow).refreshSearchTable();
            }

            //Get back on track
            (Application.Current.MainWindow as MainWindow).clearRightSide();

            this.Close();
        }
    }
}
