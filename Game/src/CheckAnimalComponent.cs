/*
 * Gives a player entity timed protection while a particular torso garment is worn as the outermost
 * layer. Each frame, Update scans every body in the shared bodies subsystem for a creature with
 * one of three display names inside a cube around the player. The first match found is injured
 * periodically, the player is made invulnerable, and a message is shown. Load must run first,
 * because it sets the component and subsystem references that Update dereferences.
 */
namespace Game
{
    using System;
    using System.Xml.Linq;
    using Engine;
    using GameEntitySystem;
    using Engine.Graphics;
    using Engine.Input;
    using TemplatesDatabase;

    internal class CheckAnimalComponent : ComponentInventoryBase, IUpdateable
    {
        private ComponentClothing componentClothing;

        private ComponentPlayer Player;

        private ComponentPlayer componentPlayer;
        private ComponentCreature componentCreature;
        private Vector3 position;
        private SubsystemCreatureSpawn subsystemCreatureSpawn;
        private ButtonWidget button;
        private bool IsEnd;
        /// <summary>
        /// Set the first time a threat is detected; only Load clears it, and while it is set the
        /// explanatory tip stays suppressed.
        /// </summary>
        public bool IsOpen { get; set; }
        private bool armorWorn;
        /// <summary>
        /// Static, so every instance shares the bodies subsystem assigned by the most recent Load.
        /// </summary>
        private static SubsystemBodies SubsystemBodies;
        private ComponentCreature componentCreature2;
        public SubsystemBlockEntities Entities;
        /// <summary>
        /// Once true, the explanatory tip is not shown again until the next Load.
        /// </summary>
        private bool tip;

        public int UpdateOrder => 0;

        public void Update(float dt)
        {
            // Only the last torso item is tested, so a matching garment counts only when it is the
            // outermost layer.
            var torsoClothes = componentPlayer.ComponentClothing.GetClothes(ClothingSlot.Torso);
            if (torsoClothes.Count > 0 && ClothingBlock.GetClothingData(Terrain.ExtractData(torsoClothes[torsoClothes.Count - 1])).Index == 56)
            {
                armorWorn = true;
            }
            else
            {
                armorWorn = false;
                // Removing the garment ends invulnerability in the same frame.
                componentPlayer.ComponentHealth.IsInvulnerable = false;
            }

            if (armorWorn)
            {
                position = componentPlayer.ComponentBody.Position;
                foreach (var body in SubsystemBodies.Bodies)
                {
                    componentCreature2 = body.Entity.FindComponent<ComponentCreature>();
                    if (componentCreature2 != null)
                    {
                        // Strict comparisons give an open cube of half-width 50: a creature 49.9
                        // units away on every axis counts, but one exactly 50 away on any axis
                        // does not.
                        if (componentCreature2.ComponentBody.Position.X - 50 < position.X &&
                            componentCreature2.ComponentBody.Position.X + 50 > position.X &&
                            componentCreature2.ComponentBody.Position.Y - 50 < position.Y &&
                            componentCreature2.ComponentBody.Position.Y + 50 > position.Y &&
                            componentCreature2.ComponentBody.Position.Z - 50 < position.Z &&
                            componentCreature2.ComponentBody.Position.Z + 50 > position.Z)
                        {
                            componentCreature = componentCreature2;
                            if (componentCreature!=componentPlayer)
                            {
                                if (componentCreature.DisplayName.Equals("T-100")|| componentCreature.DisplayName.Equals("T-200") || componentCreature.DisplayName.Equals("T-300") )
                                {
                                    IsOpen = true;
                                    if (Time.PeriodicEvent(3, 0.0))
                                    {
                                        // The amount is a fraction of full health, so each hit
                                        // takes 0.1; both 3-second checks share the same period
                                        // and fire together.
                                        componentCreature.ComponentHealth.Injure(0.1f, null, false, "protected!");
                                    }
                                    componentPlayer.ComponentHealth.IsInvulnerable = true;
                                    if (Time.PeriodicEvent(3, 0.0))
                                    {
                                        componentPlayer.ComponentGui.DisplaySmallMessage("发现威胁，免疫状态开启!", false, false);
                                    }
                                    // Leaving the loop means only the first matching creature
                                    // found is handled in each frame.
                                    break;
                                }
                            }
                            // For an in-range creature that is not a threat, invulnerability is
                            // cleared each time the 15-second period elapses.
                            if (Time.PeriodicEvent(15, 0.0))
                            {
                                componentPlayer.ComponentHealth.IsInvulnerable = false;
                            }
                            componentCreature = null;
                            componentCreature2 = null;
                        }
                    }
                }

            }

            if (!tip)
            {
                // Waits for a 15-second tick and is skipped once a threat has been seen.
                if (Time.PeriodicEvent(15, 0.0)&&(!IsOpen))
                {
                    componentPlayer.ComponentGui.DisplaySmallMessage(
                        "超导铠甲，一种利用超导迈斯纳效应弹开发射物的保护装置，在你的视野内发现T-100，T-200，T-300时，启动干扰对其每3秒造成10%生命值伤害且你无敌直至目标消失后15秒.", false, true);
                    tip = true;
                }
            }


        }

        public override void Load(
            ValuesDictionary valuesDictionary,
            IdToEntityMap idToEntityMap)
        {
            tip = false;
            armorWorn = false;
            // Resets all state so that a reloaded entity starts with the tip unshown and
            // protection off.
            IsEnd = true;
            IsOpen = false;
            Player = Entity.FindComponent<ComponentPlayer>();
            componentClothing = Entity.FindComponent<ComponentClothing>(true);
            // Passing true makes the lookup throw if the component is missing, so Update never
            // sees a null reference.
            componentPlayer = Entity.FindComponent<ComponentPlayer>(true);
            subsystemCreatureSpawn = Project.FindSubsystem<SubsystemCreatureSpawn>(true);
            SubsystemBodies = Project.FindSubsystem<SubsystemBodies>(true);
            base.Load(valuesDictionary, idToEntityMap);
        }
    }
}
