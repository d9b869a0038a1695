/*
 * Code-behind for the trial mode banner user control; its constructor only loads the XAML content.
 */
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    /// <summary>
    /// TrialModeBanner.xaml の相互作用ロジック
    /// </summary>
    internal partial class TrialModeBanner : UserControl
    {
        public TrialModeBanner()
        {
            InitializeComponent();
        }
    }
}
