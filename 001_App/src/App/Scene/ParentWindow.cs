using System;

namespace App.Scene
{
    /// <summary>
    /// The window whose record's keywords the keyword editor edits: ysm() is the record's id, the
    /// GUID the keyword record of the settings database is kept under.
    /// </summary>
    internal interface ParentWindow
    {
        Guid ysm();
    }
}
