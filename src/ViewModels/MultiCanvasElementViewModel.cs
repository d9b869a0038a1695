/*
 * Aligns a multi-selection of canvas elements to a shared top or left edge, and gives the property
 * pane the design context for that selection. The constructor copies the elements into a list and
 * takes the designer, design, control manager and window type from the module instance. Each align
 * method moves every element to the smallest coordinate in the selection. It then refreshes the
 * design's state, lets any active undo manager process the change, and tells the property pane
 * that the multi-field item's value changed.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using System.Collections.Generic;
using System.Linq;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

/// <summary>
/// 複数選択用のCanvasElementViewModelです。
/// </summary>
internal class MultiCanvasElementViewModel : AbstractPropertyControlViewModel
{
    private readonly MultiFieldItem _source;
    private readonly GridLayoutDesign _rootGrid;
    private readonly List<CanvasElement> _elements;

    /// <summary>
    /// MultiCanvasElementViewModelクラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="source">複数選択のアイテム</param>
    /// <param name="elements">プロパティの編集に含まれるCanvasElement群</param>
    /// <param name="moduleInstance">CanvasElementが含まれる画面インスタンス</param>
    public MultiCanvasElementViewModel(MultiFieldItem source, IEnumerable<CanvasElement> elements, ModuleInstance moduleInstance)
    {
        _source = source;
        _rootGrid = moduleInstance.RootGrid;
        // The elements are copied into a list so they are enumerated once, and every later
        // alignment works on the same set.
        _elements = elements.ToList();
        Designer = moduleInstance.Designer;
        Design = moduleInstance.ModuleDesign;
        MainControlManager = moduleInstance.MainControlManager;
        ModuleWindowType = moduleInstance.ModuleWindowType;
    }

    /// <summary>
    /// デザイナーのViewModelを取得します。
    /// </summary>
    public override DesignerViewModel Designer { get; }

    /// <summary>
    /// 現在デザインを取得します。
    /// </summary>
    public override ModuleDesign Design { get; }

    /// <summary>
    /// 現在のメインコントロールマネージャーを取得します。
    /// </summary>
    public override MainControlManager MainControlManager { get; }

    /// <summary>
    /// 選択しているオブジェクトを取得します。
    /// </summary>
    public override object SourceObject => _source;

    /// <summary>
    /// 選択しているコントロールの位置を上端で合わせるメソッド
    /// </summary>
    public void AlignTop()
    {
        // The smallest Top becomes the shared edge; for example, tops 40, 10 and 25 all become 10.
        var min = _elements.Min(e => e.Top);
        foreach (var control in _elements)
        {
            control.Top = min;
        }
        // These steps run once, after all elements have moved, so the state refresh and undo
        // processing each see the whole change.
        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
        MainControlManager.Property?.UpdateProperty(_source, nameof(MultiFieldItem.Top));
    }

    /// <summary>
    /// 選択しているコントロールの位置を左端で合わせるメソッド
    /// </summary>
    public void AlignLeft()
    {
        // Same pattern as AlignTop; for example, lefts 120 and 80 both become 80.
        var min = _elements.Min(e => e.Left);
        foreach (var control in _elements)
        {
            control.Left = min;
        }
        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
        MainControlManager.Property?.UpdateProperty(_source, nameof(MultiFieldItem.Left));
    }
}
