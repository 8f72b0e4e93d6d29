namespace sessioninterfaces
{
    public partial class SelectName
    {
        public SelectName()
        {
            InitializeComponent();
        }
    }

    public partial class DefaultValueTextBox
    {
        /// <summary>
        /// Shows the hint in grey until the box first gets focus.
        /// </summary>
        public DefaultValueTextBox(string defaultText)
            : this()
        {
            Text = defaultText;
        }
    }
}
