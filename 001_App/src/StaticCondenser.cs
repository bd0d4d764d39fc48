using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Condenses out degrees of freedom with negligible load, leaving a smaller system over the loaded
/// ones, and can expand reduced solutions back to full size.
/// </summary>
public sealed class StaticCondenser
{
    private SparseMatrix Ered;
    private double[] Fred;
    private Matrix<double> Tmat;
    private int[] keepIdx;
    private int[] removeIdx;

    public StaticCondenser() { }

    public SparseMatrix GetReducedMatrix() => Ered;
    private void SetEred(SparseMatrix value) => Ered = value;

    public double[] GetReducedLoad() => Fred;
    private void SetFred(double[] value) => Fred = value;

    public Matrix<double> GetTransform() => Tmat;
    private void SetTmat(Matrix<double> value) => Tmat = value;

    public int[] GetRetainedIndices() => keepIdx;
    private void SetKeepIdx(int[] value) => keepIdx = value;

    public int[] GetCondensedIndices() => removeIdx;
    private void SetRemoveIdx(int[] value) => removeIdx = value;

    /// <summary>
    /// K must be square, stored in compressed-row form, with F of length K.RowCount; the storage
    /// cast fails for any other sparse layout.
    /// </summary>
    public void Condense(SparseMatrix K, double[] F, double epsilon)
    {
        int n = K.RowCount;
        var keepList = new System.Collections.Generic.List<int>();
        var removeList = new System.Collections.Generic.List<int>();

        // Determine keep/remove based on force magnitude
        for (int i = 0; i < n; i++)
        {
            // Equality with epsilon counts as negligible, so that index is condensed out.
            if (System.Math.Abs(F[i]) > epsilon) keepList.Add(i);
            else removeList.Add(i);
        }

        SetKeepIdx(keepList.ToArray());
        SetRemoveIdx(removeList.ToArray());

        int r = GetRetainedIndices().Length;
        int m = GetCondensedIndices().Length;
        // With nothing condensed, K and F themselves are returned as the reduced system, not
        // copies, and the transform stays unset.
        if (m == 0)
        {
            // Nothing removed
            SetEred(K);
            SetFred(F);
            return;
        }

        // Map each old index to new index inside A66 and A11
        int[] map66 = new int[n];
        int[] map11 = new int[n];
        for (int i = 0; i < n; i++)
        {
            map66[i] = -1;
            map11[i] = -1;
        }

        // An index is set in exactly one map; -1 in map11 marks a retained index.
        for (int a = 0; a < r; a++)
            map66[GetRetainedIndices()[a]] = a;
        for (int b = 0; b < m; b++)
            map11[GetCondensedIndices()[b]] = b;

        // Build submatrices by scanning entries
        var list66 = new System.Collections.Generic.List<(int, int, double)>();
        var list11 = new System.Collections.Generic.List<(int, int, double)>();
        var list61 = new System.Collections.Generic.List<(int, int, double)>();
        var list16 = new System.Collections.Generic.List<(int, int, double)>();

        var storage = (MathNet.Numerics.LinearAlgebra.Storage.SparseCompressedRowMatrixStorage<double>)K.Storage;
        var vals = storage.Values;
        int[] colIdx = storage.ColumnIndices;
        int[] rowPtr = storage.RowPointers;

        for (int i = 0; i < n; i++)
        {
            int s = rowPtr[i];
            int e = rowPtr[i + 1];
            for (int p = s; p < e; p++)
            {
                int j = colIdx[p];
                double val = vals[p];
                bool iRem = map11[i] != -1;
                bool jRem = map11[j] != -1;

                // Each stored entry goes to one of four blocks: retained-retained,
                // removed-retained, retained-removed or removed-removed.
                if (!iRem && !jRem) list66.Add((map66[i], map66[j], val));
                else if (iRem && !jRem) list16.Add((map11[i], map66[j], val));
                else if (!iRem && jRem) list61.Add((map66[i], map11[j], val));
                else list11.Add((map11[i], map11[j], val));
            }
        }

        // Create sparse submatrices
        var A66 = SparseMatrix.OfIndexed(r, r, list66);
        var A11 = SparseMatrix.OfIndexed(m, m, list11);
        // A16 is retained rows by removed columns, filled from list61; A61 is the reverse, filled
        // from list16.
        var A16 = SparseMatrix.OfIndexed(r, m, list61);
        var A61 = SparseMatrix.OfIndexed(m, r, list16);

        // Extract f1
        SetFred(new double[r]);
        // Loads on condensed indices are at most epsilon and are dropped, not carried into the
        // reduced load.
        for (int i = 0; i < r; i++) GetReducedLoad()[i] = F[GetRetainedIndices()[i]];

        // Solve A11 * T = A61
        SetTmat(A11.Solve(A61));

        // Compute A66_prime = A66 - A16 * T
        Matrix<double> correction = A16 * GetTransform();
        // Schur complement; with one retained and one removed index where A66 is 4, A16 and A61
        // are 2 and A11 is 1, T is 2 and the result is 0.
        Matrix<double> A66_prime_dense = A66 - correction;

        // Convert back to sparse
        var A66_prime = SparseMatrix.OfMatrix(A66_prime_dense);
        SetEred(A66_prime);
    }

    /// <summary>
    /// z66 has one column per load case and one row per retained index in retained order; Condense
    /// must have condensed at least one index, or the transform is unset.
    /// </summary>
    public Matrix<double> Expand(Matrix<double> z66)
    {
        int r = GetRetainedIndices().Length;
        int m = GetCondensedIndices().Length;
        int k = z66.ColumnCount;
        int n = r + m;

        // Condensed values follow from the first block row: A11 z1 plus A61 z6 is zero, so z1 is
        // minus T times z6.
        Matrix<double> z16 = -GetTransform() * z66; // m x k
        var z = Matrix<double>.Build.Dense(n, k);

        for (int loadCase = 0; loadCase < k; loadCase++)
        {
            for (int c = 0; c < r; c++)
                z[GetRetainedIndices()[c], loadCase] = z66[c, loadCase];
            for (int q = 0; q < m; q++)
                z[GetCondensedIndices()[q], loadCase] = z16[q, loadCase];
        }

        return z;
    }
}
