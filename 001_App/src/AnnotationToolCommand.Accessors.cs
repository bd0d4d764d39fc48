using System;
using System.Collections;
using System.Linq;

internal sealed partial class AnnotationToolCommand : EntityBase
{
	internal void InitializeCalcers()
	{
		ResetDefaults();
		try
		{
			BindingSources.Clear();
		}
		catch
		{
		}
		try
		{
			CommandSet.RegisterSheet(ElementRules);
		}
		catch
		{
		}
		try
		{
			FinalSteps.Clear();
		}
		catch
		{
		}
		try
		{
			Containers.Clear();
		}
		catch
		{
		}
		StoryInfo rootStory = CommandSet.CreateStopBefore(StringDecoder.GetString(994773660), null, new ValueTuple<bool, byte, byte, byte, byte>(true, byte.MaxValue, 0, 230, 0));
		StoryInfo childStory = CommandSet.CreateStopBefore(StringDecoder.GetString(994773649), rootStory, new ValueTuple<bool, byte, byte, byte, byte>(true, byte.MaxValue, 230, 0, 0));
		_ = CommandSet.CreateStopBefore(StringDecoder.GetString(994773668), childStory, new ValueTuple<bool, byte, byte, byte, byte>(true, byte.MaxValue, 0, 128, 230));
		try
		{
			DimensionLayout layout = (DimensionLayout)System.Linq.Enumerable.First(OrderedSteps);
			if (layout != null)
			{
				layout.FirstSeries.Clear();
				layout.DetailRows.Clear();
				layout.ArrangeDescending(layout.FirstSeries, false, false);
				layout.ArrangeDescending(layout.DetailRows, false, false);
			}
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(LabeledCalcer.LengthProperty, false, 0d);
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(LabeledCalcer.HeightProperty, false, 0d);
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(AxisKind.StrokeWidthProperty, false, 0.1);
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(AxisKind.IsReadOnlyProperty, false, true);
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(AxisKind.ThicknessProperty, false, 0.1);
		}
		catch
		{
		}
		try
		{
			axisKind.SetCalcerLiteral(AxisKind.IsAnimatedProperty, false, true);
		}
		catch
		{
		}
		try
		{
			SetCalcerLiteral(LengthNode, false, 0d);
		}
		catch
		{
		}
	}

	internal (double, double)[] GetPointPairs()
	{
		return SelectAllItems().SelectMany((SceneObject b) => DelegateCache.Instance.GetChildObjects2(b)).Where((object b) => b is PlacedObject).Cast<PlacedObject>()
			.Select((PlacedObject b) => DelegateCache.Instance.GetPlanarCoordinates(b)).ToArray();
	}

	internal Assignment GetPort01()
	{
		return BaseLayerOne;
	}

	internal Assignment GetPort02()
	{
		return BaseLayerTwo;
	}

	internal Assignment GetPort03()
	{
		return BaseLayerThree;
	}

	internal Assignment GetPort04()
	{
		return BaseLayerFour;
	}

	internal Assignment GetPort05()
	{
		return GhostLayerOne;
	}

	internal Assignment GetPort06()
	{
		return GhostLayerTwo;
	}

	internal Assignment GetPort07()
	{
		return GhostLayerThree;
	}

	internal Assignment GetPort08()
	{
		return GhostLayerFour;
	}

	internal Assignment GetPort09()
	{
		return GhostLayerFive;
	}

	internal Assignment GetPort10()
	{
		return GhostLayerSix;
	}

	internal Assignment GetPort11()
	{
		return GhostLayerSeven;
	}

	internal Assignment GetPort12()
	{
		return GhostLayerEight;
	}

	internal Assignment GetPort13()
	{
		return GhostLayerNine;
	}

	internal Assignment GetPort14()
	{
		return GhostLayerTen;
	}

	internal Assignment GetPort15()
	{
		return GhostLayerEleven;
	}

	internal Assignment GetPort16()
	{
		return LinkedPlotA;
	}

	internal Assignment GetPort17()
	{
		return LinkedPlotB;
	}

	internal Assignment GetPort18()
	{
		return LinkedPlotC;
	}

	internal Assignment GetPort19()
	{
		return LinkedPlotD;
	}

	internal Assignment GetPort20()
	{
		return LinkedPlotE;
	}

	internal Assignment GetPort21()
	{
		return LinkedPlotF;
	}

	internal Assignment GetPort22()
	{
		return PlotSeriesA;
	}

