// Stand-in for the CSI API's concrete frame design (CSiAPIv1.cDesignConcrete and its code objects) of
// ETABS/SAFE/SAP2000, host programs that can't run here. Nothing is designed: StartDesign only marks the
// design as run, and each summary call gives back the rows a caller stored under its name in
// StandInModel.Results, each row holding the call's values in order after the count.
using static CSiAPIv1.StandInModel;

namespace CSiAPIv1
{
    public class cDesignConcrete : cModelPart
    {
        internal cDesignConcrete(StandInModel store) : base(store)
        {
            ACI318_14 = new cDesignCode(store, nameof(ACI318_14));
            ACI318_19 = new cDesignCode(store, nameof(ACI318_19));
        }

        public cDesignCode ACI318_14 { get; }
        public cDesignCode ACI318_19 { get; }

        public int StartDesign()
        {
            Store.DesignDone = true;
            return 0;
        }

        public bool GetResultsAvailable() => Store.DesignDone;

        public int GetCode(ref string codeName)
        {
            codeName = Store.DesignCode;
            return 0;
        }

        public int GetDesignSection(string name, ref string propName)
        {
            if (!Store.Frames.TryGetValue(name, out var f)) return 1;
            propName = f.DesignSection;
            return 0;
        }
        /// <summary>Row: frame, option, location, PMM combo, PMM area, PMM ratio, V major combo, Av major,
        /// V minor combo, Av minor, error, warning.</summary>
        public int GetSummaryResultsColumn(string name, ref int numberItems, ref string[] frameName, ref int[] myOption, ref double[] location, ref string[] pmmCombo,
            ref double[] pmmArea, ref double[] pmmRatio, ref string[] vMajorCombo, ref double[] avMajor, ref string[] vMinorCombo, ref double[] avMinor,
            ref string[] errorSummary, ref string[] warningSummary, eItemType itemType)
        {
            var rows = Store.ResultRows(nameof(GetSummaryResultsColumn));
            numberItems = rows.Count;
            frameName = Column<string>(rows, 0);
            myOption = Column<int>(rows, 1);
            location = Column<double>(rows, 2);
            pmmCombo = Column<string>(rows, 3);
            pmmArea = Column<double>(rows, 4);
            pmmRatio = Column<double>(rows, 5);
            vMajorCombo = Column<string>(rows, 6);
            avMajor = Column<double>(rows, 7);
            vMinorCombo = Column<string>(rows, 8);
            avMinor = Column<double>(rows, 9);
            errorSummary = Column<string>(rows, 10);
            warningSummary = Column<string>(rows, 11);
            return 0;
        }

        /// <summary>Row: frame, location, top combo, top area, bottom combo, bottom area, shear combo, shear area,
        /// TL combo, TL area, TT combo, TT area, error, warning.</summary>
        public int GetSummaryResultsBeam(string name, ref int numberItems, ref string[] frameName, ref double[] location, ref string[] topCombo, ref double[] topArea,
            ref string[] botCombo, ref double[] botArea, ref string[] vMajorCombo, ref double[] vMajorArea, ref string[] tlCombo, ref double[] tlArea,
            ref string[] ttCombo, ref double[] ttArea, ref string[] errorSummary, ref string[] warningSummary, eItemType itemType)
        {
            var rows = Store.ResultRows(nameof(GetSummaryResultsBeam));
            numberItems = rows.Count;
            frameName = Column<string>(rows, 0);
            location = Column<double>(rows, 1);
            topCombo = Column<string>(rows, 2);
            topArea = Column<double>(rows, 3);
            botCombo = Column<string>(rows, 4);
            botArea = Column<double>(rows, 5);
            vMajorCombo = Column<string>(rows, 6);
            vMajorArea = Column<double>(rows, 7);
            tlCombo = Column<string>(rows, 8);
            tlArea = Column<double>(rows, 9);
            ttCombo = Column<string>(rows, 10);
            ttArea = Column<double>(rows, 11);
            errorSummary = Column<string>(rows, 12);
            warningSummary = Column<string>(rows, 13);
            return 0;
        }

        /// <summary>Row: frame, location, top combo, top area, top required, top min, top max, bottom combo,
        /// bottom area, bottom required, bottom min, bottom max, shear combo, shear area, shear rebar, shear min,
        /// shear max, TL combo, TL area, TT combo, TT area, error, warning.</summary>
        public int GetSummaryResultsBeam_2(string name, ref int numberItems, ref string[] frameName, ref double[] location,
            ref string[] topCombo, ref double[] topArea, ref double[] topAreaReq, ref double[] topAreaMin, ref double[] topAreaMax,
            ref string[] botCombo, ref double[] botArea, ref double[] botAreaReq, ref double[] botAreaMin, ref double[] botAreaMax,
            ref string[] vMajorCombo, ref double[] vMajorArea, ref double[] vMajorRebar, ref double[] vMajorMin, ref double[] vMajorMax,
            ref string[] tlCombo, ref double[] tlArea, ref string[] ttCombo, ref double[] ttArea, ref string[] errorSummary, ref string[] warningSummary, eItemType itemType)
        {
            var rows = Store.ResultRows(nameof(GetSummaryResultsBeam_2));
            numberItems = rows.Count;
            frameName = Column<string>(rows, 0);
            location = Column<double>(rows, 1);
            topCombo = Column<string>(rows, 2);
            topArea = Column<double>(rows, 3);
            topAreaReq = Column<double>(rows, 4);
            topAreaMin = Column<double>(rows, 5);
            topAreaMax = Column<double>(rows, 6);
            botCombo = Column<string>(rows, 7);
            botArea = Column<double>(rows, 8);
            botAreaReq = Column<double>(rows, 9);
            botAreaMin = Column<double>(rows, 10);
            botAreaMax = Column<double>(rows, 11);
            vMajorCombo = Column<string>(rows, 12);
            vMajorArea = Column<double>(rows, 13);
            vMajorRebar = Column<double>(rows, 14);
            vMajorMin = Column<double>(rows, 15);
            vMajorMax = Column<double>(rows, 16);
            tlCombo = Column<string>(rows, 17);
            tlArea = Column<double>(rows, 18);
            ttCombo = Column<string>(rows, 19);
            ttArea = Column<double>(rows, 20);
            errorSummary = Column<string>(rows, 21);
            warningSummary = Column<string>(rows, 22);
            return 0;
        }
    }

    /// <summary>The preferences of one design code, by item number.</summary>
    public class cDesignCode : cModelPart
    {
        private readonly string code;

        internal cDesignCode(StandInModel store, string code) : base(store)
        {
            this.code = code;
        }

        public int GetPreference(int item, ref double value)
        {
            if (!Store.DesignPreferences.TryGetValue(code + ":" + item, out var v)) return 1;
            value = v;
            return 0;
        }

        public int SetPreference(int item, double value)
        {
            Store.DesignPreferences[code + ":" + item] = value;
            return 0;
        }
    }
}
