/*
 * Holds one node of a column tree: the object it stands for, its property view model, a label,
 * children and context-menu commands. The constructor picks a bold font for nodes that hold
 * layouts or fields. Changes to Label and IsSelected raise PropertyChanged so a bound tree can
 * follow them. FontWeight, Children and MenuCommands raise no notification, so they must be set
 * before binding.
 */
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// カラムツリー要素用ビューモデルクラス
    /// </summary>
    internal class ColumnTreeItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ColumnTreeItemViewModel(object instance, AbstractPropertyControlViewModel viewModel, string label)
        {
            Instance = instance;
            ViewModel = viewModel;
            _label = label;

            // Grid layouts, canvas layouts and field properties are shown in bold, and every other
            // view model in normal weight.
            FontWeight = viewModel is GridLayoutDesignViewModel
                      || viewModel is CanvasLayoutDesignViewModel
                      || viewModel is FieldPropertyViewModel
                       ? FontWeights.Bold : FontWeights.Normal;

            // For a multi-field node, this replaces the choice above. The node is bold only when
            // at least one of its ActualItems is a FieldDesignBase. If SourceObject is not a
            // MultiFieldItem, the node is normal weight.
            if (viewModel is MultiFieldPropertyViewModel multiViewModel)
            {
                var multiInstance = multiViewModel.SourceObject as MultiFieldItem;
                bool existDesignField = multiInstance == null ? false : multiInstance.ActualItems.Any(a => a is FieldDesignBase);
                FontWeight = existDesignField ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        public object Instance { get; set; }

        public AbstractPropertyControlViewModel ViewModel { get; set; }

        public string Label
        {
            get => _label;
            set
            {
                // Assigning an equal string raises no event. Only a real change notifies the tree.
                if (value == _label) return;

                _label = value;
                OnPropertyChanged();
            }
        }

        public List<ColumnTreeItemViewModel> Children { get; set; } = new();

        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }

        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        public List<ILabeledCommand> MenuCommands { get; set; } = new();

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isSelected;
        private string _label;

        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            // The default equality comparer decides whether anything changed. If the value is
            // equal, the field is kept and false is returned without notifying.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