	internal Assignment GetPort23()
	{
		return PlotSeriesB;
	}

	internal Assignment GetPort24()
	{
		return PlotSeriesC;
	}

	internal Assignment GetPort25()
	{
		return PlotSeriesD;
	}

	internal Assignment GetPort26()
	{
		return MarkerPlotA;
	}

	internal Assignment GetPort27()
	{
		return MarkerPlotB;
	}

	internal Assignment GetPort28()
	{
		return MarkerPlotC;
	}

	internal Assignment GetPort29()
	{
		return MarkerPlotD;
	}

	internal Assignment GetPort30()
	{
		return MarkerPlotE;
	}

	internal LoadCaseElement GetPin01()
	{
		return LoadPin01;
	}

	internal LoadCaseElement GetPin02()
	{
		return LoadPin02;
	}

	internal LoadCaseElement GetPin03()
	{
		return LoadPin03;
	}

	internal LoadCaseElement GetPin04()
	{
		return LoadPin04;
	}

	internal LoadCaseElement GetPin05()
	{
		return LoadPin05;
	}

	internal LoadCaseElement GetPin06()
	{
		return LoadPin06;
	}

	internal LoadCaseElement GetPin07()
	{
		return LoadPin07;
	}

	internal LoadCaseElement GetPin08()
	{
		return LoadPin08;
	}

	internal LoadCaseElement GetPin09()
	{
		return LoadPin09;
	}

	internal LoadCaseElement GetPin10()
	{
		return LoadPin10;
	}

	internal LoadCaseElement GetPin11()
	{
		return LoadPin11;
	}

	internal LoadCaseElement GetPin12()
	{
		return LoadPin12;
	}

	internal LoadCaseElement GetPin13()
	{
		return LoadPin13;
	}

	internal LoadCaseElement GetPin14()
	{
		return LoadPin14;
	}

	internal LoadCaseElement GetPin15()
	{
		return LoadPin15;
	}

	internal LoadCaseElement GetPin16()
	{
		return LoadPin16;
	}

	internal LoadCaseElement GetPin17()
	{
		return LoadPin17;
	}

	internal LoadCaseElement GetPin18()
	{
		return LoadPin18;
	}

	internal LoadCaseElement GetPin19()
	{
		return LoadPin19;
	}

	internal LoadCaseElement GetPin20()
	{
		return LoadPin20;
	}

	internal LoadCaseElement GetPin21()
	{
		return LoadPin21;
	}

	internal LoadCaseElement GetPin22()
	{
		return LoadPin22;
	}

	internal LoadCaseElement GetPin23()
	{
		return LoadPin23;
	}

	internal LoadCaseElement GetPin24()
	{
		return LoadPin24;
	}

	internal LoadCaseElement GetPin25()
	{
		return LoadPin25;
	}

	internal LoadCaseElement GetPin26()
	{
		return LoadPin26;
	}

	internal LoadCaseElement GetPin27()
	{
		return LoadPin27;
	}

	internal LoadCaseElement GetPin28()
	{
		return LoadPin28;
	}

	internal StoryInfo GetNodeRoot()
	{
		return inventoryB;
	}

	internal BuildingLevel GetDefaultRoot()
	{
		return inventoryC;
	}

	internal BuildingLevel FindMatchingEntry()
	{
		foreach (BuildingLevel item in deflectionLevels)
		{
			CalcConvertedValue convertedValue = item.ReadValue(BuildingLevel.DynamicFlagKey);
			double offset = item.ReadValue(BuildingLevel.OffsetKey);
			if (convertedValue.CellKind == CalcCellKind.Numeric && offset == -0.5)
			{
				return item;
			}
		}
		return null;
	}

	internal WeatherState GetPrimaryKey()
	{
		return frameRule;
	}

	internal CalcerKeys2 GetKey01()
	{
		return generalRule;
	}

	internal CalcerKeys2 GetKey02()
	{
		return beamRule;
	}

	internal CalcerKeys2 GetKey03()
	{
		return columnRule;
	}

	internal CalcerKeys2 GetKey04()
	{
		return wallRule;
	}

	internal CalcerKeys2 GetKey05()
	{
		return slabRule;
	}

	internal CalcerKeys2 GetKey06()
	{
		return braceRule;
	}

	internal CaseRule GetKeyChain()
	{
		return loadCaseRule;
	}

	internal RequestHandlerBase GetValueSet()
	{
		return defaultSlab;
	}

