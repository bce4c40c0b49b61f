/*
 * Stand-in of the host game's game classes: only the members that the two parts and the example
 * call. No real terrain generation, creature or user interface is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using GameEntitySystem;
using TemplatesDatabase;

namespace Game
{
    public class Random
    {
        private readonly System.Random m_random;

        public Random(int seed)
        {
            m_random = new System.Random(seed);
        }

        public int UniformInt(int min, int max) => m_random.Next(min, max + 1);

        public bool Bool(float probability) => m_random.NextDouble() < probability;
    }

    public static class Terrain
    {
        public static int ExtractContents(int value) => value & 1023;

        public static int ExtractData(int value) => value >> 14;
    }

    public class TerrainChunk
    {
        private readonly int[] m_cells = new int[16 * 128 * 16];

        public TerrainChunk(int x, int y)
        {
            Coords = new Point2(x, y);
        }

        public Point2 Coords { get; }

        public int GetCellValueFast(int x, int y, int z) => m_cells[y + 128 * (x + 16 * z)];

        public void SetCellValueFast(int x, int y, int z, int value) => m_cells[y + 128 * (x + 16 * z)] = value;
    }

    public interface ITerrainContentsGenerator
    {
        void GenerateChunkContentsPass4(TerrainChunk chunk);
    }

    public class TerrainContentsGenerator : ITerrainContentsGenerator
    {
        protected int m_seed;

        public TerrainContentsGenerator(SubsystemTerrain subsystemTerrain)
        {
            m_seed = subsystemTerrain.Project.FindSubsystem<SubsystemGameInfo>(true).WorldSeed;
        }

        // The host's pass adds its own features here; the stand-in leaves the chunk as it is.
        public void GenerateChunkContentsPass4(TerrainChunk chunk)
        {
        }
    }

    public class SubsystemTerrain : Subsystem
    {
        protected SubsystemGameInfo m_subsystemGameInfo;

        public ITerrainContentsGenerator TerrainContentsGenerator { get; set; }

        public override void Load(ValuesDictionary valuesDictionary)
        {
            m_subsystemGameInfo = Project.FindSubsystem<SubsystemGameInfo>(true);
            TerrainContentsGenerator = new TerrainContentsGenerator(this);
        }
    }

    public enum TerrainGenerationMode
    {
        Continent,
        FlatContinent
    }

    public class WorldSettings
    {
        public TerrainGenerationMode TerrainGenerationMode { get; set; }
    }

    public class SubsystemGameInfo : Subsystem
    {
        public int WorldSeed { get; set; }

        public WorldSettings WorldSettings { get; } = new WorldSettings();
    }

    public static class ContentManager
    {
        // Serves text only: Content/<name>.txt under the program's base directory.
        public static T Get<T>(string name) where T : class
        {
            // This stub only reads a text file, so any T other than string fails the cast. The
            // host's content manager loads other kinds of content too.
            return (T)(object)File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", name + ".txt"));
        }
    }

    public interface IUpdateable
    {
        int UpdateOrder { get; }

        void Update(float dt);
    }

    public class ComponentInventoryBase : Component
    {
    }

    public class ComponentBody : Component
    {
        public Vector3 Position { get; set; }
    }

    public class ComponentHealth : Component
    {
        public float Health { get; set; } = 1f;

        public bool IsInvulnerable { get; set; }

        public void Injure(float amount, ComponentCreature attacker, bool ignoreInvulnerability, string cause)
        {
            if (!IsInvulnerable || ignoreInvulnerability)
            {
                Health = Math.Max(Health - amount, 0f);
            }
        }
    }

    public class ComponentCreature : Component
    {
        public string DisplayName { get; set; }

        public ComponentBody ComponentBody => Entity.FindComponent<ComponentBody>(true);

        public ComponentHealth ComponentHealth => Entity.FindComponent<ComponentHealth>(true);
    }

    public class ComponentPlayer : ComponentCreature
    {
        public ComponentClothing ComponentClothing => Entity.FindComponent<ComponentClothing>(true);

        public ComponentGui ComponentGui => Entity.FindComponent<ComponentGui>(true);
    }

    public enum ClothingSlot
    {
        Torso
    }

    public class ComponentClothing : Component
    {
        private readonly Dictionary<ClothingSlot, IReadOnlyList<int>> m_clothes = new Dictionary<ClothingSlot, IReadOnlyList<int>>();

        // Cell values, innermost first.
        public IReadOnlyList<int> GetClothes(ClothingSlot slot) => m_clothes.TryGetValue(slot, out var clothes) ? clothes : Array.Empty<int>();

        public void SetClothes(ClothingSlot slot, IEnumerable<int> clothes) => m_clothes[slot] = clothes.ToArray();
    }

    public class ClothingData
    {
        public int Index;
    }

    public static class ClothingBlock
    {
        public static ClothingData GetClothingData(int data) => new ClothingData { Index = data };
    }

    public class ComponentGui : Component
    {
        public void DisplaySmallMessage(string text, bool blinking, bool playNotificationSound)
        {
            // The host shows the message on screen. This stub prints it to the console with the
            // clock time instead and ignores blinking and playNotificationSound.
            Console.WriteLine($"[{Time.FrameStartTime:0.0}s] {text}");
        }
    }

    public class SubsystemBodies : Subsystem
    {
        public IEnumerable<ComponentBody> Bodies => Project.Entities.Select(e => e.FindComponent<ComponentBody>()).Where(b => b != null);
    }

    public class SubsystemCreatureSpawn : Subsystem
    {
    }

    public class SubsystemBlockEntities : Subsystem
    {
    }

    public class ButtonWidget
    {
    }
}
