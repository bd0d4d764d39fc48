/*
 * Two contracts: testing a match against an object, and supplying a Guid identifier.
 */
namespace Dialogs
{
    using System;
    internal interface DependencyLink
    {
        bool Matches(object p0);
    }

    internal interface IIdentifiable
    {
        Guid GetIdentifier();
    }
}
