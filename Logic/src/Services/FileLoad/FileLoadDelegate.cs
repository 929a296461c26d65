/*
 * Callback signatures for a file load and for a failed file load.
 */
namespace Logic.Services.FileLoad
{
    public delegate void FileLoadDelegate(FileLoadEventArgs e);

    public delegate void FileLoadFailedDelegate(FileLoadFailedEventArgs e);
}
