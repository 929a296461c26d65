/*
 * Holds the attributes of a spreadsheet's fileVersion element and round-trips them through the
 * IOfficeXmlSerializable read and write hooks. ReadXml assigns all five fields from optional
 * attributes, so a read replaces every earlier value, even for attributes that are absent.
 * WriteXml emits the same five attributes from the fields, so values set through the properties
 * after a read are the ones written back.
 */
namespace Office.Spreadsheet {
    using System;
    using Core.Serialization;

    public class FileVersion : IOfficeXmlSerializable {
        private string appName;
        private string lastEdited;
        private string lowestEdited;
        private string rupBuild;
        private Guid? codeName;
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an
        /// IOfficeXmlSerializable reference and not from the public surface of FileVersion.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
            using ( var read = context.Read( "fileVersion" ) ) {
                // Goes through the ApplicationName setter, which only stores into appName, so the
                // effect is the same as the direct field assignments below.
                ApplicationName = read.GetOptionalString( "appName" );
                lastEdited = read.GetOptionalString( "lastEdited" );
                lowestEdited = read.GetOptionalString( "lowestEdited" );
                rupBuild = read.GetOptionalString( "rupBuild" );
                codeName = read.GetOptionalGuid( "codeName" );
            }
        }

        /// <summary>
        /// Attribute names and order mirror ReadXml, so a read followed by a write reproduces the
        /// same attribute set.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
            using ( var write = context.Write( "fileVersion" ) ) {
                write.SetOptionalString( "appName", appName );
                write.SetOptionalString( "lastEdited", lastEdited );
                write.SetOptionalString( "lowestEdited", lowestEdited );
                write.SetOptionalString( "rupBuild", rupBuild );
                write.SetOptionalGuid( "codeName", codeName );
            }
        }


        public string ApplicationName { 
            get { return appName; } 
            set { appName = value; }
        }

        public string LastEdited {
            get { return lastEdited; }
            set { lastEdited = value; }
        }

        public string LowestEdited {
            get { return lowestEdited; }
            set { lowestEdited = value; }
        }

        /// <summary>
        /// Exposes the rupBuild attribute under a different public name.
        /// </summary>
        public string BuildNumber {
            get { return rupBuild; }
            set { rupBuild = value; }
        }

        public Guid? CodeName {
            get { return codeName; }
            set { codeName = value; }
        }

    }
}
