/// <summary>
/// A four-sided face of a mesh: the ids of its four vertices in order round its edge
/// (TriangleMeshBuilder pairs two triangles that share an edge into one).
/// </summary>
public struct Quad
{
    public readonly int A;
    public readonly int B;
    public readonly int C;
    public readonly int D;

    public Quad(int a, int b, int c, int d)
    {
        A = a;
        B = b;
        C = c;
        D = d;
    }
}
