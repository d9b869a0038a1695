/*
 * Asks whether to save unsaved files before closing and maps the answer to a Result. ShowDialog
 * returns Clean without opening any window when the list is empty. Otherwise it lists the names
 * one per line in the Files box and shows the dialog modally over the owner. It then reads
 * DialogResult together with the Discarded flag.
 */
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// ClosingModal.xaml の相互作用ロジック
    /// </summary>
    partial class ClosingModal : MetroWindow
    {
        internal enum Result
        {
            Clean,
            Save,
            Discard,
            Cancel,
        };

        public ClosingModal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only by the discard button. Save and discard both close with DialogResult true, so
        /// this flag is what tells them apart.
        /// </summary>
        public bool Discarded { get; set; }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void DiscardClick(object sender, RoutedEventArgs e)
        {
            Discarded = true;
            DialogResult = true;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public static Result ShowDialog(List<string> dirtyFileNames, Window owner)
        {
            if (dirtyFileNames.Count == 0) return Result.Clean;

            var win = new ClosingModal
            {
                Owner = owner,
            };
            win.Files.Text = string.Join(System.Environment.NewLine, dirtyFileNames);
            var dialogResult = win.ShowDialog();
            // Closing the window without a button leaves DialogResult not true, so it counts as
            // Cancel.
            if (dialogResult != true) return Result.Cancel;
            if (!win.Discarded) return Result.Save;
            return Result.Discard;
        }
    }
}
