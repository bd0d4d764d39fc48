using System;
using System.Collections.Generic;

namespace PrilaFens
{
    /// <summary>
    /// The trial model of the "New Build0" / "New Save0" buttons: the layer names it is built
    /// with, written to a file as a whole by the serializer.
    /// </summary>
    [Serializable]
    internal sealed class TestModel
    {
        internal List<string> LayerNames = new List<string>();

        /// <summary>Adds the named layer once; building it again keeps the one already there.</summary>
        internal void BuildDefaultLayers(string name)
        {
            if (!LayerNames.Contains(name))
            {
                LayerNames.Add(name);
            }
        }
    }
}
