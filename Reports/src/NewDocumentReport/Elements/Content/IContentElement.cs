namespace Reports.NewDocumentReport.Elements.Content
{
    /// <summary>
    /// An element whose content is another element (borders, icons, links).
    /// </summary>
    public interface IContentElement : IElement<IElement>
    {
    }
}
