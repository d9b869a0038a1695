/*
 * Exposes the application settings as reactive properties for the settings editor: each starts
 * from the project's settings object, writes every new value back into it and then records an undo
 * state. When the project has no settings yet, the edits go to a new AppSettingsDesign. The
 * access-conditions command hands the same settings object to the property pane.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Pages.AppSettings
{
    /// <summary>
    /// アプリ設定エディタのビューモデル
    /// </summary>
    internal class AppSettingsDesignerViewModel
    {
        public ReactiveProperty<string> CurrentUserModuleDesignName { get; }

        public ReactiveProperty<string> FontFamily { get; }

        public ReactiveProperty<int?> FontSize { get; }

        /// <summary>
        /// ログインユーザーのモジュールの候補
        /// </summary>
        public List<string> Modules { get; }

        /// <summary>
        /// アプリを使えるユーザーの条件をプロパティに出す
        /// </summary>
        public ReactiveCommand EditAppAccessConditionsCommand { get; } = new();

        public AppSettingsDesignerViewModel()
        {
            var designer = DesignerApp.ServiceProvider.GetRequiredService<DesignerViewModel>();
            var settings = designer.GetApplicationSettings() ?? new AppSettingsDesign();
            // System modules are left out of the current-user module candidates.
            Modules = designer.GetModules().Select(e => e.Name).Where(e => !SystemFieldNames.IsSystemModuleName(e)).ToList();

            // A null coming from the binding is stored as an empty string.
            CurrentUserModuleDesignName = Bind(settings.CurrentUserModuleDesignName, v => settings.CurrentUserModuleDesignName = v ?? string.Empty);
            FontFamily = Bind(settings.FontFamily, v => settings.FontFamily = v ?? string.Empty);
            FontSize = Bind(settings.FontSize, v => settings.FontSize = v);

            // The manager is looked up when the command runs, not when the view model is built.
            EditAppAccessConditionsCommand.Subscribe(() => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Property?
                .SetConditionProperty(settings, nameof(AppSettingsDesign.AppAccessConditions), settings.CurrentUserModuleDesignName));
        }

        /// <summary>
        /// 値が変わったら設定に書いてUndoの状態を保持する
        /// </summary>
        private static ReactiveProperty<T> Bind<T>(T value, Action<T> set)
        {
            // Without RaiseLatestValueOnSubscribe the subscription does not fire for the initial
            // value, so building the view model records no undo state; DistinctUntilChanged skips
            // setting the same value again.
            var property = new ReactiveProperty<T>(value, ReactivePropertyMode.DistinctUntilChanged);
            property.Subscribe(v =>
            {
                set(v);
                // No undo state is recorded when this returns null; the value is written anyway.
                UndoManager.GetAppSettingsUndoManager()?.Process();
            });
            return property;
        }
    }
}
