using System;
using System.ComponentModel;
using Common.Resources;
using Data.EntityKey;
using Services;
using Utils.Types;

namespace Data
{
    /// <summary>
    /// A bookmark the examiner set on an entity: a model, an inner model (then EntityParent is the
    /// model holding it) or a file node.
    /// </summary>
    public class EntityBookmark : IIdentifiable, IIndexable, IUniqueInfo, INotifyPropertyChanged
    {
        private string _name;
        private string _description;
        private TimeStamp _lastModifiedDate;
        private bool _isSelected;

        public EntityBookmark()
        {
            Id = Guid.NewGuid();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id { get; private set; }

        /// <summary>
        /// The number the examiner sees; unique in a project.
        /// </summary>
        public int BookmarkId { get; set; }

        public int Index { get; set; }

        public IIdentifiable Entity { get; set; }

        public IIdentifiable EntityParent { get; set; }

        /// <summary>
        /// The kind of the entity, as shown.
        /// </summary>
        public string EntityTypeName { get; set; }

        public Guid ProjectGuid { get; set; }

        public TimeStamp CreationDate { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public TimeStamp LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set
            {
                _lastModifiedDate = value;
                OnPropertyChanged("LastModifiedDate");
            }
        }

        /// <summary>
        /// The bookmark as its tooltip shows it and as the grids search it: "Name: ... \nDescription:
        /// ..." with localized labels.
        /// </summary>
        public string Format
        {
            get
            {
                return string.Format("{0}: {1} \n{2}: {3}", ResourceService.GetString("GlobalName"), Name,
                    ResourceService.GetString("GlobalDescription"), Description);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// A bookmark's key carries the hash of its entity's key, so a bookmark is found again on
        /// the same entity of another load.
        /// </summary>
        public EntityKey.EntityKey GetEntityKey()
        {
            var key = new EntityKey.EntityKey(this);
            var entity = Entity as IUniqueInfo;
            if (entity != null)
                key.HashCode = entity.GetEntityKey().HashCode;
            return key;
        }

        public bool EqualsByKey(EntityKey.EntityKey key)
        {
            return GetEntityKey().Equals(key);
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return string.Format("Bookmark {0} '{1}'", BookmarkId, Name);
        }
    }
}
