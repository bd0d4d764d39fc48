/*
 * Finds natural modes of a structure from stiffness and mass matrices, and reduces those matrices
 * before the solve. ComputeEigenpairs passes dense column arrays to the native FEAST solver in
 * Intel MKL for all eigenvalues in an interval. It turns each eigenvalue into a (2π/√w, w, vector)
 * tuple, then hands the list to RotatePairs. RotatePairs realigns nearly equal modes against a
 * load vector and M-orthonormalizes them through NormalizeMassMod. The condensation methods split
 * degrees of freedom by a boundary index list, build blocks with ExtractSubMatrix, and form the
 * Schur complement K_aa − K_ab·K_bb⁻¹·K_ba.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;

internal sealed class FeastSolver
{
    /// <summary>
    /// Fills the 128-entry FEAST parameter array with defaults, so it must run before any value in
    /// it is changed or DfeastSygv is called.
    /// </summary>
    [DllImport("mkl_rt.2.dll", EntryPoint = "feastinit", CallingConvention = CallingConvention.Cdecl)]
    public static extern void FeastInit(IntPtr fpm);
    /// <summary>
    /// Dense generalized symmetric eigensolver A·x = λ·B·x restricted to eigenvalues in [Emin,
    /// Emax]; every IntPtr must point at pinned memory it can read or write.
    /// </summary>
    [DllImport("mkl_rt.2.dll", EntryPoint = "dfeast_sygv", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DfeastSygv(ref char uplo, ref int n,
                                   IntPtr a, ref int lda,
                                   IntPtr b, ref int ldb,
                                   IntPtr fpm, IntPtr epsout, IntPtr loop,
                                   IntPtr Emin, IntPtr Emax,
                                   ref int M0,
                                   IntPtr E, IntPtr X, IntPtr M, IntPtr res,
                                   IntPtr info);

    #region Method
    /// <summary>
    /// Works in place on results, which must be ordered so that nearly equal eigenvalues sit next
    /// to each other; mvec is not read here.
    /// </summary>
    public static void RotatePairs(Matrix<double> mass, List<(double velocity, double omega, Vector<double> vec)> results, Vector<double> fvec, Vector<double> mvec, double threshold)
    {
        int n = results.Count;

        for (int i = 0; i < n - 1; i++)
        {
            double vi = results[i].velocity;
            double vj = results[i + 1].velocity;
            double omega1 = results[i].omega;
            double omega2 = results[i + 1].omega;

            // 진동수 차이 상대값이 threshold 이하이면 겹침 방지 처리 실행
            if (System.Math.Abs(omega2 - omega1) / System.Math.Max(1, System.Math.Abs(omega1)) <= threshold)
            {
                // Only adjacent entries are compared, so two close modes separated by a third in
                // the list are never paired.
                var v1 = results[i].vec.Clone();
                var v2 = results[i + 1].vec.Clone();

                // The vector * vector operator is a dot product, so Mzj and the Atan2 argument are
                // the projections a = v1·M·f and b = v2·M·f.
                double Mzj = v1 * (mass * fvec);
                // With θ = atan2(b, a), the rotated newV1 takes the whole projection √(a²+b²) and
                // newV2 takes zero; for a = 3, b = 4, newV1 gets 5 and newV2 gets 0.
                double theta = System.Math.Atan2(v2 * (mass * fvec), Mzj);

                // v1과 v2를 θ만큼 회전
                double cos_theta = System.Math.Cos(theta);
                double sin_theta = System.Math.Sin(theta);
                // Both lines read the original v1 and v2, so neither rotated vector may overwrite
                // its input before the other is computed.
                var newV1 = v1 * cos_theta + v2 * sin_theta;
                var newV2 = -v1 * sin_theta + v2 * cos_theta;

                // 각각 M-노름 정규화
                NormalizeMassMod(mass, ref newV1, ref newV2);

                // 결과 리스트에 갱신
                results[i] = (vi, omega1, newV1);
                results[i + 1] = (vj, omega2, newV2);

                i++; // 회전 완료한 쌍 건너뜀
            }
        }
    }

    // M-노름 정규화
    private static void NormalizeMassMod(Matrix<double> mass, ref Vector<double> v1, ref Vector<double> v2)
    {
        // v1 정규화
        double norm1 = System.Math.Sqrt(v1 * (mass * v1));
        // A zero-norm v1 stays as it is, which makes the projection below zero and leaves v2
        // unchanged by it.
        if (norm1 > 0) v1 = v1 / norm1;

        // v2 정규화
        double norm2 = v2 * (mass * v1);
        // Removes the M-projection of v2 on v1; the coefficient is a plain projection only because
        // v1 already has unit M-norm from the step above.
        v2 = v2 - v1 * norm2;

        double nn = System.Math.Sqrt(v2 * (mass * v2));
        if (nn > 0) v2 = v2 / nn;
    }

    /// <summary>
    /// stiffnessValues and massValues are full n×n matrices stored as flat arrays with leading
    /// dimension n; m0 is the search subspace size and caps how many eigenpairs can come back.
    /// </summary>
    internal static List<(double velocity, double omega, Vector<double> vec)> ComputeEigenpairs(int n, double[] stiffnessValues,
        double[] massValues, int m0, double emin,
        double emax, Matrix<double> mass, Vector<double> fvec, Vector<double> mvec)
    {
        List<(double velocity, double omega, Vector<double> vec)> results = new List<(double velocity, double omega, Vector<double> vec)>();
        int lda = n;
        int ldb = n;
        // 'F' tells FEAST that both full triangles are stored, not just the upper or lower one.
        char uplo = 'F';
        double[] _emin = new double[1] { emin };
        double[] _emax = new double[1] { emax };

        // _wa receives up to m0 eigenvalues and _za the eigenvectors, column by column, as an n×m0
        // block; _eb receives the residuals.
        double[] _wa = new double[m0];
        double[] _za = new double[n * m0];
        double[] _eb = new double[m0];
        int[] _fpm = new int[128];
        double[] _epsout = new double[1];
        int[] _loop = new int[1];
        int[] _m = new int[1];
        int[] _info = new int[1];

        // Pinning stops the garbage collector from moving arrays while native code holds raw
        // pointers to them; each handle is freed in the finally block.
        GCHandle
            _hA = GCHandle.Alloc(stiffnessValues, GCHandleType.Pinned),
            _hB = GCHandle.Alloc(massValues, GCHandleType.Pinned),
            _hWa = GCHandle.Alloc(_wa, GCHandleType.Pinned),
            _hZa = GCHandle.Alloc(_za, GCHandleType.Pinned),
            _hEb = GCHandle.Alloc(_eb, GCHandleType.Pinned),
            _hFpm = GCHandle.Alloc(_fpm, GCHandleType.Pinned),
            _hEpsout = GCHandle.Alloc(_epsout, GCHandleType.Pinned),
            _hLoop = GCHandle.Alloc(_loop, GCHandleType.Pinned),
            _hEmin = GCHandle.Alloc(_emin, GCHandleType.Pinned),
            _hEmax = GCHandle.Alloc(_emax, GCHandleType.Pinned),
            _hM = GCHandle.Alloc(_m, GCHandleType.Pinned),
            _hInfo = GCHandle.Alloc(_info, GCHandleType.Pinned)
            ;
        try
        {
            FeastInit(_hFpm.AddrOfPinnedObject());
            // Sets the first FEAST parameter to 1, which enables the solver's runtime status
            // output.
            _fpm[0] = 1;

            DfeastSygv(ref uplo, ref n, _hA.AddrOfPinnedObject(), ref lda,
                _hB.AddrOfPinnedObject(), ref ldb, _hFpm.AddrOfPinnedObject(),
                _hEpsout.AddrOfPinnedObject(), _hLoop.AddrOfPinnedObject(), _hEmin.AddrOfPinnedObject(), _hEmax.AddrOfPinnedObject(), ref m0, _hWa.AddrOfPinnedObject(),
                _hZa.AddrOfPinnedObject(), _hM.AddrOfPinnedObject(), _hEb.AddrOfPinnedObject(), _hInfo.AddrOfPinnedObject());

            // Any nonzero status code returns the still empty list, so callers cannot tell a
            // failed solve from an interval with no eigenvalues.
            if (_info[0] != 0)
            {
                return results;
            }

            int found = _m[0];
            // Only the first found columns of the n×m0 block hold eigenvectors; the remaining
            // columns are never read.
            Vector<double> e = Vector<double>.Build.DenseOfArray(_za);
            // Each tuple is (2π/√w, w, mode); for w = 4 the first item is 2π/2 ≈ 3.1416.
            results = Enumerable.Take(_wa, found)
                .Select((w, i) => (System.Math.PI * 2 / System.Math.Sqrt(w), w, ModeVector(e, n, found, i)))
                .ToList();

            // The relative gap 1e-5 pairs eigenvalues such as 100 and 100.0005; for eigenvalues
            // below 1 in magnitude, the absolute gap is tested instead.
            RotatePairs(mass, results, fvec, mvec, 1e-5);
        }
        catch (Exception ex)
        {
            // A failure only prints its message, so the list returned is empty or holds whatever
            // was built before the exception.
            Console.WriteLine(ex.Message);
        }
        finally
        {
            _hA.Free();
            _hB.Free();
            _hWa.Free();
            _hZa.Free();
            _hEb.Free();
            _hFpm.Free();
            _hEpsout.Free();
            _hLoop.Free();
            _hEmin.Free();
            _hEmax.Free();
            _hM.Free();
            _hInfo.Free();

        }
        return results;
    }

    /// <summary>
    /// Eigenvector index lies in entries n·index through n·index + n − 1 of the flat column-major
    /// block; for n = 3 and index 2 that is entries 6 to 8. count is not read.
    /// </summary>
    private static Vector<double> ModeVector(Vector<double> modes, int n, int count, int index)
    {
        return modes.SubVector(n * index, n);
    }

    /// <summary>
    /// Eliminates the boundary degrees of freedom and returns K_aa − K_ab·K_bb⁻¹·K_ba, the mass
    /// block M_aa taken unchanged, and the kept indices in ascending order.
    /// </summary>
    internal static (Matrix<double> k, Matrix<double> m, int[] freedoms) StaticCondensation(
        Matrix<double> stiffness, Matrix<double> mass, int[] boundaries)
    {
        var dependants = new List<int>();
        var independents = new List<int>();

        int n = stiffness.RowCount;
        var isdependant = new bool[n];

        // Marking through a bool array makes duplicate boundary indices harmless; an index outside
        // 0..n−1 throws.
        foreach (int boundary in boundaries)
        {
            isdependant[boundary] = true;
        }

        for (int i = 0; i < n; i++)
        {
            if (isdependant[i])
            {
                dependants.Add(i);
            }
            else
            {
                independents.Add(i);
            }
        }

        SparseMatrix
               kaa = ExtractSubMatrix(stiffness, independents, independents),
               kab = ExtractSubMatrix(stiffness, independents, dependants),
               kba = ExtractSubMatrix(stiffness, dependants, independents),
               kbb = ExtractSubMatrix(stiffness, dependants, dependants),
               maa = ExtractSubMatrix(mass, independents, independents),
               m1;
        Matrix<double> k1;
        // The LU solve of K_bb·C = K_ba gives C = K_bb⁻¹·K_ba without forming the inverse.
        Matrix<double> C = kbb.LU().Solve(kba);
        k1 = kaa - kab * C;
        // The mass matrix is cut to the kept rows and columns, not transformed by C, so the
        // boundary mass does not enter m1.
        m1 = maa;


        return (k1, m1, independents.ToArray());
    }
    /// <summary>
    /// Same reduction as StaticCondensation, except that C is computed by
    /// PardisoSolver.SolvePardisoSparse from the sparse blocks.
    /// </summary>
    internal static (Matrix<double> k, SparseMatrix m, int[] freedoms) SparseCondensation(
    SparseMatrix stiffness, SparseMatrix mass, int[] boundaries)
    {
        var dependants = new List<int>();
        var independents = new List<int>();

        int n = stiffness.RowCount;
        var isdependant = new bool[n];

        foreach (int boundary in boundaries)
        {
            isdependant[boundary] = true;
        }

        for (int i = 0; i < n; i++)
        {
            if (isdependant[i])
            {
                dependants.Add(i);
            }
            else
            {
                independents.Add(i);
            }
        }

        SparseMatrix
               kaa = ExtractSubMatrix(stiffness, independents, independents),
               kab = ExtractSubMatrix(stiffness, independents, dependants),
               kba = ExtractSubMatrix(stiffness, dependants, independents),
               kbb = ExtractSubMatrix(stiffness, dependants, dependants),
               maa = ExtractSubMatrix(mass, independents, independents),
               m1;
        Matrix<double> k1;
        Matrix<double> C = PardisoSolver.SolvePardisoSparse(kbb, kba);
        k1 = kaa - kab * C;
        m1 = maa;


        return (k1, m1, independents.ToArray());
    }

    /// <summary>
    /// Returns the stiffness condensed onto the boundary indices themselves: boundary entries fill
    /// the list named independents and all others fill dependants.
    /// </summary>
    internal static SparseMatrix SparseSchurComplement(SparseMatrix stiffness, int[] boundaries)
    {
        var dependants = new List<int>();
        var independents = new List<int>();

        int n = stiffness.RowCount;
        var isindependant = new bool[n];
        for (int i = 0; i < n; i++)
        {
            isindependant[i] = true;
        }

        foreach (int boundary in boundaries)
        {
            isindependant[boundary] = false;
        }

        // In this method a true flag means non-boundary, so the roles of the two lists are the
        // reverse of the other condensation methods.
        for (int i = 0; i < n; i++)
        {
            if (isindependant[i])
            {
                dependants.Add(i);
            }
            else
            {
                independents.Add(i);
            }
        }

        SparseMatrix
               kaa = ExtractSubMatrix(stiffness, independents, independents),
               kab = ExtractSubMatrix(stiffness, independents, dependants),
               kba = ExtractSubMatrix(stiffness, dependants, independents),
               kbb = ExtractSubMatrix(stiffness, dependants, dependants);
        // Eliminates the non-boundary set and densifies nothing back until SparseMatrix.OfMatrix
        // converts the result.
        Matrix<double>
               kcc = PardisoSolver.SolvePardisoSparse(kbb, kba),
               k1 = kaa - kab * kcc;

        return SparseMatrix.OfMatrix(k1);
    }

    /// <summary>
    /// Same reduction as StaticCondensation, but it appends a line to msg giving each step's
    /// duration in seconds, read from st.
    /// </summary>
    internal static (Matrix<double> k, Matrix<double> m, int[] freedoms) CondenseTimed(Matrix<double> stiffness, Matrix<double> mass,
int[] boundaries, Stopwatch st, ref string msg)
    {
        var dependants = new List<int>();
        var independents = new List<int>();

        int n = stiffness.RowCount;
        var isdependant = new bool[n];

        foreach (int boundary in boundaries)
        {
            isdependant[boundary] = true;
        }

        for (int i = 0; i < n; i++)
        {
            if (isdependant[i])
            {
                dependants.Add(i);
            }
            else
            {
                independents.Add(i);
            }
        }

        SparseMatrix
               kaa, kab, kba, kbb, maa, m1;
        Matrix<double> k1;

        // Each duration is a difference of st.Elapsed, so a stopped Stopwatch reports 0 for every
        // step.
        var elapsedBefore = st.Elapsed.TotalSeconds;

        kaa = ExtractSubMatrix(stiffness, independents, independents);
        msg += $"build kaa = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        kab = ExtractSubMatrix(stiffness, independents, dependants);
        msg += $"build kab = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        kba = ExtractSubMatrix(stiffness, dependants, independents);
        msg += $"build kba = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        kbb = ExtractSubMatrix(stiffness, dependants, dependants);
        msg += $"build kbb = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        maa = ExtractSubMatrix(mass, independents, independents);
        msg += $"build maa = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        // Solves with the matrix's general Solve rather than an explicit LU, unlike
        // StaticCondensation.
        Matrix<double> C = kbb.Solve(kba);
        msg += $"solve C = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        elapsedBefore = st.Elapsed.TotalSeconds;

        k1 = kaa - kab * C;
        msg += $"build k1 = {st.Elapsed.TotalSeconds - elapsedBefore}" + Environment.NewLine;
        m1 = maa;

        return (k1, m1, independents.ToArray());
    }

    /// <summary>
    /// Allows a mass matrix whose column count differs from the stiffness: only its rows are
    /// reduced to the kept set.
    /// </summary>
    internal static (Matrix<double> k, Matrix<double> m, int[] freedoms) CondenseRectangular(
        Matrix<double> stiffness, Matrix<double> mass, int[] boundaries)
    {
        var dependants = new List<int>();
        var independents = new List<int>();

        int n = stiffness.RowCount;
        var isdependant = new bool[n];

        foreach (int boundary in boundaries)
        {
            isdependant[boundary] = true;
        }

        for (int i = 0; i < n; i++)
        {
            if (isdependant[i])
            {
                dependants.Add(i);
            }
            else
            {
                independents.Add(i);
            }
        }

        int m = mass.ColumnCount;

        SparseMatrix kaa, kab, kba, kbb,
            maa;

        List<int> indices_m = new List<int>();
        for (int i = 0; i < m; i++)
        {
            indices_m.Add(i);
        }

        kaa = ExtractSubMatrix(stiffness, independents, independents);
        kab = ExtractSubMatrix(stiffness, independents, dependants);
        kba = ExtractSubMatrix(stiffness, dependants, independents);
        kbb = ExtractSubMatrix(stiffness, dependants, dependants);
        // maa keeps every column, giving an independents.Count × mass.ColumnCount matrix.
        maa = ExtractSubMatrix(mass, independents, indices_m);

        Matrix<double>
            C = kbb.Solve(kba),
            k1 = kaa - kab * C,
            m1 = maa;

        return (k1, m1, independents.ToArray());
    }

    /// <summary>
    /// Builds a matrix whose entry (i, j) is matrix[r_indices[i], c_indices[j]]; every pair is
    /// read, zeros included, so the cost grows with the row count times the column count whatever
    /// the sparsity.
    /// </summary>
    internal static SparseMatrix ExtractSubMatrix(Matrix<double> matrix, List<int> r_indices, List<int> c_indices)
    {
        var result = (SparseMatrix)Matrix<double>.Build.Sparse(r_indices.Count, c_indices.Count);
        for (int i = 0; i < r_indices.Count; i++)
        {
            for (int j = 0; j < c_indices.Count; j++)
            {
                result[i, j] = matrix[r_indices[i], c_indices[j]];
            }
        }
        return result;
    }
    #endregion
}
