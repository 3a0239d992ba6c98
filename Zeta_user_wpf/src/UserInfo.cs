/*
 * Holds one contact record: a name, a Kana value, up to six phone number and type pairs, a memo, a
 * group, an integer Secret value and a GroupType. A check state raises PropertyChanged so a bound
 * view can show it changing. Six read-only properties turn each type label into a pack URI for an
 * icon image. UserInfoMap tells CsvHelper which header column fills each property; IsChecked,
 * GroupType and the image path members get no column in that map.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CsvHelper.Configuration;

namespace Zeta_user_wpf
{
class UserInfo : INotifyPropertyChanged
{
    /// <summary>
    /// Backing store for isChecked; it is a field, not a property, so WPF bindings do not see it,
    /// and assigning it directly raises no change notice.
    /// </summary>
    public bool IsChecked;

    public string Kana { get; set; }

    public string Name { get; set; }

    public string PhoneNo1 { get; set; }

    public string Type1 { get; set; }

    public string PhoneNo2 { get; set; }

    public string Type2 { get; set; }

    public string PhoneNo3 { get; set; }

    public string Type3 { get; set; }

    public string PhoneNo4 { get; set; }

    public string Type4 { get; set; }

    public string PhoneNo5 { get; set; }

    public string Type5 { get; set; }

    public string PhoneNo6 { get; set; }

    public string Type6 { get; set; }

    public string Memo { get; set; }

    public string Group { get; set; }

    public int Secret { get; set; }

    public string GroupType { get; set; }


    /// <summary>
    /// Bindings for the check state must use this lowercase name, because it is the only member
    /// that raises PropertyChanged, and it raises it with the literal name "isChecked".
    /// </summary>
    public bool isChecked
    {
        get { return IsChecked; }
        set
        {
            IsChecked = value;
            // The name is passed explicitly here; leaving it out would give the same "isChecked"
            // through CallerMemberName.
            this.NotifyPropertyChanged("isChecked");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// When no handler is attached the event is null, so the check skips raising it instead of
    /// throwing.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        if (this.PropertyChanged != null)
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Each of these six getters calls its conversion method on every read. The Type1 to Type6
    /// setters raise no PropertyChanged, so nothing tells a binding to read these icon paths again
    /// after a type changes.
    /// </summary>
    public string imgPathType1
    {
        get { return type1ToImagePath(); }
    }
    public string imgPathType2
    {
        get { return type2ToImagePath(); }
    }
    public string imgPathType3
    {
        get { return type3ToImagePath(); }
    }
    public string imgPathType4
    {
        get { return type4ToImagePath(); }
    }
    public string imgPathType5
    {
        get { return type5ToImagePath(); }
    }
    public string imgPathType6
    {
        get { return type6ToImagePath(); }
    }

    /// <summary>
    /// Upper-cases Type1 so English labels match in any letter case: "mobile" becomes "MOBILE" and
    /// selects pbimp.png. The Japanese labels have no case, so they must match exactly. Unknown or
    /// empty text hits no case and returns "". A null Type1 makes ToUpper throw; the empty catch
    /// turns that into "" as well.
    /// </summary>
    public string type1ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type1.ToUpper())
            {
                case "その他":
                case "OTHER":
                    // "Other" and その他 both fall through to the same icon; every pair of labels in
                    // this switch shares one image in the same way.
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        // Stays "" unless a case assigned a path, so callers get an empty string, never null.
        return imgPathChange;
    }
    /// <summary>
    /// Same label-to-icon table as type1ToImagePath, read from Type2. Each of the six methods keeps
    /// its own copy of the cases, so a new type label or icon must be added to all six to keep
    /// every slot consistent.
    /// </summary>
    public string type2ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type2.ToUpper())
            {
                case "その他":
                case "OTHER":
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        return imgPathChange;
    }
    /// <summary>
    /// Same mapping for Type3; a null or unlisted value yields "".
    /// </summary>
    public string type3ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type3.ToUpper())
            {
                case "その他":
                case "OTHER":
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        return imgPathChange;
    }
    /// <summary>
    /// Same mapping for Type4; a null or unlisted value yields "".
    /// </summary>
    public string type4ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type4.ToUpper())
            {
                case "その他":
                case "OTHER":
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        return imgPathChange;
    }
    /// <summary>
    /// Same mapping for Type5; a null or unlisted value yields "".
    /// </summary>
    public string type5ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type5.ToUpper())
            {
                case "その他":
                case "OTHER":
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        return imgPathChange;
    }
    /// <summary>
    /// Same mapping for Type6; a null or unlisted value yields "".
    /// </summary>
    public string type6ToImagePath()
    {
        string imgPathChange = "";
        try
        {
            switch (Type6.ToUpper())
            {
                case "その他":
                case "OTHER":
                    imgPathChange = "pack://application:,,,/images/pbietc.png";
                    break;
                case "自宅":
                case "HOME":
                    imgPathChange = "pack://application:,,,/images/pbitel.png";
                    break;
                case "携帯電話":
                case "MOBILE":
                    imgPathChange = "pack://application:,,,/images/pbimp.png";
                    break;
                case "内線":
                case "EXTENSION":
                    imgPathChange = "pack://application:,,,/images/pbips.png";
                    break;
                case "会社":
                case "COMPANY":
                    imgPathChange = "pack://application:,,,/images/pbibld.png";
                    break;
            }
        }
        catch
        {
        }
        return imgPathChange;
    }
}

/// <summary>
/// Maps header text to properties for CsvHelper. Because each column is matched by its header name,
/// the column order in a read file does not matter. The header spelling, such as "Phone number 1"
/// with its spaces, must match the file exactly.
/// </summary>
class UserInfoMap : CsvHelper.Configuration.ClassMap<UserInfo>
{
    public UserInfoMap()
    {
        // Name is mapped before Kana, while the class declares Kana first; when records are
        // written, the columns follow the order of these calls.
        Map(m => m.Name).Name("Name");
        Map(m => m.Kana).Name("Kana");
        Map(m => m.PhoneNo1).Name("Phone number 1");
        Map(m => m.Type1).Name("Type 1");
        Map(m => m.PhoneNo2).Name("Phone number 2");
        Map(m => m.Type2).Name("Type 2");
        Map(m => m.PhoneNo3).Name("Phone number 3");
        Map(m => m.Type3).Name("Type 3");
        Map(m => m.PhoneNo4).Name("Phone number 4");
        Map(m => m.Type4).Name("Type 4");
        Map(m => m.PhoneNo5).Name("Phone number 5");
        Map(m => m.Type5).Name("Type 5");
        Map(m => m.PhoneNo6).Name("Phone number 6");
        Map(m => m.Type6).Name("Type 6");
        Map(m => m.Memo).Name("Memo");
        Map(m => m.Group).Name("Group");
        // Secret is an int, so the text in this column has to convert to an integer for the record
        // to be read.
        Map(m => m.Secret).Name("Secret");
    }
}
}
