/*
 * Solves real linear systems A·X = B through the MKL PARDISO sparse solver, turning Math.NET
 * matrices into zero-based CSR arrays and reading the column-major solution back as a dense
 * matrix. Both solve paths load the native library once, run analysis, factorization and solve in
 * one call, then release the solver's memory. A label picks right-to-left or left-to-right flow
 * from the text it is given, and ParsedCommand turns raw string arguments into typed invocation
 * values. SolidZoneCommand is an interactive tool that gathers clicked plan points into an outline
 * and commits it as a contour, rolling the model back to saved restore points on cancel or
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using CSiAPIv1;
using DaDB;
using DaDB.UI.Commands;
using ETABSv1;
using BuildingDB.Commands.Scenarios;
using System.Windows.Input;

#region AA
public sealed class PardisoSolver
{
    /// <summary>
    /// Native entry points resolved from mkl_rt.2.dll with the C calling convention; loading fails
    /// at the first call if the DLL cannot be found.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("mkl_rt.2.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal static extern int MKL_Set_Interface_Layer(int layer);

    [System.Runtime.InteropServices.DllImport("mkl_rt.2.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal static extern void mkl_set_num_threads(int num_threads);

    /// <summary>
    /// PARDISO entry point: pt is its opaque 64-slot handle, which must stay the same array between
    /// the solve phase and the release phase; iparm is read and written back; x receives the
    /// solution.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("mkl_rt.2.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal static extern void pardiso(
         [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] IntPtr[] pt,
         ref int maxfct,
         ref int mnum,
         ref int mtype,
         ref int phase,
         ref int n,
         [System.Runtime.InteropServices.In] double[] a,
         [System.Runtime.InteropServices.In] int[] ia,
         [System.Runtime.InteropServices.In] int[] ja,
         [System.Runtime.InteropServices.In] int[] perm,
         ref int nrhs,
         [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] int[] iparm,
         ref int msglvl,
         [System.Runtime.InteropServices.In] double[] b,
         [System.Runtime.InteropServices.Out] double[] x,
         ref int error);



    /// <summary>
    /// Process-wide flag, set only after the interface layer was chosen successfully, so a failed
    /// load is retried on the next solve.
    /// </summary>
    private static bool _mklLoaded;
    /// <summary>
    /// Selects the MKL interface layer before any pardiso call; both solve methods call it first
    /// and it returns at once after the first success.
    /// </summary>
    private static void LoadMKL()
    {
        if (_mklLoaded) return;

        try
        {
            // 0 به معنی استفاده از Lapack/Scalapack/BLAS 32-bit Interface است.
            MKL_Set_Interface_Layer(0);
            _mklLoaded = true;
        }
        catch (Exception NE)
        {
            // Any load or entry-point failure becomes a plain Exception carrying the native
            // message.
            throw new Exception("Failed to load mkl_rt.2.dll: " + NE.Message);
        }
    }

    /// <summary>
    /// Builds zero-based CSR arrays row by row, skipping exact zeros; with upper set only entries
    /// with j &gt;= i are kept. Example [[4,1],[1,3]]: upper gives values [4,1,3], cols [0,1,1],
    /// rowIndex [0,2,3]; full gives [4,1,1,3], [0,1,0,1], [0,2,4].
    /// </summary>
    public static void ToCsrArrays(
double[,] matrix,
out double[] values,
out int[] colIndex,
out int[] rowIndex,
bool upper)
    {
        int nRows = matrix.GetLength(0);
        int nCols = matrix.GetLength(1);

        List<double> vals = new List<double>();
        List<int> cols = new List<int>();
        // rowIndex has one slot per row plus one, so row i spans values[rowIndex[i]] up to but not
        // including values[rowIndex[i+1]]; an empty row repeats the previous count.
        rowIndex = new int[nRows + 1];

        int nnz = 0;
        rowIndex[0] = 0;

        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nCols; j++)
            {
                double val = matrix[i, j];

                if (val != 0)
                {
                    if (upper)
                    {
                        if (j >= i)   // بالای قطر اصلی
                        {
                            vals.Add(val);
                            cols.Add(j);
                            nnz++;
                        }
                    }
                    else
                    {
                        vals.Add(val);
                        cols.Add(j);
                        nnz++;
                    }
                }
            }

            // Stored after each row, so the last slot always equals the total number of kept
            // entries.
            rowIndex[i + 1] = nnz;
        }

        values = vals.ToArray();
        colIndex = cols.ToArray();
    }


    /// <summary>
    /// Same conversion as the 2D-array overload, reading through the Math.NET indexer, so it visits
    /// every cell including zeros of a sparse matrix.
    /// </summary>
    public static void ToCsrArrays(
MathNet.Numerics.LinearAlgebra.Matrix<double> matrix,
out double[] values,
out int[] colIndex,
out int[] rowIndex,
bool upper)
    {
        int nRows = matrix.RowCount;
        int nCols = matrix.ColumnCount;

        List<double> vals = new List<double>();
        List<int> cols = new List<int>();
        rowIndex = new int[nRows + 1];

        int nnz = 0;
        rowIndex[0] = 0;

        for (int i = 0; i < nRows; i++)
        {
            for (int j = 0; j < nCols; j++)
            {
                double val = matrix[i, j];

                if (val != 0)
                {
                    if (upper)
                    {
                        if (j >= i)   // بالای قطر اصلی
                        {
                            vals.Add(val);
                            cols.Add(j);
                            nnz++;
                        }
                    }
                    else
                    {
                        vals.Add(val);
                        cols.Add(j);
                        nnz++;
                    }
                }
            }

            rowIndex[i + 1] = nnz;
        }

        values = vals.ToArray();
        colIndex = cols.ToArray();
    }

    /// <summary>
    /// A must be backed by compressed-row storage, since its internal arrays are handed straight to
    /// PARDISO; B gives one right-hand side per column. The cast throws if the storage is of
    /// another kind.
    /// </summary>
    public static MathNet.Numerics.LinearAlgebra.Matrix<double> SolvePardisoSparse(MathNet.Numerics.LinearAlgebra.Double.SparseMatrix A, MathNet.Numerics.LinearAlgebra.Matrix<double> B)
    {
        LoadMKL();

        int n = A.RowCount;
        int nrhs = B.ColumnCount;

        // Extract internal arrays from Storage
        var storage = (MathNet.Numerics.LinearAlgebra.Storage.SparseCompressedRowMatrixStorage<double>)A.Storage;
        double[] a = storage.Values;
        int[] ja = storage.ColumnIndices; // these are 0-based
        int[] ia = storage.RowPointers;   // these are 0-based

        // Math.NET Dense storage is column-major.
        double[] b;
        // A dense B already holds its values column-major, which matches the layout PARDISO
        // expects for several right-hand sides; other matrix kinds are flattened column-major.
        if (B is MathNet.Numerics.LinearAlgebra.Double.DenseMatrix d) b = d.Values;
        else b = B.ToColumnMajorArray();

        // Column-major output: for n = 3 and nrhs = 2 there are 6 entries, with column k starting
        // at k*3.
        double[] xResult = new double[n * nrhs];

        // pt is void* in C/C++, on 64-bit it's an 8-byte pointer. IntPtr is 8-byte on x64.
        IntPtr[] pt = new IntPtr[64];
        // Zeroed except for the three entries set below; iparm[0] = 1 tells PARDISO to use these
        // values instead of its own defaults.
        int[] iparm = new int[64];
        int[] perm = new int[n]; // iperm dummy

        // Init iparm defaults for mtype=11 (Real nonsymmetric RS Matrix)
        int maxfct = 1;
        // maxfct = 1 and mnum = 1 keep a single factorization in memory and use that one.
        int mnum = 1;
        int mtype = 11;
        int msglvl = 0;
        int errorCode = 0;

        // iparm[1] = 2 selects the nested-dissection fill-reducing ordering.
        iparm[0] = 1;
        iparm[1] = 2;
        iparm[34] = 1;   // zero_based (compatible with 0-based C arrays ia, ja)

        // One call with phase 13 does analysis, numerical factorization, solve and iterative
        // refinement.
        int phase = 13;  // Analysis, Factorization and Solution
        try
        {
            // iparm must be fully set before init.
            pardiso(pt, ref maxfct, ref mnum, ref mtype, ref phase, ref n, a, ia, ja, perm, ref nrhs, iparm, ref msglvl, b, xResult, ref errorCode);

            // A nonzero error code is turned into an exception here and wrapped by the catch
            // below, so phase -1 is not run in that case.
            if (errorCode != 0) throw new Exception($"MKL Pardiso Init Error Code {errorCode}");

            // Phase -1 frees all internal memory tied to pt; it must use the same pt array as the
            // solve call.
            phase = -1;  // Release internal memory
            pardiso(pt, ref maxfct, ref mnum, ref mtype, ref phase, ref n, a, ia, ja, perm, ref nrhs, iparm, ref msglvl, b, xResult, ref errorCode);
        }
        catch (Exception NE)
        {
            // Marshalling failures and PARDISO error codes both surface with this prefix.
            throw new Exception("MKL Pardiso Solve Error: " + NE.Message);
        }
        // Rebuilds an n by nrhs matrix from the column-major solution array.
        return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(n, nrhs, xResult);
    }

    /// <summary>
    /// Accepts any Math.NET matrix: it is converted to full CSR (upper = false), which fits the
    /// nonsymmetric type 11, and then solved exactly as in the sparse path.
    /// </summary>
    public static MathNet.Numerics.LinearAlgebra.Matrix<double> SolvePardisoDense(MathNet.Numerics.LinearAlgebra.Matrix<double> A, MathNet.Numerics.LinearAlgebra.Matrix<double> B)
    {
        LoadMKL();

        int n = A.RowCount;
        int nrhs = B.ColumnCount;

        // The out order is values, column indices, row pointers, so ja receives column indices and
        // ia row pointers, as pardiso expects.
        ToCsrArrays(A, out double[] a, out int[] ja, out int[] ia, false);
        // Math.NET Dense storage is column-major.
        double[] b;
        if (B is MathNet.Numerics.LinearAlgebra.Double.DenseMatrix d) b = d.Values;
        else b = B.ToColumnMajorArray();

        double[] xResult = new double[n * nrhs];

        IntPtr[] pt = new IntPtr[64];
        int[] iparm = new int[64];
        int[] perm = new int[n];

        int maxfct = 1;
        int mnum = 1;
        int mtype = 11; // Real nonsymmetric
        int msglvl = 0;
        int errorCode = 0;

        iparm[0] = 1;
        iparm[1] = 2;
        iparm[34] = 1; // zero_based

        int phase = 13;

        try
        {
            // Same single-call solve and error handling as the sparse path; only the source of a,
            // ia and ja differs.
            pardiso(pt, ref maxfct, ref mnum, ref mtype, ref phase, ref n, a, ia, ja, perm, ref nrhs, iparm, ref msglvl, b, xResult, ref errorCode);
            if (errorCode != 0) throw new Exception($"MKL Pardiso Init Error Code {errorCode}");

            phase = -1;
            pardiso(pt, ref maxfct, ref mnum, ref mtype, ref phase, ref n, a, ia, ja, perm, ref nrhs, iparm, ref msglvl, b, xResult, ref errorCode);
        }
        catch (Exception NE)
        {
            throw new Exception("MKL Pardiso Solve Error: " + NE.Message);
        }

        return MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(n, nrhs, xResult);
    }

}

#endregion




#region CC
/// <summary>
/// Label whose flow direction follows the script of its current text.
/// </summary>
internal sealed class RtlAwareLabel : System.Windows.Controls.Label
{
    public RtlAwareLabel() { }

    /// <summary>
    /// Sets the content and recomputes the direction on every call, so a label reused for different
    /// languages switches direction each time.
    /// </summary>
    public void SetLocalizedText(string text)
    {
        Content = text;
        if (ScriptDetector.MatchesPrimaryPattern(text.ToString()))
        {
            this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
        }
        else
        {
            this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
        }
    }

}
#endregion

#region BB

/// <summary>
/// Named command holding a list of invocations, each a command word with typed arguments.
/// </summary>
internal sealed class ParsedCommand
{
    internal string Name;
    internal List<InvocationText> Items;

    public ParsedCommand(string name)
    {
        Name = name;
        Items = [];
    }

    /// <summary>
    /// Converts each argument: numbers become double, quoted text loses its quotes, a lone quote is
    /// dropped, and anything else stays as the raw string. Example ["3.5", "\"abc\"", "\"", "x"]
    /// gives [3.5, "abc", "x"].
    /// </summary>
    internal void AddCommand(string command, string[] args)
    {
        List<object> values = [];

        foreach (string arg in args)
        {
            // Numbers are tried first, so a bare 12 is stored as a double and never as text.
            if (double.TryParse(arg, out double number))
            { values.Add(number); }
            else if (arg.Length == 1 && arg[0] == '"')
            { }
            else if (arg[0] == '"' && arg[arg.Length - 1] == '"')
            {
                // Strips only the outer quote characters; any quotes inside are kept.
                int length = arg.Length;
                string text = arg.Substring(1, length - 2);
                values.Add(text);
            }
            else
            {
                values.Add(arg);
            }
        }

        // One invocation is appended per call, keeping the order of the calls.
        InvocationText invocation = new(command, values.ToArray());
        Items.Add(invocation);
    }

    public override string ToString()
    {
        // Joins the invocations' text with a separator taken from StringDecoder.
        return string.Join(StringDecoder.GetString(994821010), Items.Select(item => item.ToString()));
    }

}
#endregion

#region Scenrio:ScenrioCallerelDinamic 10.3.5
/// <summary>
/// Interactive command that collects plan points on a storey and then creates a solid zone from
/// them. StartRestorePoint is captured when the command starts and passed to RestoreSnapshot on Cancel. StepRestorePoint is refreshed
/// after each successful commit and passed to RestoreSnapshot when a commit fails.
/// </summary>
internal sealed class SolidZoneCommand : ToolBase
{
    /// <summary>
    /// Outline vertices in click order; when the outline is closed the first vertex is appended
    /// again at the end.
    /// </summary>
    private List<ProfileSpec> points;
    /// <summary>
    /// Cached toolbar items; set to null whenever points change, so GetItems rebuilds them,
    /// including the point list.
    /// </summary>
    private List<IPropertyItem> items;

    internal SolidZoneCommand(ToolContext context) : base(context, context.nrt())
    {

    }
    public override string ToString()
    {
        return StringDecoder.GetString(994763342);
    }
    /// <summary>
    /// Clears cached items and collected points, then asks the host to refresh the tool's display.
    /// </summary>
    internal override void ResetCore()
    {
        items = null;
        points = [];

        if (((StopLayout)nry()).GetDrawing().DeflectionRules.Where(level => level.ReadName() == ComEleSolidZone.SolidZoneNameText).FirstOrDefault() == null)
        { ((StopLayout)nry()).GetDrawing().DeflectionRules.First(); }
        Refresh();
    }
    /// <summary>
    /// Builds the draw mode, Ok and Cancel entries once per reset; the point list entry appears
    /// only when at least one point exists and holds an array of the points at build time.
    /// </summary>
    internal override IEnumerable<IPropertyItem> GetItems()
    {
        if (items == null)
        {
            items = [];

            items.Add(new PropertyItem2(DrawMode.Draw));

            items.Add(new ActionItem2(StringDecoder.GetString(994777250), new CalcerDescriptor(new(1, StringDecoder.GetString(994777269)), StringDecoder.GetString(994777250), StringDecoder.GetString(994777966), StringDecoder.GetString(994777977)), false, CommonCommandsDa.Ok, null, ButtonStyle.Large, StringDecoder.GetString(994777250)));

            items.Add(new ActionItem2(StringDecoder.GetString(994777867), new CalcerDescriptor(new(1, StringDecoder.GetString(994777886)), StringDecoder.GetString(994777867), StringDecoder.GetString(994777907), StringDecoder.GetString(994777977)), false, CommonCommandsDa.Cancel, null, ButtonStyle.Large, StringDecoder.GetString(994777867)));

            if (points.Count > 0)
            {
                items.Add(new CommandItem(StringDecoder.GetString(994767958), new CalcerDescriptor(new(1, StringDecoder.GetString(994778016)), StringDecoder.GetString(994767958), StringDecoder.GetString(994767958), StringDecoder.GetString(994767999)), false, false, points.ToArray(), false));
            }
        }
        return items;
    }
    /// <summary>
    /// Only these commands reach CanExecuteCommand, UpdateCommandState or ExecuteCommand for this
    /// tool.
    /// </summary>
    internal override IEnumerable<ICommand> GetCommands()
    {
        return [ComEleSolidZone.AddNewSolidZone, BuildingCommands.PointTwoD, CommonCommandsDa.Ok, CommonCommandsDa.Cancel, CommonCommandsDa.RightClick];
    }
    /// <summary>
    /// Only AddNewSolidZone with a storey parameter may start the tool; UpdateCommandState handles
    /// the other commands.
    /// </summary>
    internal override bool CanExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComEleSolidZone.AddNewSolidZone)
        {
            if (state.GetCommandParameter() is StoryInfo)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Keeps point, Ok, Cancel and right-click enabled and the tool open, so a click does not end
    /// the interaction.
    /// </summary>
    internal override void UpdateCommandState(CommandState state)
    {
        if (state.GetCommand() == BuildingCommands.PointTwoD || state.GetCommand() == CommonCommandsDa.Ok || state.GetCommand() == CommonCommandsDa.Cancel || state.GetCommand() == CommonCommandsDa.RightClick)
        {
            state.SetEnabled(true);
            state.SetKeepOpen(true);
        }
    }
    /// <summary>
    /// Routes each command by state: start, closure check, first point, further points, commit, or
    /// cancel. Any case not matched falls through and completes the tool.
    /// </summary>
    internal override CommandResult ExecuteCommand(CommandState state)
    {
        if (state.GetCommand() == ComEleSolidZone.AddNewSolidZone)
        {
            object parameter = state.GetCommandParameter();
            if (parameter is StoryInfo)
            {
                ResetCore();
                // Both restore points start equal, so a failed first commit rolls back to the
                // state at start.
                StartRestorePoint = nrt().TakeRestorePoint(); StepRestorePoint = StartRestorePoint;
                state.SetEnabled(true);
                return CommandResult.Continue;

            }
        }

        // Closure check runs for any command carrying a point: a clicked point whose width and
        // height exactly equal the first point's closes the outline and repeats the first vertex.
        bool closed = false;
        if (points.Count > 0)
        {
            object parameter = state.GetCommandParameter();
            if (parameter is ProfileSpec)
            {
                ProfileSpec clicked = (ProfileSpec)parameter;
                if (clicked.GetFirstKind() != null)
                {
                    ProfileSpec first = points.First();
                    if (first.GetWidth() == clicked.GetWidth())
                    {
                        first = points.First();
                        if (first.GetHeight() == clicked.GetHeight())
                        {
                            closed = true;
                            points.Add(points.First());
                        }
                    }
                }
            }
        }

        // No points yet: the first click starts the outline, while Ok or right-click simply end
        // the tool.
        if (points.Count < 1)
        {
            if (state.GetCommand() == BuildingCommands.PointTwoD)
            {
                object parameter = state.GetCommandParameter();
                if (parameter is ProfileSpec)
                {
                    ProfileSpec clicked = (ProfileSpec)parameter;
                    if (clicked.GetFirstKind() != null)
                    {
                        // Marks the first vertex as a temporary snap point in the plan view.
                        PrilaFens.WinMain.winMainThis.daModel_PlanD2.model1.SnapIndex.AddPoint(new(clicked.GetWidth(), clicked.GetHeight(), 0), null, DrawMode2.Temporary);

                        // A click without a second kind is rebuilt with the current level as its
                        // second kind; otherwise the clicked spec is kept unchanged.
                        if (clicked.GetSecondKind() == null)
                        { points.Add(new(clicked.GetWidth(), clicked.GetHeight(), clicked.GetFirstKind(), PrilaFens.WinMain.CurrentLevel, clicked.GetCount(), clicked.GetItems())); }
                        else
                        { points.Add(clicked); }

                        // Clearing items makes the next GetItems show the new point.
                        state.SetEnabled(true); items = null;
                        return CommandResult.Continue;
                    }
                }
            }

            if (state.GetCommand() == CommonCommandsDa.Ok)
            {
                state.SetEnabled(true);
                return CommandResult.Completed;
            }

            // Cancel rolls back to the snapshot taken when the tool started.
            if (state.GetCommand() == CommonCommandsDa.Cancel)
            {
                nrt().RestoreSnapshot(StartRestorePoint);
                state.SetEnabled(true);
                return CommandResult.Completed;
            }

            if (state.GetCommand() == CommonCommandsDa.RightClick)
            {
                state.SetEnabled(true);
                return CommandResult.Completed;
            }
        }
        else
        {
            // A closing click is not added as a new point, because closure already appended the
            // first vertex.
            if (!closed && state.GetCommand() == BuildingCommands.PointTwoD)
            {
                if ((state.GetCommandParameter() is ProfileSpec clicked) && clicked.GetFirstKind() != null)
                {
                    // The count is measured from the first point. Example: first count 2, clicked
                    // count 5, distance 1 gives offset 3 and count 4.
                    int offset = clicked.GetCount() - points[0].GetCount(); int count = offset + points[0].GetFirstKind().GetDistanceTo(clicked.GetFirstKind());
                    // Every later vertex gets the storey reached from the first point's first
                    // kind, so the whole outline refers to one storey.
                    StoryInfo story = points[0].GetFirstKind().GetAncestor(points[0].GetCount());

                    if (clicked.GetSecondKind() == null)
                    { points.Add(new(clicked.GetWidth(), clicked.GetHeight(), story, PrilaFens.WinMain.CurrentLevel, count, clicked.GetItems())); }
                    else
                    { points.Add(new(clicked.GetWidth(), clicked.GetHeight(), story, clicked.GetSecondKind(), count, clicked.GetItems())); }

                    state.SetEnabled(true); items = null;
                    return CommandResult.Continue;

                }
            }

            // Commits on closure, right-click or Ok only if there are at least two points; closing
            // after a single click qualifies because the first vertex was repeated. Ok with one
            // point falls through and completes without committing.
            if ((closed || state.GetCommand() == CommonCommandsDa.RightClick || state.GetCommand() == CommonCommandsDa.Ok) && points.Count > 1)
            {
                try
                {

                    StoryInfo story = points[0].GetFirstKind().GetAncestor(points[0].GetCount());
                    ProfileSpec last = points.Last();
                    // If the last point's items include the target storey, a contour is added to
                    // each distinct owner of those items; otherwise only to the storey's owner,
                    // and nothing is added when the storey is null.
                    if (last.GetItems().Contains(story))
                    {
                        last = points.Last();
                        foreach (BuildingElement element in last.GetItems().Select(item => item.GetOwnerNode()).Distinct())
                        { element.FindOrAddContour(closed, points.Select(spec => new WeightedEntry(spec.GetWidth(), spec.GetHeight(), spec.GetSecondKind(), 0)).ToArray()); }
                    }
                    else
                    { if (story != null) { story.GetOwnerNode().FindOrAddContour(closed, points.Select(spec => new WeightedEntry(spec.GetWidth(), spec.GetHeight(), spec.GetSecondKind(), 0)).ToArray()); } }

                    // StepRestorePoint is refreshed only after a successful commit, and the points are cleared
                    // for the next outline.
                    StepRestorePoint = nrt().TakeRestorePoint(); items = null; points = [];
                }
                catch
                {
                    // A failed commit rolls back only to the last successful commit and ends the
                    // tool.
                    nrt().RestoreSnapshot(StepRestorePoint);
                    state.SetEnabled(true);
                    return CommandResult.Completed;
                }
                state.SetEnabled(true);
                // Right-click keeps the tool running for another outline; Ok and closure end it.
                if (state.GetCommand() == CommonCommandsDa.RightClick)
                { return CommandResult.Continue; }
                return CommandResult.Completed;
            }

            // Cancel here returns to the start snapshot, discarding outlines already committed in
            // this session as well.
            if (state.GetCommand() == CommonCommandsDa.Cancel)
            {
                nrt().RestoreSnapshot(StartRestorePoint);
                state.SetEnabled(true);
                return CommandResult.Completed;
            }
        }

        // Reached by any unmatched command, for example a point click with no first kind, which
        // ends the tool.
        return CommandResult.Completed;
    }
}

#endregion
