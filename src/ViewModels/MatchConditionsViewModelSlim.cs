/*
 * Lets the designer's property panel edit a module's match condition. The constructor ties
 * Condition to the source object's Condition with undo support and wires the command to
 * OpenSettings. That method fills a modal dialog from the current condition and writes back the
 * combined result only when the dialog is confirmed.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Repository.Match;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

/// <summary>
/// 画面マッチ条件を編集するためのプロパティ項目です。
/// </summary>
internal class MatchConditionsViewModelSlim : PropertyItemBase
{
    /// <summary>
    /// The parent and module name are kept only so OpenSettings can build the dialog content.
    /// </summary>
    private readonly AbstractPropertyControlViewModel _parent;
    private readonly string _moduleName;

    /// <summary>
    /// 条件の対応するプロパティを設定するためのコマンドを取得します。
    /// </summary>
    public ReactiveCommand OpenSettingsCommand { get; } = new ReactiveCommand();

    /// <summary>
    /// MatchConditionsViewModelSlimクラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="parent">親ViewModel</param>
    /// <param name="moduleName">画面名</param>
    /// <param name="sourceObject">変更するためのプロパティを取得するオブジェクト</param>
    public MatchConditionsViewModelSlim(AbstractPropertyControlViewModel parent, ModuleMatchCondition sourceObject, string moduleName) :
        base(parent, typeof(PropertyItemBase).GetProperty(nameof(Name)).AsPropertyInfo())
    {
        _parent = parent;
        _moduleName = moduleName;

        // OpenSettings both reads this reactive property and replaces its value.
        Condition = PropertyBinder.Bind(this, sourceObject, a => a.Condition).ToReactiveProperty().BindUndo(this, null);

        OpenSettingsCommand.Subscribe(OpenSettings);
    }

    /// <summary>
    /// <see cref="MatchConditionBase"/>を取得します。
    /// </summary>
    public ReactiveProperty<MatchConditionBase?> Condition { get; }

    /// <summary>
    /// マッチング条件編集用のウィンドウを開きます。
    /// </summary>
    private void OpenSettings()
    {
        // The as cast turns a null condition, or one that is not a MultiMatchCondition, into null
        // before From sees it.
        var value = MatchConditionContentViewModel.For(_parent, _moduleName).From(Condition.Value as MultiMatchCondition);

        var window = new MatchConditionDialog
        {
            DataContext = value,
            Owner = System.Windows.Application.Current.MainWindow,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
        };
        // ShowDialog returns a nullable bool, so cancelling or closing the window leaves Condition
        // unchanged.
        if (window.ShowDialog() == true)
        {
            // Aggregate turns the edited dialog content into one condition, which replaces the
            // previous value.
            Condition.Value = value.Aggregate();
        }
    }
}
