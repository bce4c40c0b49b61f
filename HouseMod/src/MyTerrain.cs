/*
 * Places a prebuilt house on some chunks during the fourth terrain pass, then runs the base pass.
 * A per-chunk seeded roll decides first. The corner column then fixes the ground height, and the
 * layer above it must be clear. The chosen house file's rows are then written relative to that
 * height.
 */
using System;
using Game;
using Random = Game.Random;

namespace HouseMod
{
    public class MyTerrain : TerrainContentsGenerator, ITerrainContentsGenerator
    {
        public MyTerrain(SubsystemTerrain subsystemTerrain) : base(subsystemTerrain)
        {
        }

        public void GenerateChunkContentsPass4(TerrainChunk chunk)
        {
            GenerateHouses(chunk);
            base.GenerateChunkContentsPass4(chunk);
        }

        private void GenerateHouses(TerrainChunk chunk)
        {
            int chunkX = chunk.Coords.X;
            int chunkY = chunk.Coords.Y;
            // The seed mixes the world seed with the chunk coordinates, so a chunk rolls the same
            // every time; for example, chunk (1,2) gives m_seed + 1000 + 5528.
            Random seededRnd = new Random(m_seed + chunkX * 1000 + 2764 * chunkY);
            Random seededRnd2 = new Random(m_seed + chunkX * seededRnd.UniformInt(1, 1000) + chunkY * seededRnd.UniformInt(0, 2000));
            if (seededRnd2.Bool(0.05f))
            {
                int groundY = 0;
                // Scans down from 126 in column (0,0). Any block other than air or one of the six
                // listed ids aborts, and reaching 0 aborts. A listed id stops the scan with
                // groundY at its height.
                for (int y = 126; y >= 0; y--)
                {
                    if (y == 0)
                    {
                        return;
                    }
                    groundY = y;
                    int contents = Terrain.ExtractContents(chunk.GetCellValueFast(0, y, 0));
                    if (contents != 0 && contents != 2 && contents != 3 && contents != 7 && contents != 8 && contents != 66 && contents != 61)
                    {
                        return;
                    }
                    if (contents == 2 || contents == 3 || contents == 7 || contents == 8 || contents == 66 || contents == 61)
                    {
                        break;
                    }
                }
                for (int i = 0; i < 16; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        // Aborts if any cell just above ground is filled, or if both the ground
                        // cell and the one under it are air.
                        if (Terrain.ExtractContents(chunk.GetCellValueFast(i, groundY + 1, j)) != 0 || (Terrain.ExtractContents(chunk.GetCellValueFast(i, groundY, j)) == 0 && Terrain.ExtractContents(chunk.GetCellValueFast(i, groundY - 1, j)) == 0))
                        {
                            return;
                        }
                    }
                }
                string houseList = ContentManager.Get<string>("TerrainHouse/Houses/HouseData").Replace("\r", string.Empty);
                string[] houseFiles = houseList.Split(new char[]
                {
                    '\n'
                }, StringSplitOptions.RemoveEmptyEntries);

                int houseIndex = seededRnd2.UniformInt(0, houseFiles.Length - 1);
                string[] houseLines = ContentManager.Get<string>(houseFiles[houseIndex]).Split(new char[]
                {
                    '\n'
                }, StringSplitOptions.RemoveEmptyEntries);

                // Row 0 is skipped. Each other row is x, height offset, z and cell value, with x
                // and z as chunk-local coordinates.
                for (int k = 1; k < houseLines.Length; k++)
                {
                    string[] fields = houseLines[k].Split(new char[]
                    {
                        ','
                    }, StringSplitOptions.RemoveEmptyEntries);
                    chunk.SetCellValueFast(int.Parse(fields[0]), groundY + int.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]));
                }
            }
        }
    }
}
