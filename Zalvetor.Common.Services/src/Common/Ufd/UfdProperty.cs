namespace Zalvetor.Common.Services.Common.Ufd
{
    /// <summary>
    /// One name=value line of a UFD file section.
    /// </summary>
    public class UfdProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