	internal Rebar GetWindow()
	{
		return pierRule;
	}

	internal Rebar GetWindowAlt()
	{
		return spanRule;
	}

	internal ConvertedValue GetSessionState()
	{
		return nodeSet.Build();
	}

	internal RecordSet GetRecordSet()
	{
		return jointSet.Build();
	}

	internal Dimension GetLookupTable()
	{
		return areaSet.Build();
	}

	internal Dimension GetLookupTableAlt()
	{
		return highGradeSet.Build();
	}

	internal Dimension GetFormatTable()
	{
		return frameSet.Build();
	}

	internal InputMap GetRegion()
	{
		return inputMap;
	}

	internal ArgumentFlags GetLayout()
	{
		return scoreBoard;
	}

	internal AxisKind GetCalcEngine()
	{
		return axisKind;
	}

	internal PanelParameter GetTextLayout()
	{
		return cameraRig;
	}

	internal TimerState GetBorderStyle()
	{
		return audioBank;
	}

	internal RingProfile GetFontSet()
	{
		return resourcePool;
	}

	internal MapGrid GetBrushSet()
	{
		return timerState;
	}

	internal ContextKey GetPenSet()
	{
		return playerStates;
	}

	internal RangeConfig GetColorMap()
	{
		return eventChannel;
	}

	internal IndexMap GetIndexMap()
	{
		return saveSlot;
	}

	internal ResultOption GetMaskSet()
	{
		return mainUnit;
	}

	internal SweepProfile GetStyleSet()
	{
		return mainBuilding;
	}

	public SortedObservableList<NamedItem4> CreateFirstEntityFactory()
	{
		return SortedObservableList<NamedItem4>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735201)), StringDecoder.GetString(994786330), StringDecoder.GetString(994786330), StringDecoder.GetString(994818859), null), seismicRules, true, CaseTexts, false, false, ViewMode.Default, new ItemCommand[1]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994735130)), StringDecoder.GetString(994735310), string.Empty, string.Empty, null), delegate(IEnumerable b)
			{
				_ = new NamedItem4(seismicRules, this, CreateScope(seismicRules, StringDecoder.GetString(994834397), 1, false, true, string.Empty));
				GetStatus().SetMessage(StringDecoder.GetString(994735327));
				GetStatus().Refresh();
			}, StringDecoder.GetString(994774351), null, string.Empty)
		}, null, null, null, false);
	}

	public SortedObservableList<FinalState> CreateSecondEntityFactory()
	{
		return SortedObservableList<FinalState>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735340)), StringDecoder.GetString(994786499), StringDecoder.GetString(994786499), StringDecoder.GetString(994818859), null), windRules, true, CaseTexts, false, false, ViewMode.Default, new ItemCommand[1]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994735233)), StringDecoder.GetString(994735285), string.Empty, string.Empty, null), OnSecondEntityRun, StringDecoder.GetString(994774351), null, string.Empty)
		}, null, null, null, false);
	}

	private void OnSecondEntityRun(IEnumerable b)
	{
		_ = new FinalState(windRules, this, CreateScope(windRules, StringDecoder.GetString(994831663), 1, false, true, string.Empty));
		GetStatus().SetMessage(StringDecoder.GetString(994735942));
		GetStatus().Refresh();
	}

	public SortedObservableList<ReportExporter> CreateThirdEntityFactory()
	{
		return SortedObservableList<ReportExporter>.GetOrCreate(new CalcerDescriptor(new ResourceKey(1, StringDecoder.GetString(994735955)), StringDecoder.GetString(994786436), StringDecoder.GetString(994786436), StringDecoder.GetString(994818859), null), reportRules, true, CaseTexts, false, false, ViewMode.Default, new ItemCommand[1]
		{
			new ItemCommand(new CalcerDescriptor(new ResourceKey(20, StringDecoder.GetString(994735876)), StringDecoder.GetString(994735928), string.Empty, string.Empty, null), OnThirdEntityRun, StringDecoder.GetString(994774351), null, string.Empty)
		}, null, null, null, false);
	}

	private void OnThirdEntityRun(IEnumerable b)
	{
		_ = new ReportExporter(reportRules, this, CreateScope(reportRules, StringDecoder.GetString(994820307), 1, false, true, string.Empty), false);
		GetStatus().SetMessage(StringDecoder.GetString(994736072));
		GetStatus().Refresh();
	}

	internal ReportExporter GetThirdEntity()
	{
		return materialRule;
	}
}
