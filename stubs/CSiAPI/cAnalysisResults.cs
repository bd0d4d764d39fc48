// Stand-in for the CSI API's analysis results (CSiAPIv1.cAnalysisResults, cAnalysisResultsSetup) of
// ETABS/SAFE/SAP2000, host programs that can't run here. Nothing is analysed: each call gives back the rows a
// caller stored under its name in StandInModel.Results (AddResult("FrameForce", ...)), each row holding the
// call's values in order after the count. Rows with a load case are given only for the cases selected for
// output, as the callers expect; the name and item type arguments are not used.
using System.Collections.Generic;
using System.Linq;
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cAnalysisResults : cModelPart
    {
        internal cAnalysisResults(StandInModel store) : base(store)
        {
            Setup = new cAnalysisResultsSetup(store);
        }

        public cAnalysisResultsSetup Setup { get; }

        private List<object[]> Rows(string call, int caseColumn) => Store.ResultRows(call).Where(r => Store.CasesForOutput.Contains(At<string>(r, caseColumn))).ToList();

        /// <summary>Row: object, object station, element, element station, case, step type, step number, P, V2, V3, T, M2, M3.</summary>
        public int FrameForce(string name, eItemTypeElm itemTypeElm, ref int numberResults, ref string[] obj, ref double[] objSta, ref string[] elm, ref double[] elmSta,
            ref string[] loadCase, ref string[] stepType, ref double[] stepNum, ref double[] p, ref double[] v2, ref double[] v3, ref double[] t, ref double[] m2, ref double[] m3)
        {
            var rows = Rows(nameof(FrameForce), 4);
            numberResults = rows.Count;
            obj = Column<string>(rows, 0);
            objSta = Column<double>(rows, 1);
            elm = Column<string>(rows, 2);
            elmSta = Column<double>(rows, 3);
            loadCase = Column<string>(rows, 4);
            stepType = Column<string>(rows, 5);
            stepNum = Column<double>(rows, 6);
            p = Column<double>(rows, 7);
            v2 = Column<double>(rows, 8);
            v3 = Column<double>(rows, 9);
            t = Column<double>(rows, 10);
            m2 = Column<double>(rows, 11);
            m3 = Column<double>(rows, 12);
            return 0;
        }

        /// <summary>Row: object, element, case, step type, step number, U1, U2, U3, R1, R2, R3.</summary>
        public int JointDispl(string name, eItemTypeElm itemTypeElm, ref int numberResults, ref string[] obj, ref string[] elm, ref string[] loadCase, ref string[] stepType, ref double[] stepNum,
            ref double[] u1, ref double[] u2, ref double[] u3, ref double[] r1, ref double[] r2, ref double[] r3)
        {
            var rows = Rows(nameof(JointDispl), 2);
            numberResults = rows.Count;
            obj = Column<string>(rows, 0);
            elm = Column<string>(rows, 1);
            loadCase = Column<string>(rows, 2);
            stepType = Column<string>(rows, 3);
            stepNum = Column<double>(rows, 4);
            u1 = Column<double>(rows, 5);
            u2 = Column<double>(rows, 6);
            u3 = Column<double>(rows, 7);
            r1 = Column<double>(rows, 8);
            r2 = Column<double>(rows, 9);
            r3 = Column<double>(rows, 10);
            return 0;
        }

        /// <summary>Row: five texts, then five numbers, in the call's order.</summary>
        public int JointDrifts(ref int numberResults, ref string[] story, ref string[] label, ref string[] text3, ref string[] loadCase, ref string[] direction,
            ref double[] drift, ref double[] value2, ref double[] x, ref double[] y, ref double[] z)
        {
            var rows = Store.ResultRows(nameof(JointDrifts));
            numberResults = rows.Count;
            story = Column<string>(rows, 0);
            label = Column<string>(rows, 1);
            text3 = Column<string>(rows, 2);
            loadCase = Column<string>(rows, 3);
            direction = Column<string>(rows, 4);
            drift = Column<double>(rows, 5);
            value2 = Column<double>(rows, 6);
            x = Column<double>(rows, 7);
            y = Column<double>(rows, 8);
            z = Column<double>(rows, 9);
            return 0;
        }

        /// <summary>Row: case, step type, step number, period, UX, UY, UZ, SumUX, SumUY, SumUZ, RX, RY, RZ, SumRX, SumRY, SumRZ.</summary>
        public int ModalParticipatingMassRatios(ref int numberResults, ref string[] loadCase, ref string[] stepType, ref double[] stepNum, ref double[] period,
            ref double[] ux, ref double[] uy, ref double[] uz, ref double[] sumUx, ref double[] sumUy, ref double[] sumUz,
            ref double[] rx, ref double[] ry, ref double[] rz, ref double[] sumRx, ref double[] sumRy, ref double[] sumRz)
        {
            var rows = Rows(nameof(ModalParticipatingMassRatios), 0);
            numberResults = rows.Count;
            loadCase = Column<string>(rows, 0);
            stepType = Column<string>(rows, 1);
            stepNum = Column<double>(rows, 2);
            period = Column<double>(rows, 3);
            ux = Column<double>(rows, 4);
            uy = Column<double>(rows, 5);
            uz = Column<double>(rows, 6);
            sumUx = Column<double>(rows, 7);
            sumUy = Column<double>(rows, 8);
            sumUz = Column<double>(rows, 9);
            rx = Column<double>(rows, 10);
            ry = Column<double>(rows, 11);
            rz = Column<double>(rows, 12);
            sumRx = Column<double>(rows, 13);
            sumRy = Column<double>(rows, 14);
            sumRz = Column<double>(rows, 15);
            return 0;
        }
    }

    public class cAnalysisResultsSetup : cModelPart
    {
        internal cAnalysisResultsSetup(StandInModel store) : base(store) { }

        public int DeselectAllCasesAndCombosForOutput()
        {
            Store.CasesForOutput.Clear();
            return 0;
        }

        public int SetCaseSelectedForOutput(string name, bool selected = true)
        {
            if (selected) Store.CasesForOutput.Add(name);
            else Store.CasesForOutput.Remove(name);
            return 0;
        }
    }
}
