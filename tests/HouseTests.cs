/*
 * Tests the terrain add-on through Program's helpers: which generator loading installs for each
 * mode, and that pass 4 on flat ground places one of the listed houses cell by cell. A chunk that
 * fails the ground checks keeps only its own hand-set cell above ground. Each test gets a new
 * generator for seed 123 in Continent mode, and HouseChunkX tries x from 0 to 99 to find a chunk
 * that gets a house.
 */
using System.Linq;
using Example;
using Game;
using HouseMod;
using Xunit;

public class HouseTests
{
    private readonly ITerrainContentsGenerator generator = Program.LoadGenerator(123, TerrainGenerationMode.Continent);

    // The first chunk in row y = 0 whose seeded roll passes on flat ground of contents 8.
    private int HouseChunkX()
    {
        return Enumerable.Range(0, 100).First(x => Pass4(Program.GroundChunk(x, 0, 8)) > 0);
    }

    private int Pass4(TerrainChunk chunk)
    {
        generator.GenerateChunkContentsPass4(chunk);
        return Program.CellsAboveGround(chunk);
    }

    [Fact]
    public void LoadInstallsMyTerrainExceptInFlatContinentWorlds()
    {
        Assert.IsType<MyTerrain>(generator);
        Assert.IsType<TerrainContentsGenerator>(Program.LoadGenerator(123, TerrainGenerationMode.FlatContinent));
    }

    [Fact]
    public void HouseRowsStandAtGroundPlusTheirHeightOffset()
    {
        TerrainChunk chunk = Program.GroundChunk(HouseChunkX(), 0, 8);
        int cells = Pass4(chunk);
        var houses = ContentManager.Get<string>("TerrainHouse/Houses/HouseData").Split('\n', System.StringSplitOptions.RemoveEmptyEntries)
            .Select(name => ContentManager.Get<string>(name).Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Skip(1)
                .Select(row => row.Split(',').Select(int.Parse).ToArray()).ToArray());
        // Each house file's first line is skipped. Each row after it is x, height above
        // GroundHeight, z and cell value, and a house matches when its row count equals the cells
        // counted and every listed cell holds its value.
        Assert.Contains(houses, rows => rows.Length == cells && rows.All(r => chunk.GetCellValueFast(r[0], Program.GroundHeight + r[1], r[2]) == r[3]));
    }

    [Fact]
    public void GroundChecksThatFailGiveNoHouse()
    {
        int x = HouseChunkX();
        // Contents 1 above the ground of column (0,0) is not one of the listed ground ids.
        TerrainChunk chunk = Program.GroundChunk(x, 0, 8);
        chunk.SetCellValueFast(0, Program.GroundHeight + 6, 0, 1);
        Assert.Equal(1, Pass4(chunk));
        chunk = Program.GroundChunk(x, 0, 8);
        // A raised block in column (5,5) is then the only cell counted, so no house is added.
        chunk.SetCellValueFast(5, Program.GroundHeight + 1, 5, 8);
        Assert.Equal(1, Pass4(chunk));
    }
}
