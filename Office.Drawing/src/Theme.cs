/*
 * Holds a document theme, read from and written to a "theme" element: a name, color, font and
 * format schemes, object style defaults and a list of extra color schemes. The three schemes
 * travel inside a BaseStyles child. Reading assigns them through the public setters, so with an
 * enabled undo manager a read records undo steps, and it raises change notifications to any
 * subscribers. ColorScheme and FontScheme record the value they replace inside a composite undo
 * scope before changing it, FormatScheme only notifies, and the remaining properties do neither.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Office.Core.Serialization;
using System.ComponentModel;
using Office.Core;


namespace Office.Drawing
{
    public class Theme : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        public List<ColorSchemeAndMapping> ExtraColorSchemes 
        { get { return _extraColorSchemes; } }

        private FormatScheme _fmtScheme;
        /// <summary>
        /// Starts empty, but ReadXml replaces the whole list with the result of
        /// ReadOptionalListElement. WriteXml and Clone both allow it to be null.
        /// </summary>
        private List<ColorSchemeAndMapping> _extraColorSchemes = new List<ColorSchemeAndMapping>();

        private UndoManager _undoManager;
        public UndoManager UndoManager
        {
            get { return _undoManager; }
            set { _undoManager = value; }
        }

       
        public string Name { get; set; }


        private ColorScheme _colorScheme;

        public ColorScheme ColorScheme
        {
            get { return _colorScheme; }
            set {
                // createUndoScope returns null when there is no manager or it is disabled, and a
                // using block on null just runs the body, so the setter works the same without
                // undo.
                using (createUndoScope("Color"))
                {
                    if (UndoManager != null && UndoManager.IsEnabled)
                    {
                        // The unit captures the scheme about to be replaced, so it must be added
                        // before the assignment below; undoing it calls this setter again with the
                        // old scheme.
                        UndoManager.Add(new SetColorSchemeUndoUnit(this, _colorScheme));
                    }
                    _colorScheme = value;
                    notifyPropertyChanged("ColorScheme");
                }
            }
        }

        UndoUnitScope createUndoScope(string s)
        {
            if (UndoManager == null || !UndoManager.IsEnabled) return null;
            return new UndoUnitScope(new Office.Core.Internals.CompositeUndoUnit(s), UndoManager);
        }


        private FontScheme _fontScheme;

        public FontScheme FontScheme
        {
            get { return _fontScheme; }
            set
            {
                using (createUndoScope("Font"))
                {
                    if (UndoManager != null && UndoManager.IsEnabled)
                    {
                        // The lambda restores the old font scheme through this setter, so an undo
                        // also notifies listeners and, when undo is enabled, records a new unit.
                        UndoManager.Add(new PropertyUndoUnit<FontScheme>(ft => this.FontScheme = ft, _fontScheme));
                    }
                    _fontScheme = value;
                    notifyPropertyChanged("FontScheme");
                }
            }
        }

        public FormatScheme FormatScheme
        {
            get { return _fmtScheme; }
            set
            {
                _fmtScheme = value;
                notifyPropertyChanged("FormatScheme");
            }
        }



        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (var innerContext = context.Read("theme"))
            {
                this.Name = innerContext.GetString("name");
                var themeElements = innerContext.ReadElement<BaseStyles>();
                this.ColorScheme = themeElements.ColorScheme;
                this.FontScheme = themeElements.FontScheme;
                this.FormatScheme = themeElements.FormatScheme;
                this.ObjectStyleDefaults = innerContext.ReadOptionalElement<ObjectStyleDefaults>("objectDefaults");
                this._extraColorSchemes = innerContext.ReadOptionalListElement<ColorSchemeAndMapping>("extraClrSchemeLst", "extraClrScheme");
                innerContext.WarnIf("custClrLst");
                innerContext.WarnIf("ext");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (var innerContext = context.Write("theme"))
            {
                innerContext.SetString("name", this.Name);
                
                var themeElements = new BaseStyles()
                {
                    ColorScheme = this.ColorScheme,
                    FontScheme = this.FontScheme,
                    FormatScheme = this.FormatScheme
                };
                innerContext.WriteElement(themeElements);
                innerContext.WriteOptionalElement(this.ObjectStyleDefaults);
                // The "extraClrSchemeLst" wrapper is written whenever the list exists, even when
                // it has no entries.
                if (_extraColorSchemes != null)
                {
                    using (var clrSchemeLstElement = innerContext.Write("extraClrSchemeLst"))
                    {
                        foreach (var node in this.ExtraColorSchemes)
                        {
                            clrSchemeLstElement.WriteElement(node);
                        }
                    }
                }
                // custClrLst and ext are not stored by this class; both ReadXml and WriteXml only
                // pass their names to WarnIf.
                innerContext.WarnIf("custClrLst");
                innerContext.WarnIf("ext");
            }
        }

        #endregion

        /// <summary>
        /// Copies references only: the schemes, object defaults and undo manager are shared with
        /// the original, and only the extra scheme list is a new list holding the same items.
        /// Fields are set directly, so no undo step or notification occurs, and event subscribers
        /// are not copied.
        /// </summary>
        public Theme Clone()
        {
            Theme clone = new Theme();
            clone._fontScheme = this._fontScheme;
            clone.Name = this.Name;
            clone._objectStyleDefaults = this._objectStyleDefaults;
            clone._colorScheme = this._colorScheme;
            clone._undoManager = this._undoManager;
            clone._fmtScheme = this._fmtScheme;
            clone._extraColorSchemes = this._extraColorSchemes == null ? null : new List<ColorSchemeAndMapping>(this._extraColorSchemes);
            return clone;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber leaving between the check and the call
            // cannot cause a call on null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private ObjectStyleDefaults _objectStyleDefaults;

        public ObjectStyleDefaults ObjectStyleDefaults
        {
            get { return _objectStyleDefaults; }
            set { _objectStyleDefaults = value; }
        }

    }
}
