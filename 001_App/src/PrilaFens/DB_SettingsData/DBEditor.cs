/*
 * Serializable container for a versioned binary payload with an id, title and description, plus a
 * target location kept only in memory. Save passes that location and the whole object to
 * ZipSerializer.SaveToZip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MessageBox = System.Windows.MessageBox;

namespace PrilaFens.DB_SettingsData
{
    [Serializable]
    class DBEditor
    {
        protected string id;
        protected string title;
        protected string description;
        protected int version;
        byte[] binaryData;

        /// <summary>
        /// These fields are not serialized, so a deserialized copy carries neither the path nor the
        /// inner file name until they are assigned.
        /// </summary>
        [NonSerialized]
        internal string path;
        [NonSerialized]
        internal string innerFileName;
        /// <summary>
        /// Parameters are stored as given, and the byte array is kept by reference.
        /// </summary>
        internal DBEditor(string path, string innerFileName, string id, string title, string description, byte[] binaryData, int version)
        {
            this.id = id;
            this.title = title;
            this.description = description;
            this.binaryData = binaryData;
            this.version = version;
            this.path = path;
            this.innerFileName = innerFileName;
        }

        /// <summary>
        /// The id is read-only after construction.
        /// </summary>
        internal string ID
        {
            get
            {
                return id;
            }
        }

        internal string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        internal string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        internal int Version  
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// The getter and setter pass the array itself, without copying it.
        /// </summary>
        internal byte[] BinaryData
        {
            get
            {
                return binaryData;
            }
            set
            {
                binaryData = value;
            }
        }

        internal void Save()
        {
            // If either value equals the empty string, Save does nothing and signals this with no
            // error or return value.
            if (path != string.Empty && innerFileName != string.Empty)
            {
                ZipSerializer.SaveToZip(path, innerFileName, this);
            }
        }
    }
}
