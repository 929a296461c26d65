/*
 * Groups two attribute sets, the plain core attributes and the Office core attributes, so both can
 * be read from and written to one element context together. Each set is created on first access,
 * and reading and writing both go core first, then Office core.
 */
using Office.Core.Serialization;

namespace Office.Vml
{
    class AllCoreAttributes 
    {
        public void ReadXml(ReadContext context)
        {
            this.CoreAttributes.ReadXml(context);
            this.OfficeCoreAttributes.ReadXml(context);
        }

        public void WriteXml(WriteContext context)
        {
            this.CoreAttributes.WriteXml(context);
            this.OfficeCoreAttributes.WriteXml(context);
        }

        #region property CoreAttributes

        public CoreAttributes CoreAttributes
        {
            get
            {
                // Lazy creation means ReadXml and WriteXml never meet a null set, even if nothing
                // was ever assigned.
                if (_core == null)
                    _core = new CoreAttributes();
                return _core;
            }
        }
        CoreAttributes _core;

        #endregion

        #region property OfficeCoreAttributes

        public OfficeCoreAttributes OfficeCoreAttributes
        {
            get
            {
                if (_officeCore == null)
                    _officeCore = new OfficeCoreAttributes();
                return _officeCore;
            }
        }
        OfficeCoreAttributes _officeCore;

        #endregion
    }
}
