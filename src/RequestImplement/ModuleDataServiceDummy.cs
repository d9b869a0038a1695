/*
 * Data service for design time that touches no storage. Reads and lists return new empty objects,
 * uploads return an empty FileInfo and downloads an empty stream, so pages can render without real
 * data.
 */
using System.IO;
using System.Net.Http;
using Codeer.LowCode.Blazor.DataIO;
using Codeer.LowCode.Blazor.Repository.Data;
using Codeer.LowCode.Blazor.Repository.Match;
using Codeer.LowCode.Blazor.RequestInterfaces;
using Codeer.LowCode.Blazor.Utils;
using FileInfo = Codeer.LowCode.Blazor.DataIO.FileInfo;

namespace Codeer.LowCode.Blazor.Designer.RequestImplement
{
    internal class ModuleDataServiceDummy : IModuleDataService
    {
        /// <summary>
        /// The returned record has only its Name set to the requested module design name; id and
        /// layout are ignored.
        /// </summary>
        public async Task<ModuleData> GetAsync(string moduleDesignName, string id, string layout) { await Task.CompletedTask; return new ModuleData { Name = moduleDesignName }; }
        public async Task<Paging<ModuleData>> GetListAsync(SearchCondition condition, int pageIndex, bool withLock) { await Task.CompletedTask; return new(); }
        public async Task<MemoryStream> GetListByExcelFileAsync(SearchCondition condition) { await Task.CompletedTask; return new MemoryStream(); }
        public async Task<Paging<ModuleData>> GetListWithLockAsync(SearchCondition condition) { await Task.CompletedTask; return new(); }
        public async Task<ModuleData> GetWithLockAsync(string moduleDesignName, string id) { await Task.CompletedTask; return new(); }
        public async Task<List<ModuleSubmitResult>> SubmitAsync(List<ModuleSubmitData> data) { await Task.CompletedTask; return new(); }
        /// <summary>
        /// Unlike the other submit call, this returns null rather than an empty list, so callers
        /// must handle null here.
        /// </summary>
        public async Task<List<ModuleSubmitResult>> SubmitByExcelFileAsync(string moduleName, StreamContent content) { await Task.CompletedTask; return null; }
        public async Task<FileInfo> UploadFile(string moduleName, string fieldName, string fileName, StreamContent content) { await Task.CompletedTask; return new FileInfo(); }
        public async Task<MemoryStream> DownloadFile(string moduleName, string fieldName, string id) { await Task.CompletedTask; return new MemoryStream(); }
    }
}
