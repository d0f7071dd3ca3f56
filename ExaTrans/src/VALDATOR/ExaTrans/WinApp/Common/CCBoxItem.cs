namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// An item of the CheckedComboBox: a shown Name and its numeric Value.
    /// </summary>
    public class CCBoxItem
    {
        public CCBoxItem(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public int Value { get; set; }

        public override string ToString() => Name;
    }
}
