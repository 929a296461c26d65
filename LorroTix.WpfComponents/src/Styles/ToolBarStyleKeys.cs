/*
 * Exposes one ComponentResourceKey for a tool bar menu button style, built once in the static
 * constructor.
 */
using System.Windows;

namespace LorroTix.WpfComponents.Styles
{
    public static class ToolBarStyleKeys
    {
        #region StyleKeys

        private static ResourceKey _menuButtonStyleKey;

        #endregion StyleKeys

        #region Methods

        static ToolBarStyleKeys()
        {
            // Resources declared in XAML with a ComponentResourceKey of the same type and id
            // string match this key.
            _menuButtonStyleKey = new ComponentResourceKey(typeof(ToolBarStyleKeys), "ToolBarStyleKeys.MenuButtonStyleKey");
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns a resource key for the menu button style.
        /// </summary>
        public static ResourceKey MenuButtonStyleKey
        {
            get
            {
                return _menuButtonStyleKey;
            }
        }

        #endregion Properties
    }
}
