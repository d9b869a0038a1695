namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows.Controls;


/// <summary>
/// Interaction logic for RadioGroupSearchControl.xaml
/// </summary>
internal partial class RadioGroupSearchControl : UserControl
{
	public RadioGroupSearchControl()
	{
		InitializeComponent();
	}
}
