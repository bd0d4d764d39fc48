/*
 * Stores a language entry as a titled DBData record with a GUID, description, group name and a
 * colour held as four separate channel bytes. The Color property is a view over those bytes:
 * reading it builds a WPF Color from them, and writing it splits one back. So the byte properties
 * and Color always agree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace PrilaFens.DB_SettingsData
{
    [Serializable]
    class DBD_Language : DBData
    {
        string guid;
        string description;
        string group;
        /// <summary>
        /// Each channel ranges from 0 to 255. Changing one byte alters only that channel of the
        /// next Color read.
        /// </summary>
        byte colorA;
        byte colorR;
        byte colorG;
        byte colorB;
        /// <summary>
        /// The channels come in A, R, G, B order, matching the order Color.FromArgb takes in the
        /// Color getter.
        /// </summary>
        public DBD_Language(string guid,
            string title, 
            string description, 
            string group, 
            byte colorA, 
            byte colorR,
            byte colorG, 
            byte colorB) : base (title)
        {
            this.guid = guid;
            this.description = description;
            this.group = group;
            this.colorA = colorA;
            this.colorR = colorR;
            this.colorG = colorG;
            this.colorB = colorB;
        }

        public string Guid
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }


        public string Description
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


        public string Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }


        public byte ColorA
        {
            get
            {
                return colorA;
            }
            set
            {
                colorA = value;
            }
        }


        public byte ColorR
        {
            get
            {
                return colorR;
            }
            set
            {
                colorR = value;
            }
        }


        public byte ColorG
        {
            get
            {
                return colorG;
            }
            set
            {
                colorG = value;
            }
        }


        public byte ColorB
        {
            get
            {
                return colorB;
            }
            set
            {
                colorB = value;
            }
        }

        public Color Color
        {
            get
            {
                // Example: bytes 255, 0, 128, 255 give an opaque colour with no red, half green
                // and full blue. A new Color is built on each read.
                return Color.FromArgb(colorA, colorR, colorG, colorB);
            }
            set
            {
                // All four channels are overwritten together, including alpha.
                colorA = value.A;
                colorR = value.R;
                colorG = value.G;
                colorB = value.B;
            }
        }
    }
}
