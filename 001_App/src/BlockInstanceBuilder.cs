/*
 * Builds one block reference entity that places a block's content at an insertion point, offset,
 * rotation and scale, with a chosen colour. The constructor stores these settings and mixes each
 * into HashCode, and Equals compares the same fields. ClassifyItems first asks the view's master
 * select object whether the item is shown. If it is and no entities exist yet, PrepareEnvironment
 * merges styles, line types and layers into Source, then picks or creates the block and sets its
 * colour mode. InsertOrUpdateBlockReference then adds the reference to the layer 0 list that
 * UpdateCollections receives.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using ColorMethodType = devDept.Eyeshot.Entities.colorMethodType;

internal sealed class BlockInstanceBuilder : EntityBase2
{

	/// <summary>
	/// Supplies text styles, line patterns, layers, ContentBlock, BlockName and Counter; Equals
	/// matches it by reference, not by value.
	/// </summary>
	internal BlockSource source;
	private bool useBlockColors;
	private (bool, byte, byte, byte, byte)? uniformColor;
	private double insertX;
	private double insertY;
	private double offsetX;
	private double offsetY;
	private double rotationRadians;
	private double scaleMultiplier;
	/// <summary>
	/// When true, the counter-named block is rebuilt from ContentBlock's LineStyle2 entities on
	/// each build, replacing any block of that name.
	/// </summary>
	private bool forceRegenerateBlock;
	private int blockTransparency;

	public BlockInstanceBuilder(
		object entityData,
		App.Views.AnalysisContext context,
		BlockSource source,
		bool useBlockColors,
		(bool, byte, byte, byte, byte)? uniformColor,
		double insertX,
		double insertY,
		double offsetX,
		double offsetY,
		double rotationRadians,
		double scaleMultiplier,
		bool forceRegenerateBlock,
		int blockTransparency)
		: base(
			1,
			new object[] { entityData },
			context,
			null,
			null)
	{
		this.source = source;
		this.useBlockColors = useBlockColors;
		this.forceRegenerateBlock = forceRegenerateBlock;
		this.blockTransparency = blockTransparency;
		this.uniformColor = uniformColor;
		this.insertX = insertX;
		this.insertY = insertY;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.rotationRadians = rotationRadians;
		this.scaleMultiplier = scaleMultiplier;
		// The settings are folded in with the multiply-by-23 pattern in the same order Equals
		// checks them, so builders with equal fields and equal base hashes get equal hash codes.
		HashCode = HashCode * 23 + source.GetHashCode();
		HashCode = HashCode * 23 + useBlockColors.GetHashCode();
		HashCode = HashCode * 23 + forceRegenerateBlock.GetHashCode();
		HashCode = HashCode * 23 + blockTransparency.GetHashCode();
		HashCode = HashCode * 23 + uniformColor.GetHashCode();
		HashCode = HashCode * 23 + this.insertX.GetHashCode();
		HashCode = HashCode * 23 + this.insertY.GetHashCode();
		HashCode = HashCode * 23 + this.offsetX.GetHashCode();
		HashCode = HashCode * 23 + this.offsetY.GetHashCode();
		HashCode = HashCode * 23 + this.rotationRadians.GetHashCode();
		HashCode = HashCode * 23 + this.scaleMultiplier.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!base.Equals(obj))
		{
			return false;
		}

		if (!(obj is BlockInstanceBuilder other))
		{
			return false;
		}

		// Doubles are compared with ==, so a NaN setting never equals itself and such builders
		// never compare equal.
		return ReferenceEquals(source, other.source)
		       && useBlockColors == other.useBlockColors
		       && forceRegenerateBlock == other.forceRegenerateBlock
		       && blockTransparency == other.blockTransparency
		       && uniformColor == other.uniformColor
		       && insertX == other.insertX
		       && insertY == other.insertY
		       && offsetX == other.offsetX
		       && offsetY == other.offsetY
		       && rotationRadians == other.rotationRadians
		       && scaleMultiplier == other.scaleMultiplier;
	}

	internal override (IEnumerable<Entity>, IEnumerable<Entity>,
		IEnumerable<Label>, IEnumerable<Label>) ClassifyItems(
		ViewDisplayState viewState,
		RegionBuilder2 regionBuilder)
	{
		List<Entity> entities = new List<Entity>();
		var environmentVisibleEntities =
			new Dictionary<int, IEnumerable<Entity>>
			{
				[0] = entities,
			};
		List<Label> list = new List<Label>();
		var dictionary2 =
			new Dictionary<int, IEnumerable<Label>>
			{
				[0] = list,
			};
		// When Item1 of the appearance result is false, the empty collections are passed on and
		// nothing is built.
		if (!viewState.GetMasterSelectObject()
		              .CollectAppearance(viewState, Arguments[0], PrilaFens.WinMain.MBuilding, Parameter)
		              .Item1)
		{
			return UpdateCollections(environmentVisibleEntities, dictionary2);
		}

		// Geometry is built only when GetEntities() is empty. Otherwise the entities already in EntitiesByLayer[0] are
		// reused as they are.
		if (!GetEntities().Any())
		{
			var (block, transformation, color) = PrepareEnvironment();
			InsertOrUpdateBlockReference(entities, block, transformation, color);
		}
		else
		{
			entities.AddRange(EntitiesByLayer[0]);
		}
		return UpdateCollections(environmentVisibleEntities, dictionary2);
	}

	private (Block, Transformation, Color) PrepareEnvironment()
	{
		// Only items whose lower-cased name is not already in Source are added, so repeated builds
		// do not duplicate existing styles, line types or layers.
		Source
			.TextStyles
			.AddRange(source.GetTextStyles()
			                .Where(style => !Source
			                                 .TextStyles.Select(e =>
				                                 e.Name.ToLower())
			                                 .Contains(style.Name.ToLower())));
		Source.LineTypes.AddRange(source.GetLinePatterns()
		                             .Where(pattern => !Source
		                                                .LineTypes.Select(l =>
			                                                l.Name.ToLower())
		                                                .Contains(pattern.Name
		                                                                 .ToLower())));
		Source
			.Layers
			.AddRange(source.GetLayers()
			                .Where(layer =>
				                !Source
				                 .Layers.Select(l => l.Name.ToLower())
				                 .Contains(layer.Name.ToLower())));
		// Applied right to left, the block is scaled about (-insertX, -insertY), rotated about
		// that same point, and then translated by insert plus offset. For example, with scale 2,
		// insert (1, 1), zero offset and zero rotation, the origin scales to (-1, -1) + 2·(1, 1) =
		// (1, 1) and then moves to (2, 2).
		Scaling scaling = new Scaling(new Point3D(-insertX, -insertY, 0),
			scaleMultiplier, scaleMultiplier, 1.0);
		Translation translation =
			new Translation(insertX + offsetX, insertY + offsetY, 0);
		Rotation rotation = new Rotation(rotationRadians, Vector3D.AxisZ,
			new Point3D(-insertX, -insertY, 0));
		Transformation transformation = translation * rotation * scaling;
		// The chosen colour is used only when the tuple is present and its first item is true. In
		// every other case the BlockSource.HighlightColor default is used. The byte order is alpha, red,
		// green, blue.
		Color value = (!uniformColor.HasValue)
			? BlockSource.HighlightColor
			: (uniformColor.Value.Item1
				? Color.FromArgb(uniformColor.Value.Item2,
					uniformColor.Value.Item3,
					uniformColor.Value.Item4, uniformColor.Value.Item5)
				: BlockSource.HighlightColor);
		// An existing block that has the same name as ContentBlock is reused rather than
		// recreated.
		Block block = Source
		              .Blocks
		              .FirstOrDefault(b => b.Name ==
		                                   source.ContentBlock.Name);
		// The name is BlockName followed by the counter's current value. A block already holding
		// that name is removed before the new one is added, so only one copy remains.
		if (forceRegenerateBlock)
		{
			Block block2 = Source
			               .Blocks.FirstOrDefault(b => b.Name ==
				               source.BlockName +
				               source.Counter.GetValue().ToString());
			if (block2 != null)
			{
				Source.Blocks.Remove(block2);
			}

			string text = source.BlockName +
			              source.Counter.GetValue().ToString();
			block = new Block(text, new Point3D(0, 0, 0));
			block.Entities.AddRange(source.ContentBlock.Entities
			                              .Where(b =>
				                              b.EntityData is LineStyle2)
			                              .ToArray());
			Source.Blocks.Add(block);
		}

		// ContentBlock is not added directly; its clone is added and then has its colour methods
		// changed.
		if (block == null)
		{
			block = source.ContentBlock.Clone() as Block;
			Source.Blocks.Add(block);
		}

		// byParent lets the block's entities take the reference's colour, while byLayer makes them
		// use their layer's colour instead.
		if (useBlockColors)
		{
			foreach (Entity entity in block.Entities)
			{
				entity.ColorMethod = ColorMethodType.byParent;
			}
		}
		else
		{
			foreach (Entity entity2 in block.Entities)
			{
				entity2.ColorMethod = ColorMethodType.byLayer;
			}
		}

		return (block, transformation, value);
	}

	private void InsertOrUpdateBlockReference(List<Entity> en, Block block,
		Transformation transformation, Color value)
	{
		// The insertion point stays at the origin because the transformation carries all
		// placement, and byEntity makes the reference itself use the chosen colour.
		BlockReference blockReference = new BlockReference(block.Name)
		{
			InsertionPoint = new Point3D(0, 0, 0),
			Transformation = transformation,
			EntityData = Arguments[0],
			ColorMethod = ColorMethodType.byEntity,
			Color = value
		};
		en.Add(blockReference);
	}

}
