/*
 * Turns design check results into display rows for an output pane, replacing the whole row
 * collection at once and raising a property change so bound views switch to the new collection.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Check;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    public class OutputItem
    {
        internal DesignCheckInfo? DesignCheckInfo { get; set; }
        public string CheckerType { get; set; } = string.Empty;
        public string Position { get; set; } = string.Empty;
        public string Detail { get; set; } = string.Empty;
    }
    public class OutputControlViewModel : INotifyPropertyChanged
    {
        public ObservableCollection<OutputItem> Items { 
            get => _items;
            set {
                _items = value;
                // The notification is needed because ResetDataCheckInfo swaps in a new collection
                // instead of editing the old one, so a view still bound to the old instance would
                // show stale rows.
                OnPropertyChanged("Items");
            }
        }
        private ObservableCollection<OutputItem> _items = new ObservableCollection<OutputItem>();

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void ResetDataCheckInfo(List<DesignCheckInfo> info)
        {
            // Filling a fresh collection and then assigning it raises one Items notification
            // rather than one event per row. An empty info list gives an empty collection.
            var items = new ObservableCollection<OutputItem>();

            foreach (var i in info)
            {
                items.Add(new OutputItem { DesignCheckInfo = i, CheckerType = i.DesignCheckType.ToString(), Position = i.GetPositionText(), Detail = i.Message});
            }

            Items = items;
        }
    }
}
