/*
 * Modal placeholder window that relaunches the current executable as administrator and waits for
 * it. On load it starts the process through the shell "runas" verb, passing the caller's arguments
 * plus "//owner:" with this window's handle. It closes when the elevated process exits, or at once
 * if the process cannot be started, so the caller's ShowDialog blocks for exactly that long.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// Interaction logic for RunasTrampoline.xaml
    /// </summary>
    public partial class RunasTrampoline
    {
        private string[] Args { get; set; } = [];

        public RunasTrampoline()
        {
            InitializeComponent();
            // Starting is deferred to Loaded because the window handle passed on the command line
            // exists only once the window has been created.
            Loaded += OnLoaded!;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            var info = new ProcessStartInfo
            {
                UseShellExecute = true,
                Verb = "runas",
                FileName = Environment.ProcessPath,
                Arguments = BuildArgs(Args!, "//owner:" + handle),
                ErrorDialog = true,
                ErrorDialogParentHandle = new WindowInteropHelper(this).Handle
            };
            try
            {
                if (Process.Start(info) is Process process)
                {
                    process.EnableRaisingEvents = true;
                    // Exited is raised off the UI thread, so Close is marshalled through the
                    // Dispatcher.
                    process.Exited += (_, _) => Dispatcher.BeginInvoke(Close);
                }
                else Close();

            }
            catch
            {
                // If the start throws, for example because elevation was refused, the window
                // closes so the modal call returns.
                Close();
            }
        }

        internal static void RunAsAdministrator(Window? owner, params string[] args)
            => new RunasTrampoline { Owner = owner, Args = args }.ShowDialog();

        /// <summary>
        /// Joins both arrays with single spaces and no quoting, e.g. ["//register"] and
        /// "//owner:1234" give "//register //owner:1234".
        /// </summary>
        internal static string BuildArgs(string[] args, params string[] args2)
            => string.Join(" ", args.Concat(args2));
    }
}
