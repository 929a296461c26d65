namespace Plugins
{
    /// <summary>
    /// Marks a plugin: a class the program finds by its PluginAttribute and loads at run time
    /// (file loaders, data plugins, codecs, table layouts, data displayers).
    /// </summary>
    public interface IPlugin
    {
    }
}
