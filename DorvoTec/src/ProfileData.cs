using System;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec {
    public class ProfileData : IInlineSerialization, ICloneable {
        //  used to track RemapID during the deserialization process
        private bool deserializing = false;
        #region Datamembers
        /// <summary>
        /// An object built without arguments keeps these defaults until Deserialize or the setters
        /// replace them.
        /// </summary>
        private string datastring = "0.0";
        private string name = "name";
        #endregion Datamembers
        #region Constructors
        public ProfileData(string _datastring,string _name) {
            datastring = _datastring;
            name = _name;
        }
        /// <summary>
        /// Constructs an empty  ProfileData object having all default settings.
        /// </summary>
        public ProfileData() { }
        #endregion Constructors
        /// <summary>
        /// Constructs a ProfileData object with default settings; the archive is not read.
        /// </summary>
        /// <param name="archive">The archive to serialize from.</param>
        protected ProfileData(StructuredDeserializationArchive archive) {
        }
        public void Serialize(StructuredSerializationArchive archive) {
            // Any change to what is written here needs the version bumped and matching handling in
            // Deserialize, or older saves stop reading back.
            archive.WriteVersion(2, 0, 0, 2);
           archive.Write(datastring);
            archive.Write(name);
        }

        public  void Deserialize(StructuredDeserializationArchive archive) {
            
            // Reads must mirror Serialize exactly: version first, then the value, then the name,
            // so a reorder on either side breaks loading of saved files.
            archive.ReadVersion(2, 0, 0, 2);
            datastring = archive.ReadString();
            name = archive.ReadString();
        }

        #region Configuration
        public bool Deserializing {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion Configuration
        #region ICloneable
        public object Clone() {
            // Both fields are strings, so the shallow copy yields an independent object; the
            // Deserializing flag is copied along with the data.
            object theClone = MemberwiseClone();
            return theClone;
        }
        #endregion ICloneable
        #region Public methods
        public string DataString {
            get { return datastring; }
            set { datastring = value; }
        }
        public string Name {
            get { return name; }
            set { name = value; }
        }
        #endregion Public methods
    }
}
