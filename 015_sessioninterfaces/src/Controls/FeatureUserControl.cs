using System.Windows.Forms;

namespace sessioninterfaces.Controls
{
    /// <summary>
    /// A feature's cell in the left column of a FeatureSet.
    /// </summary>
    public class FeatureUserControl : UserControl
    {
    }

    /// <summary>
    /// The description beside a feature in a FeatureSet.
    /// </summary>
    public class FeatureDescriptionUserControl : UserControl
    {
    }
}
