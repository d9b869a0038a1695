/*
 * Code-behind for the icon loader view that only loads its XAML.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    public partial class IconLoaderView
    {
        public IconLoaderView()
        {
            InitializeComponent();
        }
    }
}
