/*
 * Keeps JSON files in an .ide folder inside the designer's current file directory. Load and Save
 * resolve that folder first; without a current directory, Load returns default(T) and Save writes
 * nothing.
 */
using Codeer.LowCode.Blazor.Json;
using Microsoft.Extensions.DependencyInjection;
using System.IO;

namespace Codeer.LowCode.Blazor.Designer
{
    internal static class DevEnvPersistence
    {
        static string GetDevEnvPersistFolder()
        {
            var current = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Vm;
            var path = current?.CurrentFileDirectory;
            if (string.IsNullOrEmpty(path)) return null;

            var dir = Path.Combine(path, ".ide");
            // Load also creates this folder, even when it then finds no file to read.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            return dir;
        }
        public static T Load<T>(string fileName)
        {
            var path = GetDevEnvPersistFolder();
            if (path == null) return default;
            else
            {
                var file = Path.Combine(path, fileName);
                // A missing file also yields default(T), the same result as having no current
                // directory.
                if (!File.Exists(file)) return default;
                else return JsonConverterEx.DeserializeObject<T>(File.ReadAllText(file));
            }
        }
        public static void Save<T>(string fileName, T value)
        {
            var path = GetDevEnvPersistFolder();
            if (path == null) return;
            else File.WriteAllText(Path.Combine(path, fileName), JsonConverterEx.SerializeObject(value, true));
        }
    }
}
