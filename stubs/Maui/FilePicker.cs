// Stand-ins for Essentials' FilePicker and FilePickerFileType as the app calls them. On plain .NET
// FilePickerFileType's static file types and FileResult.OpenReadAsync throw
// NotImplementedInReferenceAssemblyException. A type in source wins over the Essentials one
// (CS0436): FilePickerFileType.Images gives Android's image types, and FilePicker.Default asks the
// stand-in user and returns a file that opens like Android's.
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.Storage
{
    public static class FilePickerFileType
    {
        public static dynamic Images => Activator.CreateInstance(
            typeof(PickOptions).GetProperty(nameof(PickOptions.FileTypes))!.PropertyType,
            new Dictionary<DevicePlatform, IEnumerable<string>> { [DevicePlatform.Android] = new[] { "image/png", "image/jpeg" } });
    }

    public static class FilePicker
    {
        public static Melvador.Host.ReadableFilePicker Default { get; } = new();
    }
}

namespace Melvador.Host
{
    public sealed class ReadableFilePicker
    {
        public Task<ReadableFile> PickAsync(PickOptions options = null)
            => Task.FromResult(StandInUser.Answer("File picker: " + options?.PickerTitle, null) is { Length: > 0 } path
                ? new ReadableFile(path) : null);
    }

    public sealed class ReadableFile(string fullPath) : FileResult(fullPath)
    {
        public new Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}
