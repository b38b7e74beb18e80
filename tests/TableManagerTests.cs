/*
 * Queries the loaded data tables through TableManager. It covers typed constraint lookups with
 * defaults, captions by system language, foothold sets by tile count, and the foothold number that
 * cycles within a group.
 */
using UnityEngine;
using Xunit;

public class TableManagerTests
{
    /// <summary>
    /// xUnit builds the class anew for each test, so LoadTables is called again before every test.
    /// </summary>
    private readonly TableManager tables = GameFixture.LoadTables();

    [Fact]
    public void GetConstraintsChecksTheValueType()
    {
        int count = -1;
        float speed = -1f;
        string link = null;
        tables.GetConstraints("character_max_distance", ref count);
        tables.GetConstraints("camera_zoom_size", ref speed);
        tables.GetConstraints("app_link", ref link);
        Assert.Equal(300, count);
        Assert.Equal(0.5f, speed);
        Assert.StartsWith("https://", link);

        // When the stored value is not of the requested type, the given default is written: a
        // float read as int gives 7, and an int read as string gives "none". A missing name also
        // gets its default.
        tables.GetConstraints("camera_zoom_size", ref count, 7);
        tables.GetConstraints("character_max_distance", ref link, "none");
        Assert.Equal(7, count);
        Assert.Equal("none", link);

        tables.GetConstraints("no_such_constraint", ref speed, 1.5f);
        Assert.Equal(1.5f, speed);
    }

    [Fact]
    public void GetCaptionFollowsTheSystemLanguage()
    {
        Assert.Equal("Watch Ad", tables.GetCaption("btn_0003"));
        Application.systemLanguage = SystemLanguage.Korean;
        Assert.Equal("광고 보기", tables.GetCaption("btn_0003"));
        Application.systemLanguage = SystemLanguage.Unknown;
        Assert.Equal("Watch Ad", tables.GetCaption("btn_0003"));
        // An unknown key comes back as the key itself.
        Assert.Equal("no_such_caption", tables.GetCaption("no_such_caption"));
    }

    [Fact]
    public void GetSetFootholdNodesFindsTheSetOfTheTileCount()
    {
        Assert.Null(tables.GetSetFootholdNodes(0));
        Assert.Equal(1, tables.GetSetFootholdNodes(15).stage);
        Assert.Equal(2, tables.GetSetFootholdNodes(16).stage);
        Assert.Equal(8, tables.GetSetFootholdNodes(106).stage);
        // Zero tiles give no set, and counts past the last set still give the last one, stage 8.
        Assert.Equal(8, tables.GetSetFootholdNodes(200000).stage);
        Assert.Equal(16, tables.GetStageFoothold(2));
    }

    [Fact]
    public void GetFirstFootholdNodeCyclesTheInnerNumber()
    {
        int next = 0;
        TableContext_Data.FootHold_Node node = tables.GetFirstFootholdNode(1, 9, ref next);
        Assert.Equal(9, node.foothold_num);
        Assert.Equal(10, next);

        node = tables.GetFirstFootholdNode(1, 10, ref next);
        Assert.Equal(10, node.foothold_num);
        // Group 1 numbers run from 1 to 10: after 10 comes 1, and asking for 11 wraps to node 1.
        Assert.Equal(1, next);

        node = tables.GetFirstFootholdNode(1, 11, ref next);
        Assert.Equal(1, node.foothold_num);
        Assert.Equal(2, next);

        node = tables.GetFirstFootholdNode(2, 6, ref next);
        Assert.Equal(2, node.gidx);
        Assert.Equal(6, node.foothold_num);
        Assert.Equal(7, next);
    }
}
