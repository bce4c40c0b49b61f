/*
 * Swaps in the house-placing generator after base loading, except for flat-continent worlds.
 */
using Game;
using TemplatesDatabase;

namespace HouseMod
{
    public class SubsystemTerrain : global::Game.SubsystemTerrain
    {
        public override void Load(ValuesDictionary valuesDictionary)
        {
            base.Load(valuesDictionary);
            if (m_subsystemGameInfo.WorldSettings.TerrainGenerationMode == TerrainGenerationMode.FlatContinent)
            {
                return;
            }
            // Replaces the generator set up by base.Load.
            base.TerrainContentsGenerator = new MyTerrain(this);
        }
    }
}
