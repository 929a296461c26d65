namespace Zalvetor.Common.Services.Interfaces.Licensing
{
    /// <summary>
    /// The program's updates: whether the licence entitles it to download updates.
    /// </summary>
    public interface IVersionUpdateService
    {
        bool IsLicenseValid { get; }
    }
}
