/*
 * Recolors a set of member entities to the appearance that the master selection object reports for
 * the sender, then places a text label at the average of their vertices. The constructor stamps
 * each member with the sender, and ClassifyItems passes that same value to CollectAppearance to
 * get a found flag, a color and lines of text. On the first pass ClassifyItems fills fresh member
 * and node lists from the constructor's entities. On later passes it reuses the entities the base
 * class keeps per layer. It hands the lists to UpdateCollections, with entities under keys 0 and 1
 * and labels under key 0.
 */
using App.Views;
using PrilaFens;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Drawing.Color;

internal sealed class CentroidLabelOperation : EntityBase2
{
    IEnumerable<Entity> memberEntities;       // member entities
    IEnumerable<Entity> nodeEntities;         // node entities
    Color defaultColor;    // original member Color 

    public CentroidLabelOperation(
        object sender,
        AnalysisContext vp,
        IEnumerable<Entity> ene,
        IEnumerable<Entity> ven,
        Color color,
        BuildContext2 result)
        : base(1, new object[] { sender }, vp, null, result)
    {
        memberEntities = ene;
        nodeEntities = ven;
        defaultColor = color;

        // Each member's EntityData holds the sender (Arguments[0]), which is also the key that
        // ClassifyItems passes to CollectAppearance.
        foreach (Entity en in ene)
            en.EntityData = Arguments[0];
    }

    public override bool Equals(object obj)
    {
        if (!base.Equals(obj))
        {
            return false;
        }

        CentroidLabelOperation c = obj as CentroidLabelOperation;

        // Member and node sequences are compared by reference, so two operations built from equal
        // but separate collections are not equal.
        return c != null &&
            defaultColor == c.defaultColor &&
            memberEntities == c.memberEntities &&
            nodeEntities == c.nodeEntities;
    }

    internal override (
        IEnumerable<Entity>,
        IEnumerable<Entity>,
        IEnumerable<Label>,
        IEnumerable<Label>)
        ClassifyItems(ViewDisplayState mainWin, RegionBuilder2 e)
    {

        #region int and out
        // Key 0 holds members and key 1 holds nodes, matching the layer indexes read from
        // EntitiesByLayer below.
        List<Entity> membrs = new List<Entity>();
        List<Entity> nodes = new List<Entity>();
        Dictionary<int, IEnumerable<Entity>> list0 = new Dictionary<int, IEnumerable<Entity>>()
        {
            { 0, membrs },
            { 1, nodes },
        };
        List<Label> label = new List<Label>();
        Dictionary<int, IEnumerable<Label>> list1 = new Dictionary<int, IEnumerable<Label>>()
        {
            { 0, label },
        };
        #endregion int and out


        (bool found, Color color, string[] label_Text) t_Item = mainWin.GetMasterSelectObject()
            .CollectAppearance(
            mainWin,
            Arguments[0],
            WinMain.MBuilding,
            Parameter);
        // When no appearance is found, the still-empty lists are passed on, so nothing is drawn
        // for this pass.
        if (t_Item.found == false)
            return UpdateCollections(list0, list1);

        // The first pass takes the entities given to the constructor; later passes reuse what the
        // base class already holds on layer 0 (members) and layer 1 (nodes).
        if (GetEntities().Any() == false)
        {
            membrs.AddRange(memberEntities);
            nodes.AddRange(nodeEntities);
            Color td_ = GetColor(t_Item.color);
            foreach (Entity item in membrs)
            {
                if (td_ != item.Color)
                    item.Color = td_;
            }
        }
        else
        {
            membrs.AddRange(EntitiesByLayer[0]);
            nodes.AddRange(EntitiesByLayer[1]);
            Color td_ = GetColor(t_Item.color);
            foreach (Entity item in membrs)
            {
                if (td_ != item.Color)
                    item.Color = td_;
            }
        }

        // Text lines are joined with line breaks, so {"A","B"} becomes "A", a newline, then "B".
        string label_text = string.Empty;
        if (t_Item.label_Text != null &&
            t_Item.label_Text.Length > 0)
        {
            foreach (string item in t_Item.label_Text)
            {
                if (label_text != string.Empty)
                    label_text += Environment.NewLine;
                label_text += item;
            }
        }

        if (
            t_Item.label_Text != null &&
            t_Item.label_Text.Length > 0 &&
            list0[0].Any())
        {
            // Each coordinate is the mean over every vertex of every member, and entities with
            // null Vertices add none. For example, members with vertices (0,0,0),(2,0,0) and
            // (2,2,0),(4,2,0) give (2,1,0), so members with more vertices weigh more.
            double x_avg = list0[0]
                .SelectMany(msv => msv.Vertices == null ? new double[] { } :
                msv.Vertices.Select(i => i.X))
                .Average();
            double y_avg = list0[0]
                .SelectMany(msv => msv.Vertices == null ? new double[] { } :
                msv.Vertices.Select(i => i.Y))
                .Average();
            double z_avg = list0[0]
                .SelectMany(msv => msv.Vertices == null ? new double[] { } :
                msv.Vertices.Select(i => i.Z))
                .Average();
            TextOnly guid = CreateTextLabel(
                new Point3D(x_avg, y_avg, z_avg),
                label_text,
                Color.Red,
                mainWin.GetFontSize()
                );
            // Alpha 150 makes the white backdrop partly see-through behind the red text.
            guid.FillColor = Color.FromArgb(150, 255, 255, 255);

            label.Add(guid);
        }

        return UpdateCollections(list0, list1);

    }

    /// <summary>
    /// Color.Empty from the appearance means no color was set, so the color passed to the
    /// constructor is used instead.
    /// </summary>
    Color GetColor(Color ba)
    {
        if (ba == Color.Empty)
            ba = defaultColor;
        return ba;
    }

}
