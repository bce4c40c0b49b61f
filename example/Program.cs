/*
 * Does the host game's part for the two add-on parts, and no more: creates the subsystems and
 * entities, loads them, then drives terrain passes or frames.
 *   terrain <worldSeed> <FlatContinent|Continent> <groundContents> <chunksAcross>
 *   armor <garmentIndex> <seconds> <name>@<x>,<y>,<z> ...
 */
using System;
using System.Linq;
using Engine;
using Game;
using GameEntitySystem;
using TemplatesDatabase;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// This is the top layer that GroundChunk fills and the last layer that CellsAboveGround
        /// skips, so a placed cell at height offset h sits at GroundHeight + h.
        /// </summary>
        public const int GroundHeight = 64;

        public static int Main(string[] args)
        {
            // The chunk count is squared: with 3 in args[4], chunks (0,0) to (2,2) are made, 9 in
            // all.
            if (args.Length == 5 && args[0] == "terrain")
            {
                ITerrainContentsGenerator generator = LoadGenerator(int.Parse(args[1]), Enum.Parse<TerrainGenerationMode>(args[2]));
                Console.WriteLine($"generator: {generator.GetType().FullName}");
                int houses = 0;
                for (int x = 0; x < int.Parse(args[4]); x++)
                {
                    for (int y = 0; y < int.Parse(args[4]); y++)
                    {
                        TerrainChunk chunk = GroundChunk(x, y, int.Parse(args[3]));
                        // Only pass 4 runs, so before it each chunk holds nothing but the flat
                        // ground from GroundChunk.
                        generator.GenerateChunkContentsPass4(chunk);
                        int cells = CellsAboveGround(chunk);
                        if (cells > 0)
                        {
                            // This counts chunks with any filled cell above the ground, not
                            // separate structures.
                            houses++;
                            Console.WriteLine($"chunk ({x},{y}): {cells} cells above ground");
                        }
                    }
                }
                Console.WriteLine($"chunks with a house: {houses}");
                return 0;
            }
            // Arguments from index 3 are creatures. With exactly three arguments, only the player
            // is created.
            if (args.Length >= 3 && args[0] == "armor")
            {
                Project project = LoadArmor(int.Parse(args[1]), args.Skip(3).ToArray());
                RunFrames(project, double.Parse(args[2]));
                // Skip(1) leaves out the player, so the creatures print in the order they were
                // given.
                foreach (Entity entity in project.Entities.Skip(1))
                {
                    Console.WriteLine($"{entity.FindComponent<ComponentCreature>().DisplayName}: health {entity.FindComponent<ComponentHealth>().Health:0.00}");
                }
                Console.WriteLine($"player invulnerable: {project.Entities[0].FindComponent<ComponentHealth>().IsInvulnerable}");
                return 0;
            }
            // Any other argument shape returns exit code 2.
            Console.Error.WriteLine("usage: see the comment at the top of example/Program.cs or README.md");
            return 2;
        }

        public static ITerrainContentsGenerator LoadGenerator(int worldSeed, TerrainGenerationMode mode)
        {
            var gameInfo = new SubsystemGameInfo { WorldSeed = worldSeed };
            gameInfo.WorldSettings.TerrainGenerationMode = mode;
            var subsystemTerrain = new HouseMod.SubsystemTerrain();
            // Building the Project sets each subsystem's Project, and Load needs that to find
            // SubsystemGameInfo. FindSubsystem would throw without it.
            new Project(gameInfo, subsystemTerrain);
            subsystemTerrain.Load(new ValuesDictionary());
            return subsystemTerrain.TerrainContentsGenerator;
        }

        // Every column filled with groundContents from 0 up to GroundHeight.
        public static TerrainChunk GroundChunk(int x, int y, int groundContents)
        {
            var chunk = new TerrainChunk(x, y);
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    for (int k = 0; k <= GroundHeight; k++)
                    {
                        // The loop's k is the height axis. Each of the 256 columns gets heights 0
                        // to 64, which is 65 cells.
                        chunk.SetCellValueFast(i, k, j, groundContents);
                    }
                }
            }
            return chunk;
        }

        public static int CellsAboveGround(TerrainChunk chunk)
        {
            int cells = 0;
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    // Only heights 65 to 127 are scanned, and any nonzero value counts, whatever
                    // its contents or data bits.
                    for (int k = GroundHeight + 1; k < 128; k++)
                    {
                        cells += chunk.GetCellValueFast(i, k, j) != 0 ? 1 : 0;
                    }
                }
            }
            return cells;
        }

        // Entity 0 is the player at the origin, wearing one torso item of garmentIndex; each
        // creature, given as name@x,y,z, follows in order. Starts the clock at 0 and loads every
        // component.
        public static Project LoadArmor(int garmentIndex, params string[] creatures)
        {
            var project = new Project(new SubsystemBodies(), new SubsystemCreatureSpawn());
            var clothing = new ComponentClothing();
            // Shifting by 14 puts the index in the data bits, which Terrain.ExtractData reads
            // back, and leaves the contents bits 0. For example, 56 becomes 917504.
            clothing.SetClothes(ClothingSlot.Torso, new[] { garmentIndex << 14 });
            // The player is created first so that it is always entity 0.
            new Entity(project, new ComponentBody(), new ComponentHealth(), clothing, new ComponentGui(), new ComponentPlayer(), new CheckAnimalComponent());
            foreach (string creature in creatures)
            {
                // The name is the text before the first '@', and the text after it must hold three
                // comma-separated numbers.
                string[] parts = creature.Split('@');
                float[] xyz = parts[1].Split(',').Select(float.Parse).ToArray();
                new Entity(project, new ComponentBody { Position = new Vector3(xyz[0], xyz[1], xyz[2]) }, new ComponentHealth(), new ComponentCreature { DisplayName = parts[0] });
            }
            Time.FrameStartTime = 0;
            Time.FrameDuration = 0.1f;
            // Components load in entity order and then in component order, each with an empty
            // dictionary.
            foreach (Component component in project.Entities.SelectMany(e => e.Components))
            {
                component.Load(new ValuesDictionary(), new IdToEntityMap());
            }
            return project;
        }

        // Advances the clock in frames of 0.1 s, updating every updateable component each frame.
        public static void RunFrames(Project project, double seconds)
        {
            // The frame count is seconds over the 0.1 s step, rounded: 10 gives 100 frames and 4.9
            // gives 49.
            for (int frame = (int)Math.Round(seconds / Time.FrameDuration); frame > 0; frame--)
            {
                // The clock moves before the updates, so the first update sees 0.1. The clock also
                // carries over between calls, so later runs go on from where the last one stopped.
                Time.FrameStartTime += Time.FrameDuration;
                // Updateables are collected again each frame in entity and component order, and
                // UpdateOrder is not used.
                foreach (IUpdateable updateable in project.Entities.SelectMany(e => e.Components).OfType<IUpdateable>())
                {
                    updateable.Update(Time.FrameDuration);
                }
            }
        }
    }
}
