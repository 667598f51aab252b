// Stand-in for the AbpExt.FileManagement upload result type (package not served).
namespace AbpExt.FileManagement.FileUploaders;

public class FileUploadResultDto
{
    public string FileName { get; set; }
    public string OriginalName { get; set; }
    public string ContentType { get; set; }
}
