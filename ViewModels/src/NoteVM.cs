/*
 * Shows a note with its title. The subtitle is a preview of at most the first 150 characters of
 * its body.
 */
using System;
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( Note ) )]
    public class NoteVM : ModelVM<Note> {
        public NoteVM(Note content) : base(content) {
        }

        public override Bitmap ClassIcon {
            get { return Icons.note_32; }
        }

        public override Bitmap Icon {
            get { return Icons.note_16; }
        }

        public override string Title {
            get { return Content.Title.Value; }
        }

        public override string Subtitle {
            get {
                if ( Content.Body.HasContent ) {
                    // Math.Min keeps Substring in range for bodies shorter than 150 characters, so
                    // a 40-character body is returned whole.
                    return Content.Body.Value.Substring( 0, Math.Min( 150, Content.Body.Value.Length ) );
                }
                return "";
            }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsNotePlural"); }
        }
    }
}
