/// <summary>
/// A node the model's build passes visit (the context keeps them as its observers): Visit when a
/// pass reaches it, Leave when the pass is done with it and its children.
/// </summary>
internal interface INodeVisitor
{
    void Visit(BuildOptions options);

    void Leave(BuildOptions options);
}
