/*
 * Base for serializable titled records. Each instance gets a ResourceKey identity when
 * constructed, and subclasses override Apply to act on a target object.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrilaFens.DB_SettingsData
{
    [Serializable]
    class DBData
    {
        /// <summary>
        /// The key itself is not serialized, but its id text in iid_Str is. OnDeserialized rebuilds
        /// the key from that text.
        /// </summary>
        [NonSerialized]
        ResourceKey iid;
        string iid_Str;
        protected string title;

        internal DBData(string title)
        {
            iid = new ResourceKey(31);
            iid_Str = iid.GetId().ToString();
            
            this.title = title;
        }

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            iid = new ResourceKey(31, iid_Str);
        }


        internal ResourceKey ID
        {
            get
            {
                return iid;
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

        internal virtual bool Apply(object obj)
        {
            // The base accepts any object, including null.
            return true;
        }
    }
}
