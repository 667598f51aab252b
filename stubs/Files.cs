// Stand-in for the AbpExt.FileManagement file service, storing files and JSON records in a folder (package not served).
using System.Text.Json;
using AbpExt.FileManagement.FileUploaders;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Content;

namespace AbpExt.FileManagement.Files;

/// <summary>
/// Keeps files in a folder under the content root named by the FileManagement:Path setting:
/// UploadAsync saves the stream under a new Guid name with its extension, CreateAsync writes the
/// record as its id plus .json, and DownloadFileAsync reads that record, then the bytes at its
/// FilePath.
/// </summary>
public class FilesDto : EntityDto<Guid>
{
    public string FilePath { get; set; }
    public string OriginalName { get; set; }
    public string ContentType { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
}

public class CreateUpdateFilesDto
{
    public string FilePath { get; set; }
    public string OriginalName { get; set; }
    public string ContentType { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
}

public interface IFilesAppService : IApplicationService
{
    Task<FileUploadResultDto> UploadAsync(IRemoteStreamContent file);
    Task<FilesDto> CreateAsync(CreateUpdateFilesDto input);
    Task<(FilesDto, byte[])> DownloadFileAsync(Guid id);
}

public class FilesAppService : ApplicationService, IFilesAppService
{
    private readonly string _folder;

    public FilesAppService(IConfiguration configuration, IHostEnvironment environment)
    {
        _folder = Path.Combine(environment.ContentRootPath, configuration["FileManagement:Path"]);
    }

    public async Task<FileUploadResultDto> UploadAsync(IRemoteStreamContent file)
    {
        Directory.CreateDirectory(_folder);
        var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
        await using (var target = File.Create(Path.Combine(_folder, fileName)))
        {
            await file.GetStream().CopyToAsync(target);
        }

        return new FileUploadResultDto { FileName = fileName, OriginalName = file.FileName, ContentType = file.ContentType };
    }

    public async Task<FilesDto> CreateAsync(CreateUpdateFilesDto input)
    {
        Directory.CreateDirectory(_folder);
        var record = new FilesDto
        {
            Id = Guid.NewGuid(),
            FilePath = input.FilePath,
            OriginalName = input.OriginalName,
            ContentType = input.ContentType,
            Code = input.Code,
            Description = input.Description
        };
        await File.WriteAllTextAsync(Path.Combine(_folder, record.Id + ".json"), JsonSerializer.Serialize(record));
        return record;
    }

    public async Task<(FilesDto, byte[])> DownloadFileAsync(Guid id)
    {
        var recordPath = Path.Combine(_folder, id + ".json");
        if (!File.Exists(recordPath))
        {
            throw new UserFriendlyException("File not found.");
        }

        var record = JsonSerializer.Deserialize<FilesDto>(await File.ReadAllTextAsync(recordPath));
        var bytes = await File.ReadAllBytesAsync(Path.Combine(_folder, record.FilePath));
        return (record, bytes);
    }
}
