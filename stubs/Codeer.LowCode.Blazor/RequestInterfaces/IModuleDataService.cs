// Replaces part of the runtime library Codeer.LowCode.Blazor: reading and writing module data.
using Codeer.LowCode.Blazor.DataIO;
using Codeer.LowCode.Blazor.Repository.Data;
using Codeer.LowCode.Blazor.Repository.Match;
using FileInfo = Codeer.LowCode.Blazor.DataIO.FileInfo;

namespace Codeer.LowCode.Blazor.RequestInterfaces;

public interface IModuleDataService
{
    Task<ModuleData> GetAsync(string moduleDesignName, string id, string layout);
    Task<ModuleData> GetWithLockAsync(string moduleDesignName, string id);
    Task<Paging<ModuleData>> GetListAsync(SearchCondition condition, int pageIndex, bool withLock);
    Task<Paging<ModuleData>> GetListWithLockAsync(SearchCondition condition);
    Task<MemoryStream> GetListByExcelFileAsync(SearchCondition condition);
    Task<List<ModuleSubmitResult>> SubmitAsync(List<ModuleSubmitData> data);
    Task<List<ModuleSubmitResult>> SubmitByExcelFileAsync(string moduleName, StreamContent content);
    Task<FileInfo> UploadFile(string moduleName, string fieldName, string fileName, StreamContent content);
    Task<MemoryStream> DownloadFile(string moduleName, string fieldName, string id);
}
